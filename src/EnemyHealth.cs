/*
 * Tracks an enemy's health and raises events for damage, healing, any change and death. TakeDamage
 * treats negative values as healing, clamps the result to 0..maxHealth and ignores all calls once
 * health reaches zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyHealth : MonoBehaviour
{
    public float maxHealth = 100f;
    public float health = 100f;
    public bool Alive = true;
    public UnityEvent OnDamaged;
    public UnityEvent OnHealed;
    public UnityEvent OnHealthChanged;
    public UnityEvent OnDie;

    public void Initialize()
    {
        if (OnDamaged == null)
        {
            OnDamaged = new UnityEvent();
        }

        if (OnHealed == null)
        {
            OnHealed = new UnityEvent();
        }

        if (OnHealthChanged == null)
        {
            OnHealthChanged = new UnityEvent();
        }

        if (OnDie == null)
        {
            OnDie = new UnityEvent();
        }
    }

    public void TakeDamage(float value)
    {
        if (!Alive)
        {
            return;
        }

        float newHealth = Mathf.Clamp(health - value, 0, maxHealth);
        // No change, such as healing at full health, raises nothing.
        if (newHealth == health)
        {
            return;
        }

        // Death raises OnHealthChanged and then OnDie, skipping OnDamaged; for example, 10 health
        // taking 15 clamps to 0.
        if (newHealth == 0)
        {
            health = newHealth;
            OnHealthChanged?.Invoke();
            OnDie?.Invoke();
            Alive = false;
            return;
        }

        if (newHealth > health)
        {
            OnHealed?.Invoke();
        }

        if (newHealth < health)
        {
            OnDamaged?.Invoke();
        }

        health = newHealth;
        OnHealthChanged?.Invoke();
    }
}
