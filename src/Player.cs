/*
 * Player hub: a static Instance that the other scripts use, weapon switching and death. Awake
 * selects melee and connects PlayerHealth.OnDie to Die, which reloads gameplay behind the death
 * screen. Key 1 or 2 switches to the other weapon, and switchingWeapon blocks further switches
 * until _resetSwitchingState clears it.
 */
using UnityEngine;
using UnityEngine.Events;

public enum CurrentWeapon
{
    Melee,
    Ranged
}

public class Player : MonoBehaviour
{
    public static Player Instance;
    public Animator animator;
    [Header("Компоненты")]
    public PlayerHealth health;
    [Header("Оружие")]
    public MeeleWeapon meeleWeapon;
    public RangedWeapon rangedWeapon;
    private bool switchingWeapon = false;

    public CurrentWeapon currentWeapon;

    private void Awake(){
        // Each Awake overwrites Instance, so the player that awoke last is the one other scripts
        // reach.
        Instance = this;
        currentWeapon = CurrentWeapon.Melee;
        meeleWeapon.active = true;
        rangedWeapon.active = false;
        health.OnDie.AddListener(Die);
    }

    private void Update(){
        if(!switchingWeapon){
            // Each key only switches away from the other weapon. Pressing 1 while on melee neither
            // fires a trigger nor sets the lock.
            if(Input.GetKeyDown(KeyCode.Alpha1) && currentWeapon == CurrentWeapon.Ranged){
                SwitchToMeele();
            }
            if(Input.GetKeyDown(KeyCode.Alpha2) && currentWeapon == CurrentWeapon.Melee){
                SwitchToRanged();
            }
        }
    }

    private void SwitchToMeele(){
        // Set before the animation trigger and held until _resetSwitchingState. While it is set,
        // Update ignores both keys.
        switchingWeapon = true;
        animator.SetTrigger("Melee");
        currentWeapon = CurrentWeapon.Melee;
        meeleWeapon.active = true;
        rangedWeapon.active = false;
    }

    private void SwitchToRanged(){
        switchingWeapon = true;
        animator.SetTrigger("Ranged");
        currentWeapon = CurrentWeapon.Ranged;
        meeleWeapon.active = false;
        rangedWeapon.active = true;
    }

    public void _resetSwitchingState(){
        switchingWeapon = false;
    }

    /// <summary>
    /// Weapons pay AttackCost through this method, so every attack lowers the player's health.
    /// </summary>
    public void TakeDamageByWeapon(float damage){
        health.TakeDamage(damage);
    }

    public void Die(){
        // Uses the death-screen path, which shows that screen for at least five seconds.
        SceneLoader.Instance.DeathReload(SceneKey.Gameplay);
    }
}
