/*
 * Damages the player by Damage whenever a Player-tagged collider enters this trigger.
 */
using UnityEngine;


public class BossDamageBox : MonoBehaviour
{
    public float Damage;
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
            Player.Instance.health.TakeDamage(Damage);
    }
}
