/*
 * Checks skills and the weapon swing through the hosted game. This covers learning skills in the
 * tree, putting them on the skill bar and casting on keys under cooldown and mana limits. It also
 * covers the fireball and gas cloud acting on enemies and players. Skill assets are loaded from
 * Resources and changed in place, such as levels and dot_chance, before use. Timed checks count
 * frames, which default to 0.02 s.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests
{
    static T skill<T>(string name) where T : Skill { return Resources.Load<T>("Skills/" + name); }
    static SkillTreeSkill tree_skill(Player player, int index) { return player.skill_tree.GetComponentsInChildren<SkillTreeSkill>(true)[index]; }
    /// <summary>
    /// Turns a world point into the pointer position these tests use, 400 + 60·x and 300 + 60·y, so
    /// world (3, 0) becomes (580, 300).
    /// </summary>
    static Vector3 screen(Vector3 world) { return new Vector3(400 + world.x * 60, 300 + world.y * 60); }

    /// <summary>
    /// Sets the tree skill's level first, since the bar is expected to refuse a skill at level 0.
    /// It then drops the skill onto the first SkillBar found, with the tree skill's object as the
    /// drag source.
    /// </summary>
    static SkillBar bar_with(Player player, int index, byte level)
    {
        tree_skill(player, index).skill.current_level = level;
        SkillBar bar = Object.FindObjectsOfType<SkillBar>()[0];
        bar.OnDrop(Game.pointer(tree_skill(player, index).gameObject));
        return bar;
    }

    [Fact]
    public void mouse0_swings_the_equipped_weapon_which_damages_enemies()
    {
        Player player = Game.start();
        UnitController ogre = Game.spawn("Enemies/Ogre", new Vector3(1.4f, 0, 0)).GetComponent<UnitController>();
        Game.frames(1);
        player.inventory.equiped_weapon = Resources.Load<Equipment>("Items/Sword");
        player.direction_facing = UnitController.direction.East;
        // Facing East is expected to give the swing a horizontal parameter of 1, and the swing is
        // parented to the player.
        Game.press(KeyCode.Mouse0);

        WorldWeapon swing = Object.FindObjectsOfType<WorldWeapon>().Single();
        Assert.Equal(player.transform, swing.transform.parent);
        Assert.Equal(1f, swing.GetComponent<Animator>().GetFloat("horizontal"));
        // One more frame lets the swing reach the ogre 1.4 units east, whose health is then
        // expected at 40.
        Game.frames(1);
        Assert.Equal(40, ogre.health.current_value);
        swing.GetComponent<AnimatorCallbacks>().network_destroy_self();
        Assert.False(swing);
    }

    [Fact]
    public void clicking_skills_spends_points_up_to_the_max_level_and_passives_raise_the_bars()
    {
        Player player = Game.start();
        Game.press(KeyCode.T);
        player.skill_points = 5;
        // Fortitude starts one below its maximum of 3 and index 3 at 0. The second Fortitude click
        // must be refused, so three clicks spend only 2 of the 5 points, leaving 3.
        tree_skill(player, 2).skill.current_level = 2;
        tree_skill(player, 3).skill.current_level = 0;

        tree_skill(player, 2).Click();
        tree_skill(player, 2).Click();
        tree_skill(player, 3).Click();
        Assert.Equal("Skill Points: 3", player.skill_tree.GetComponentInChildren<Text>().text);
        Assert.StartsWith("Fortitude  Lvl: 3 / 3", skill<Skill>("Fortitude").tool_tip);
        // The passives together are expected to take health to 120 max with 0.2 regen and mana to
        // 120 with 1.25, against 0.1 and 0.75 at start.
        Assert.Equal((120f, 0.2f), (player.health.max_value, player.health.regen_amount));
        Assert.Equal((120f, 1.25f), (player.mana.max_value, player.mana.regen_amount));
    }

    [Fact]
    public void a_skill_on_the_bar_casts_on_its_key_after_its_cooldown()
    {
        Player player = Game.start();
        SkillBar bar = bar_with(player, 0, 1);
        // 51 frames, about 1.02 s, wait out the bar's starting cooldown. The second press comes
        // inside the new cooldown, so one WorldSkill and one 10-mana cost, 100 to 90, are
        // expected.
        Game.frames(51);
        Game.press(KeyCode.Alpha1);
        Game.press(KeyCode.Alpha1);

        Assert.Single(Object.FindObjectsOfType<WorldSkill>());
        Assert.Equal(90, player.mana.current_value, 1);
        // The second image is the cooldown overlay, expected at 0.04 fill after the second press's
        // frame.
        Assert.Equal(0.04f, bar.GetComponentsInChildren<Image>()[1].fillAmount, 3);
    }

    [Fact]
    public void the_bar_refuses_unlearned_skills_and_casts_without_mana_or_of_passives()
    {
        Player player = Game.start();
        // Index 1 at level 0 is refused, so the bar's second image stays disabled.
        Assert.False(bar_with(player, 1, 0).GetComponentsInChildren<Image>()[1].enabled);
        bar_with(player, 0, 1);
        // 5 mana is below the 10 the index 0 skill costs, so no cast happens even after the
        // 60-frame wait.
        player.mana.current_value = 5;
        Game.frames(60);
        Game.press(KeyCode.Alpha1);
        Assert.Empty(Object.FindObjectsOfType<WorldSkill>());

        // Index 3 is a passive; pressing its key is expected to cast nothing and leave mana at
        // 100.
        bar_with(player, 3, 1);
        player.mana.current_value = 100;
        Game.frames(60);
        Game.press(KeyCode.Alpha1);
        Assert.Equal(100, player.mana.current_value, 1);
    }

    [Fact]
    public void a_fireball_flies_to_the_pointer_and_burns_the_enemy_it_hits()
    {
        Player player = Game.start();
        UnitController ogre = Game.spawn("Enemies/Ogre", new Vector3(3, 0, 0)).GetComponent<UnitController>();
        // A dot_chance of 100 makes the burn certain, so the ogre is expected to carry a -2 health
        // effector.
        skill<Fireball>("Fireball").dot_chance = 100;
        // The pointer sits over the ogre at (3, 0), which is (580, 300) on screen.
        Input.mousePosition = screen(new Vector3(3, 0));
        Game.frames(1);
        Assert.True(skill<Fireball>("Fireball").cast());
        WorldSkill fireball = Object.FindObjectsOfType<WorldSkill>().Single();
        // 50 frames, 1 s, let the fireball reach the ogre and be removed; health is checked as a
        // range since the burn may already have ticked.
        Game.frames(50);

        Assert.False(fireball);
        Assert.InRange(ogre.health.current_value, 27, 30);
        Assert.Equal(-2, Game.get<float>(ogre, "health_effector_total"));
        Assert.Equal(100, player.health.current_value);
    }

    [Fact]
    public void a_fireball_that_hits_nothing_is_removed_after_7_5_seconds()
    {
        Player player = Game.start();
        Input.mousePosition = screen(new Vector3(0, 0.1f));
        skill<Fireball>("Fireball").cast();
        WorldSkill fireball = Object.FindObjectsOfType<WorldSkill>().Single();
        // 74 frames of 0.1 s reach 7.4 s, before the 7.5 s limit; three more reach 7.7 s, past it.
        Game.frames(74, 0.1f);
        Assert.True(fireball);
        Game.frames(3, 0.1f);
        Assert.False(fireball);
    }

    [Fact]
    public void a_gas_cloud_heals_allies_and_poisons_enemies_but_not_tombstones()
    {
        Player player = Game.start();
        GameObject ogre = Game.spawn("Enemies/Ogre", new Vector3(10, 0, 0));
        // Ogre and tombstone are each 1.2 units from the cloud's centre at (10, 1.2), so distance
        // cannot decide who is affected, only the kind of unit.
        GameObject tombstone = Game.spawn("Enemies/Tombstone", new Vector3(10, 2.4f, 0));
        Game.frames(1);
        Input.mousePosition = screen(new Vector3(10, 1.2f));
        skill<GasCloud>("Gas Cloud").cast();
        Game.frames(1);
        Assert.Equal(new Vector3(10, 1.2f), Object.FindObjectsOfType<WorldSkill>().Single().transform.position);
        Assert.Equal(Color.green, ogre.GetComponent<SpriteRenderer>().color);
        Assert.Equal(-3, Game.get<float>(ogre.GetComponent<EnemyOgre>(), "health_effector_total"));
        Assert.Equal(0, Game.get<float>(tombstone.GetComponent<EnemyTombstone>(), "health_effector_total"));
        Assert.Equal(Color.white, tombstone.GetComponent<SpriteRenderer>().color);
        Assert.Equal(0, Game.get<float>(player, "health_effector_total"));

        GameObject ally = Game.spawn("Players/Player", new Vector3(-5, 0, 0));
        // A second cast goes straight to the server command with the ally's netId and the origin.
        // The local player is expected to get a +3 health effector from it.
        player.Cmdcast(skill<Skill>("Gas Cloud").id, ally.GetComponent<Player>().netId, Vector3.zero, false, false, false);
        Game.frames(1);
        Assert.Equal(3, Game.get<float>(player, "health_effector_total"));
        // 250 frames, 5 s, are expected to outlast the poison so the ogre's tint returns to white.
        Game.frames(250);
        Assert.Equal(Color.white, ogre.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void status_icons_run_down_and_go_when_their_effect_ends()
    {
        Player player = Game.start();
        Item potion = Resources.Load<Item>("Items/Health Potion");
        // elapsed_time is reset on the loaded effect assets so their timing starts from zero.
        Resources.Load<Effector>("Effects/Health Regen").elapsed_time = 0;
        Resources.Load<Effector>("Effects/Mana Regen").elapsed_time = 0;
        potion.use();
        Game.frames(1);
        StatusEffectGUI[] icons = player.status_gui_parent.GetComponentsInChildren<StatusEffectGUI>();
        Assert.Equal(2, icons.Length);
        Assert.Equal(Color.green, icons[0].GetComponent<Image>().color);
        // 250 frames are 5 s, and the first icon is expected at half fill by then.
        Game.frames(250);
        Assert.Equal(0.5f, icons[0].GetComponent<Image>().fillAmount, 2);

        // A second use: both icons still show 250 frames later, and after 260 more they and both
        // effector totals are gone.
        potion.use();
        Game.frames(250);
        Assert.Equal(2, player.status_gui_parent.GetComponentsInChildren<StatusEffectGUI>().Length);
        Game.frames(260);
        Assert.Empty(player.status_gui_parent.GetComponentsInChildren<StatusEffectGUI>());
        Assert.Equal(0, Game.get<float>(player, "health_effector_total"));
        Assert.Equal(0, Game.get<float>(player, "mana_effector_total"));

        Resources.Load<Effector>("Effects/Slow").elapsed_time = 0;
        player.add_effector(Resources.Load<Effector>("Effects/Slow"));
        Game.frames(1);
        // Slow is expected to show red where the potion's effects show green.
        Assert.Equal(Color.red, player.status_gui_parent.GetComponentInChildren<StatusEffectGUI>().GetComponent<Image>().color);
    }
}
