using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Networked object for an active skill. On the server it passes hits from solid box colliders,
/// other than its caster, to its Skill's enemy or ally handler. It removes itself after 7.5
/// seconds, on its first hit unless the skill pierces, or through the callback. An instance with no
/// skill destroys itself at once.
/// </summary>
public class WorldSkill : NetworkBehaviour
{
    public Skill skill = null;
    [SyncVar] public GameObject caster = null;

    void Awake()
    {
        if (!skill)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, 7.5f);
    }

    void OnTriggerEnter2D(Collider2D other_collider)
    {
        // Only the server resolves hits, so clients never apply skill effects themselves.
        if (!isServer)
        {
            return;
        }

        // This is an exact type comparison, so other collider shapes are ignored.
        if (other_collider.GetType() != typeof(BoxCollider2D))
        {
            return;
        }

        if(other_collider.gameObject == caster)
        {
            return;
        }

        if (other_collider.isTrigger)
        {
            return;
        }

        if (other_collider.tag == "Enemy" && skill.effects_enemies)
        {
            skill.on_collide_enemy(other_collider.GetComponent<UnitController>(), gameObject);
        }

        if (other_collider.tag == "Player" && skill.effects_allies)
        {
            skill.on_collide_ally(other_collider.GetComponent<UnitController>(), gameObject);
        }

        // A non-piercing object is removed after any hit that passes the filters above, even if
        // the target's tag matched neither branch.
        if (!skill.peircing)
        {
            NetworkServer.Destroy(gameObject);
        }
    }

    public void animator_destroy_callback()
    {
        // NetworkServer.Destroy removes the object on the clients as well as the server.
        NetworkServer.Destroy(gameObject);
    }
}
