/*
 * Stores player health and reports each change through events. TakeDamage clamps health minus the
 * value into the range 0 to maxHealth, so a negative value heals. A call that changes nothing
 * fires no event.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerHealth : MonoBehaviour
{
    public float maxHealth = 100f;
    public float health = 100f;

    public UnityEvent OnDamaged;
    public UnityEvent OnHealed;
    public UnityEvent<float> OnHealthChanged;
    public UnityEvent OnDie;

    /// <summary>
    /// Fresh events replace any listeners wired in the inspector. Subscribers must add their
    /// listeners in code after this runs.
    /// </summary>
    private void Awake(){
        OnDamaged = new UnityEvent();
        OnHealed = new UnityEvent();
        OnHealthChanged = new UnityEvent<float>();
        OnDie = new UnityEvent();
    }

    public void TakeDamage(float value){
        // Health 30 with value -200 and maxHealth 100 clamps to 100, which fires OnHealed. Health
        // 30 with value 50 clamps to 0.
        float afterValue = Mathf.Clamp(health - value, 0f,maxHealth);

        if(afterValue == health){
            return;
        }
        // At zero only OnHealthChanged and then OnDie fire, not OnDamaged. Further damage at zero
        // returns early, so OnDie fires once per fall to zero.
        if(afterValue == 0){
            health = afterValue;
            OnHealthChanged?.Invoke(health);
            OnDie?.Invoke();
            return;
        }
        else if(afterValue > health){OnHealed?.Invoke();}
        else if(afterValue < health){OnDamaged?.Invoke();}
        
        health = afterValue;
        OnHealthChanged?.Invoke(health);
    }
}
