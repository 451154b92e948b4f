/*
 * A weapon object that destroys itself on start when it has no Equipment set, and otherwise deals
 * that equipment's damage to any collider tagged Enemy.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WorldWeapon : NetworkBehaviour
{
    public Equipment weapon;
    void Start()
    {
        if (!weapon)
            NetworkServer.Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other_collider)
    {
        if (other_collider.tag == "Enemy")
        {
            other_collider.GetComponent<UnitController>().take_damage(weapon.damage);
        }
    }

}
