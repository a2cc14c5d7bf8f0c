/*
 * Turns weapon hits on this trigger into damage on a linked EnemyHealth, scaled by
 * damageMultiplier, and destroys itself when that health dies.
 */
using UnityEngine;

public class EnemyHitbox : MonoBehaviour
{
    public EnemyHealth healthComponent;
    public float damageMultiplier = 1f;

    private void Start()
    {
        if (healthComponent == null)
        {
            Debug.LogError("Не прикреплен компонент здоровья", gameObject);
        }

        // Hides any mesh on the hitbox once play starts.
        if (TryGetComponent(out MeshRenderer renderer))
        {
            renderer.enabled = false;
        }

        healthComponent.OnDie.AddListener(Die);
    }

    void Die()
    {
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerWeapon")
        {
            PlayerWeapon weapon = other.GetComponent<PlayerWeapon>();
            float damage = weapon.Damage;
            // A weapon dealing 20 on a 1.5 multiplier deals 30.
            damage *= damageMultiplier;
            healthComponent.TakeDamage(damage);
        }
    }
}
