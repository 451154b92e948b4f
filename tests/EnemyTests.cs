/*
 * Runs enemy behaviour through scripted frames and checks the results: experience and levelling
 * after a kill, chasing and giving up, field of view, ogre patrol and clubbing, slime touch and
 * slow, zombie wandering and recruiting, tombstone spawning with its cap, and knockback with brief
 * invincibility. Each test starts with Game.start, places enemies from the Enemies prefabs with
 * the enemy helper, and advances time with Game.frames. Private fields are read or written by name
 * through Game.get and Game.set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Loads the prefab named under Enemies, places it at (x, y) and returns its component of type
    /// T; y defaults to 0, which puts the enemy on the x axis.
    /// </summary>
    static T enemy<T>(string name, float x, float y = 0) where T : Component { return Game.spawn("Enemies/" + name, new Vector3(x, y)).GetComponent<T>(); }
    /// <summary>
    /// Both helpers name the private field by string, so the compiler will not catch a rename of
    /// attack_target or ai_state in EnemyController.
    /// </summary>
    static GameObject target(EnemyController enemy) { return Game.get<GameObject>(enemy, "attack_target"); }
    static AIStateMachine state(EnemyController enemy) { return Game.get<AIStateMachine>(enemy, "ai_state"); }

    [Fact]
    public void an_enemy_death_gives_its_exp_to_every_player()
    {
        Player player = Game.start();
        EnemyOgre ogre = enemy<EnemyOgre>("Ogre", 3);
        Game.frames(1);
        ogre.take_damage(100);
        Game.frames(1);

        // A destroyed object converts to false, so this asserts that the fatal hit removed the
        // ogre.
        Assert.False(ogre);
        Assert.Equal(((byte)1, "Level: 2"), (player.skill_points, player.player_level_gui.text));
        // Checked to 3 decimals: 150 of 1600 experience toward the next level fills 0.09375 of the
        // bar.
        Assert.Equal(150f / 1600, player.current_exp_gui.fillAmount, 3);
        Assert.Equal(Resources.Load("Sounds/Level Up"), player.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void an_enemy_chases_a_player_it_sees_and_gives_up_after_10_seconds_out_of_range()
    {
        Player player = Game.start();
        EnemySlime slime = enemy<EnemySlime>("Slime", -3);
        Game.frames(2);
        Assert.Equal(player.gameObject, target(slime));
        Assert.True(slime.GetComponent<Rigidbody2D>().velocity.x > 0);

        // The player is out of range for 300 frames, back in sight for one frame, then away for
        // 300 more; the slime is still attacking after 600 frames out of range, so that single
        // frame in sight must restart its give-up time, and only 200 more frames make it relax.
        player.transform.position = new Vector3(100, 0);
        Game.frames(300);
        player.transform.position = slime.transform.position + new Vector3(2, 0);
        Game.frames(1);
        player.transform.position = new Vector3(100, 0);
        Game.frames(300);
        Assert.Equal(AIStateMachine.States.AttackingPlayer, state(slime).current_state);
        Game.frames(200);
        Assert.Equal(AIStateMachine.States.Relaxing, state(slime).current_state);
    }

    [Fact]
    public void an_enemy_sees_only_inside_its_field_of_view()
    {
        Player player = Game.start();
        // The two ogres differ only in height, -1.9 against 2.1, which puts one inside the field
        // of view and the other just outside it.
        EnemyOgre seeing = enemy<EnemyOgre>("Ogre", -2, -1.9f), blind = enemy<EnemyOgre>("Ogre", -2, 2.1f);
        Game.frames(1);
        Assert.Equal((player.gameObject, null), (target(seeing), target(blind)));
    }

    [Fact]
    public void an_ogre_patrols_chases_and_clubs()
    {
        Player player = Game.start();
        // Moving the player 50 units up keeps it away from the ogre, so the first part checks
        // patrolling alone.
        player.transform.position = new Vector3(0, 50);
        // The wall's box has the default size of one unit, so it stands at x = 3 and its left face
        // is at 2.5; the first patrol point stops at that face, and the other end of the patrol is
        // at -5.
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider2D>();
        wall.transform.position = new Vector3(3, 0);
        EnemyOgre ogre = enemy<EnemyOgre>("Ogre", 0);
        Game.frames(1);
        Assert.Equal(new[] { new Vector2(2.5f, 0), new Vector2(-5, 0) }, state(ogre).patrol_points);
        Game.frames(260);
        // After 260 frames the ogre is walking left at speed 3; 100 frames later it is waiting
        // with zero velocity.
        Assert.Equal(-3, ogre.GetComponent<Rigidbody2D>().velocity.x, 3);
        Game.frames(100);
        Assert.Equal((true, Vector2.zero), (state(ogre).patrol_is_waiting, ogre.GetComponent<Rigidbody2D>().velocity));

        player.transform.position = ogre.transform.position + new Vector3(-3, 0);
        Animator animator = ogre.GetComponent<Animator>();
        // Waits up to 60 frames for the attack flag, then calls the animation-event methods
        // directly, because the stub animator plays no clips and raises no events.
        for (int i = 0; i < 60 && !animator.GetBool("attack"); i++)
            Game.frames(1);
        ogre.add_constraints();
        ogre.club_player();
        Assert.Equal(90, player.health.current_value, 0);
        Assert.Equal(Resources.Load("Sounds/Club"), ogre.GetComponent<AudioSource>().clip);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, ogre.GetComponent<Rigidbody2D>().constraints);
        ogre.disable_constraints();
        ogre.footstep();
        Assert.Equal((RigidbodyConstraints2D.FreezeRotation, false), (ogre.GetComponent<Rigidbody2D>().constraints, animator.GetBool("attack")));
        Assert.Equal(Resources.Load("Sounds/Footstep"), ogre.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void a_slime_never_patrols_and_its_touch_damages_and_slows()
    {
        Player player = Game.start();
        // Loaded assets are cached and shared between tests, so the slow effect's elapsed time is
        // reset to 0 before this test uses it.
        Resources.Load<Effector>("Effects/Slow").elapsed_time = 0;
        EnemySlime slime = enemy<EnemySlime>("Slime", -3);
        Game.frames(1);
        // Forcing Patrolling checks that the slime leaves that state again on the next frame.
        state(slime).current_state = AIStateMachine.States.Patrolling;
        Game.frames(1);
        Assert.Equal(AIStateMachine.States.AttackingPlayer, state(slime).current_state);
        Game.frames(60);

        Assert.Equal(90, player.health.current_value, 0);
        // Full right input is expected to give a speed of only 3 while the slime's slow holds.
        Input.SetAxis("Horizontal", 1);
        Game.frames(20);
        Assert.Equal(3, player.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void zombies_wander_moaning_and_recruit_idle_neighbours()
    {
        Player player = Game.start();
        EnemyZombie wanderer = enemy<EnemyZombie>("Zombie", 50);
        // A moan chance of 100 means the far-off wanderer is expected to moan within the 250
        // frames.
        Game.set(wanderer, "moan_chance", 100f);
        // The zombie at -4 is near enough to see the player; the one at -7 is expected to get its
        // target through recruitment.
        EnemyZombie seer = enemy<EnemyZombie>("Zombie", -4), neighbour = enemy<EnemyZombie>("Zombie", -7);
        Game.frames(3);
        Assert.Equal((player.gameObject, player.gameObject), (target(seer), target(neighbour)));

        Game.frames(250);
        Assert.True(wanderer.GetComponent<AudioSource>().isPlaying);
        Assert.NotEqual(new Vector3(50, 0), wanderer.transform.position);
    }

    [Fact]
    public void zombie_recruiting_stops_at_busy_neighbours()
    {
        Player player = Game.start();
        GameObject other = new GameObject("Other Target");
        EnemyZombie seer = enemy<EnemyZombie>("Zombie", -4), idle = enemy<EnemyZombie>("Zombie", -6), busy = enemy<EnemyZombie>("Zombie", -8);
        Game.frames(1);
        // Giving busy a target of its own after the first frame checks that recruitment does not
        // overwrite it.
        Game.set(busy, "attack_target", other);
        Game.frames(2);
        Assert.Equal((player.gameObject, player.gameObject, other), (target(seer), target(idle), target(busy)));
    }

    [Fact]
    public void a_tombstone_spawns_a_zombie_every_500_seconds_20_units_away()
    {
        Player player = Game.start();
        EnemyTombstone tombstone = enemy<EnemyTombstone>("Tombstone", 0, 100);
        Game.frames(1);
        // A wait of 499 must not spawn a zombie; one more reaches the 500 in the test name and
        // exactly one zombie appears.
        Game.frames(1, 499);
        Assert.Empty(Object.FindObjectsOfType<EnemyZombie>());
        Game.frames(1, 1);
        Vector2 offset = Object.FindObjectsOfType<EnemyZombie>().Single().transform.position - tombstone.transform.position;
        // Only the distance of 20 is checked, not the direction.
        Assert.Equal(20, offset.magnitude, 3);
    }

    [Fact]
    public void a_tombstone_counts_the_zombies_already_there_up_to_20()
    {
        Game.start();
        // Places 19 zombies 10 units apart, from y = -100 down to -280; two more spawn periods may
        // then add only one, so the count stops at 20.
        for (int i = 0; i < 19; i++)
            enemy<EnemyZombie>("Zombie", 0, -100 - 10 * i);
        Game.frames(1);
        enemy<EnemyTombstone>("Tombstone", 0, 100);
        Game.frames(1);
        Game.frames(2, 500);
        Assert.Equal(20, Object.FindObjectsOfType<EnemyZombie>().Length);
    }

    [Fact]
    public void touching_an_enemy_knocks_the_player_back_briefly_invincible()
    {
        Player player = Game.start();
        EnemyOgre ogre = enemy<EnemyOgre>("Ogre", -3);
        // Waits up to 100 frames for the ogre's touch to take 10 health.
        for (int i = 0; i < 100 && player.health.current_value == 100; i++)
            Game.frames(1);
        Assert.Equal(90, player.health.current_value, 0);
        // The ogre is at -3, so knockback pushes the player right; invincibility ends within the
        // next 15 frames.
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.True(Game.get<bool>(player, "is_invincible"));
        Game.frames(15);
        Assert.False(Game.get<bool>(player, "is_invincible"));
    }
}
