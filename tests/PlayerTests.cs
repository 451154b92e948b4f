/*
 * Checks the local player end to end through Game: movement, camera, inventory and equipment
 * slots, tooltips, bars, death and revival. Each test starts a new hosted game, changes state
 * directly or through input and pointer events, and advances frames so the game reacts before its
 * assertions. Slots are read in hierarchy order, so the tests treat indexes below 6 as bag slots
 * and 6 and 7 as the armor and weapon slots.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Passes true so the slots are found while the inventory is closed, which it is right after
    /// start.
    /// </summary>
    static InventorySlot[] slots(Player player) { return player.inventory.GetComponentsInChildren<InventorySlot>(true); }
    static Item item(string name) { return Resources.Load<Item>("Items/" + name); }

    [Fact]
    public void axes_set_velocity_animation_and_facing()
    {
        Player player = Game.start();
        Input.SetAxis("Horizontal", -1);
        // Two frames of 0.05 s each; the axis value -1 is expected to give a velocity x of -6, and
        // the same -6 appears in the walk_horizontal parameter.
        Game.frames(2, 0.05f);

        Assert.Equal(-6, player.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(-6f, player.GetComponent<Animator>().GetFloat("walk_horizontal"), 3);
        Assert.Equal(UnitController.direction.West, player.direction_facing);
        Assert.True(player.transform.position.x < 0);
    }

    [Fact]
    public void camera_follows_the_local_player_and_removes_itself_without_one()
    {
        Player player = Game.start();
        player.transform.position = new Vector3(3, 2, 0);
        // The camera is expected to sit over the player at z -10, so the player at (3, 2, 0) puts
        // the camera at (3, 2, -10).
        Game.frames(1);
        GameObject camera = Camera.main.gameObject;
        Assert.Equal(new Vector3(3, 2, -10), camera.transform.position);

        Object.Destroy(player.gameObject);
        // Destroy is deferred, so two frames pass before the camera is expected to have logged
        // exactly one error and destroyed itself.
        Game.frames(2);
        Assert.False(camera);
        Assert.StartsWith("Camera object on screen with no target", Game.errors.Single());
    }

    [Fact]
    public void keys_toggle_inventory_and_skill_tree()
    {
        Player player = Game.start();
        // Set before the tree opens so its label reads 2.
        player.skill_points = 2;
        Game.press(KeyCode.I);
        Assert.True(player.inventory.gameObject.activeSelf);
        Game.press(KeyCode.I);
        Assert.False(player.inventory.gameObject.activeSelf);

        Game.press(KeyCode.T);
        Assert.True(player.skill_tree.activeSelf);
        Assert.Equal("Skill Points: 2", player.skill_tree.GetComponentInChildren<Text>().text);
        Game.press(KeyCode.T);
        Assert.False(player.skill_tree.activeSelf);
        Assert.Empty(Game.errors);
    }

    [Fact]
    public void touching_world_items_picks_them_up_stacking_the_same_item()
    {
        Player player = Game.start();
        // The two names alternate, so each second pickup meets a slot that already holds the same
        // item. The two potions of 2 merge into one slot of 4, while each Armor takes its own
        // slot.
        foreach (string name in new[] { "Health Potion", "Armor", "Health Potion", "Armor" })
        {
            GameObject world_item = Game.spawn("Items/World Item", player.transform.position);
            world_item.GetComponent<WorldItem>().id = item(name).id;
            world_item.GetComponent<WorldItem>().amount = 2;
            // One frame lets the item at the player's position be taken, so its object is expected
            // to be destroyed already.
            Game.frames(1);
            Assert.False(world_item);
        }

        Assert.Equal((item("Health Potion"), (byte)4, "4"), (slots(player)[0].item, slots(player)[0].amount, slots(player)[0].item_amount_text.text));
        Assert.Equal((item("Armor"), item("Armor")), (slots(player)[1].item, slots(player)[2].item));
        AudioSource audio = player.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying);
        Assert.Equal(Resources.Load("Sounds/Item Pickup"), audio.clip);
    }

    [Fact]
    public void clicking_a_slot_uses_its_item_and_counts_it_down()
    {
        Player player = Game.start();
        player.inventory.add_item(item("Health Potion"), 2);
        player.inventory.add_item(item("Sword"), 1);
        player.inventory.add_item(item("Artifact"), 1);
        // Lowered to 50 so a potion's gain shows below the maximum: one click is expected to raise
        // both bars to 75 and leave an effector total of 2 on each.
        player.health.current_value = 50;
        player.mana.current_value = 50;

        slots(player)[0].OnPointerClick(Game.pointer());
        Assert.Equal((75f, 75f), (player.health.current_value, player.mana.current_value));
        Assert.Equal((2f, 2f), (Game.get<float>(player, "health_effector_total"), Game.get<float>(player, "mana_effector_total")));
        Assert.Equal("1", slots(player)[0].item_amount_text.text);
        // A Potion built directly rather than loaded from Resources is expected to add one more
        // point to each bar, 75 to 76.
        new Potion().use();
        Assert.Equal((76f, 76f), (player.health.current_value, player.mana.current_value));
        // The second click uses the last potion, so the slot clears and shows Empty.
        slots(player)[0].OnPointerClick(Game.pointer());
        Assert.Equal((null, "Empty"), (slots(player)[0].item, slots(player)[0].item_amount_text.text));

        // Sword and Artifact are expected to stay at amount 1 after a click, so clicking does not
        // use them up.
        slots(player)[1].OnPointerClick(Game.pointer());
        slots(player)[2].OnPointerClick(Game.pointer());
        Assert.Equal((1, 1), (slots(player)[1].amount, slots(player)[2].amount));
    }

    [Fact]
    public void dropping_on_slots_moves_swaps_and_equips()
    {
        Player player = Game.start();
        InventorySlot[] bag = slots(player);
        // add_item fills slots from 0, so the potion lands in 0, Armor in 1 and Sword in 2.
        InventorySlot armor_slot = bag[6], weapon_slot = bag[7];
        player.inventory.add_item(item("Health Potion"), 3);
        player.inventory.add_item(item("Armor"), 1);
        player.inventory.add_item(item("Sword"), 1);

        // Dropping onto an empty slot moves the whole stack of 3; dropping onto a filled slot
        // swaps the two items.
        bag[4].OnDrop(Game.pointer(bag[0].gameObject));
        Assert.Equal((null, item("Health Potion"), (byte)3), (bag[0].item, bag[4].item, bag[4].amount));
        bag[4].OnDrop(Game.pointer(bag[1].gameObject));
        Assert.Equal((item("Health Potion"), item("Armor")), (bag[1].item, bag[4].item));

        armor_slot.OnDrop(Game.pointer(bag[4].gameObject));
        weapon_slot.OnDrop(Game.pointer(bag[2].gameObject));
        Assert.Equal((item("Armor"), item("Sword")), (armor_slot.item, weapon_slot.item));
        Assert.Equal(item("Sword"), player.inventory.equiped_weapon);
        // With Armor equipped, 20 damage is expected to cost 15 health, 100 to 85; then 3 damage
        // costs nothing and -10 restores 10, ending at 95.
        player.take_damage(20);
        Assert.Equal(85, player.health.current_value);
        player.take_damage(3);
        player.take_damage(-10);
        Assert.Equal(95, player.health.current_value);

        // The new Sword lands in the emptied slot 0. Dropping it on the weapon slot replaces the
        // equipped one, and dragging the armor out to bag[2] unequips it.
        player.inventory.add_item(item("Sword"), 1);
        weapon_slot.OnDrop(Game.pointer(bag[0].gameObject));
        bag[2].OnDrop(Game.pointer(armor_slot.gameObject));
        Assert.Equal((item("Sword"), item("Sword")), (bag[0].item, (Item)player.inventory.equiped_weapon));
        Assert.Null(player.armor);
    }

    [Fact]
    public void equipment_slots_refuse_the_wrong_items()
    {
        Player player = Game.start();
        InventorySlot[] bag = slots(player);
        player.inventory.add_item(item("Health Potion"), 1);
        player.inventory.add_item(item("Sword"), 1);
        player.inventory.add_item(item("Armor"), 1);

        // Each drop offers the wrong kind: a potion and a sword to the armor slot, armor to the
        // weapon slot. All three must stay where they were.
        bag[6].OnDrop(Game.pointer(bag[0].gameObject));
        bag[6].OnDrop(Game.pointer(bag[1].gameObject));
        bag[7].OnDrop(Game.pointer(bag[2].gameObject));
        Assert.Equal((null, null), (bag[6].item, bag[7].item));
        Assert.Equal(new[] { "Health Potion", "Sword", "Armor" }, bag.Take(3).Select(s => s.item.item_name));
        Assert.Null(player.armor);
    }

    [Fact]
    public void a_drag_that_ends_over_nothing_drops_the_item_at_the_pointer()
    {
        Player player = Game.start();
        player.inventory.add_item(item("Health Potion"), 3);
        InventorySlot slot = slots(player)[0];
        slot.OnBeginDrag(Game.pointer());
        // With the mapping SkillTests.screen uses, 400 + 60·x, pixel 700 gives x = (700 − 400) /
        // 60 = 5, the drop point expected below.
        slot.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(700, 300) });

        WorldItem dropped = Object.FindObjectsOfType<WorldItem>().Single();
        Assert.Equal((item("Health Potion").id, (byte)3), (dropped.id, dropped.amount));
        Assert.Equal(new Vector3(5, 0, 0), dropped.transform.position);
        Assert.Null(slot.item);
    }

    [Fact]
    public void hovering_shows_tooltips_of_items_skills_and_effects()
    {
        Player player = Game.start();
        player.inventory.add_item(item("Sword"), 1);
        Game.press(KeyCode.I);
        // Tooltips are read from GUI.boxes after a frame. Each hover is closed with its exit
        // before the next one, because Single expects exactly one box.
        slots(player)[0].OnPointerEnter(Game.pointer());
        Game.frames(1);
        Assert.Equal("Sword\n \nA plain blade.\nDamage: 10\nDefense: 0", GUI.boxes.Single().text);
        slots(player)[0].OnPointerExit(Game.pointer());

        Game.press(KeyCode.T);
        // Index 2 is Fortitude, as its tooltip shows; the level is matched as any digit because
        // this test does not fix it.
        SkillTreeSkill skill = player.skill_tree.GetComponentsInChildren<SkillTreeSkill>()[2];
        skill.PointerEnter();
        Game.frames(1);
        Assert.Matches("^Fortitude  Lvl: \\d / 3\n \nMore health and health regen.\nHP Provided: 20", GUI.boxes.Single().text);
        skill.PointerExit();

        player.add_effector(Resources.Load<Effector>("Effects/Slow"));
        // Adding the effector takes a frame to create its status icon before the icon can be
        // hovered.
        Game.frames(1);
        player.status_gui_parent.GetComponentInChildren<StatusEffectGUI>().OnPointerEnter(Game.pointer());
        Game.frames(1);
        Assert.Equal("Slowed", GUI.boxes.Single().text);
    }

    [Fact]
    public void bars_regenerate_to_their_max_and_o_costs_health_and_mana()
    {
        Player player = Game.start();
        // O is expected to take 25 from each bar, 100 to 75.
        Game.press(KeyCode.O);
        Assert.Equal(75, player.health.current_value, 1);
        Assert.Equal(75, player.mana.current_value, 1);
        // 100 frames of 0.5 s give 50 s of regeneration. Health is expected to stop at 80 while
        // mana refills to 100, and the first bar's fill follows at 80 / 100 = 0.8.
        Game.frames(100, 0.5f);
        Assert.Equal(80, player.health.current_value, 1);
        Assert.Equal(100, player.mana.current_value);
        Image[] bars = Object.FindObjectsOfType<Image>().Where(i => i.name.EndsWith("Bar(Clone)")).ToArray();
        Assert.Equal(0.8f, bars[0].fillAmount, 3);
        Assert.Equal(1f, bars[1].fillAmount);
    }

    [Fact]
    public void at_zero_health_the_player_dies_once()
    {
        Player player = Game.start();
        GameObject slime = Game.spawn("Enemies/Slime", new Vector3(-3, 0, 0));
        // The inventory is opened here so the test can check that death closes it; the five frames
        // let the slime start moving.
        Game.press(KeyCode.I);
        Game.frames(5);
        Assert.NotEqual(Vector2.zero, slime.GetComponent<Rigidbody2D>().velocity);

        player.take_damage(100);
        Game.press(KeyCode.I);
        Input.SetAxis("Horizontal", 1);
        Game.frames(5);
        Assert.True(player.is_dead);
        Assert.True(player.death_window.activeSelf);
        Assert.False(player.inventory.gameObject.activeSelf || player.skill_tree.activeSelf);
        Assert.Equal(RigidbodyType2D.Static, player.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(Vector2.zero, player.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Vector2.zero, slime.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void a_revive_totem_brings_the_dead_local_player_back()
    {
        Player player = Game.start();
        player.take_damage(100);
        Game.frames(1);
        // The totem is used while the player is dead; health is expected back at 50 and the body
        // Dynamic again.
        item("Revive Totem").use();
        Game.frames(1);

        Assert.False(player.is_dead);
        Assert.Equal(50, player.health.current_value, 1);
        Assert.False(player.death_window.activeSelf);
        Assert.Equal(RigidbodyType2D.Dynamic, player.GetComponent<Rigidbody2D>().bodyType);
    }
}
