/*
 * A stationary spawner that runs on the server only. It gets fixed health and mana and counts the
 * existing zombies at start. Every spawn_interval seconds it spawns one enemy across the network
 * at spawn_distance from itself, up to max_spawnable_enemies. It ignores poison effects, and its
 * death only logs a message.
 */
using UnityEngine;
using UnityEngine.Networking;

public class EnemyTombstone : UnitController
{
    private const float spawn_interval = 500f,
                        spawn_distance = 20f;

    private const byte max_spawnable_enemies = 20;

    [SerializeField]
    private Object spawnable_enemy = null;

    [SerializeField]
    private byte current_spawnable_count = 0;

    [SerializeField]
    private float elapsed_time = 0f;

    protected override void Start()
    {
        if (!isServer)
            return;

        base.Start();
        health = new GuiBar(500, null, null);
        mana = new GuiBar(50, null, null);
        // The cap starts from all zombies in the scene, not only ones this spawner made; the count
        // is never decreased here, so spawning stops for good at 20.
        current_spawnable_count = (byte)FindObjectsOfType<EnemyZombie>().Length;
    }

    protected override void Update()
    {
        if (!isServer)
            return;

        base.Update();

        elapsed_time += Time.deltaTime;

        if (elapsed_time >= spawn_interval && current_spawnable_count < max_spawnable_enemies)
        {
            elapsed_time = 0f;

            // The spawn point lies on a circle of radius spawn_distance around the tombstone, with
            // z shifted by 1.
            float angle = UnityEngine.Random.Range(0f, 360f);
            Debug.Log(angle);
            Vector3 spawn_vector = new Vector3(spawn_distance * Mathf.Cos(angle),
                                                spawn_distance * Mathf.Sin(angle),
                                                1f);
            spawn_vector += transform.position;

            GameObject instantiated_enemy = (GameObject)Instantiate(spawnable_enemy,
                                                                    spawn_vector,
                                                                    Quaternion.identity);

            NetworkServer.Spawn(instantiated_enemy);

            current_spawnable_count += 1;
            

        }
    }

    public override void add_effector(Effector effector)
    {
        Debug.Log(effector.damage_type);
        if (effector.damage_type == Skill.damage_types.Poison)
            return;
        
        base.add_effector(effector);
    }

    protected override void on_death()
    {
        Debug.Log("tombstone deed");
    }
}
