/*
 * Ranged attack that alternates hands. A left click while active and unpaused fires the current
 * hand's animation trigger. Shoot then raises OnAttack, plays a fireball sound, spawns the
 * projectile at that hand's shootpoint and charges AttackCost to the player. The two setters
 * always change hand and trigger name together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RangedWeapon : Weapon
{
    public float ReloadInterval = 0.8f;
    private float LastReloadTime;
    public bool active = true;

    public UnityEvent OnAttack;

    public Animator animator;
    public GameObject projectilePrefab;
    public Transform shootpointLeft;
    public Transform shootpointRight;

    Transform actualShootpoint;

    string triggerKey = "AttackRight";
    public List<AudioClip> fireballSounds;

    void OnEnable(){
        // Replaces any inspector Animator with the one on this object.
        animator = GetComponent<Animator>();
        LastReloadTime = Time.time;
        // Every enable restarts on the right hand, whichever hand fired last.
        actualShootpoint = shootpointRight;
        triggerKey = "AttackRight";
    }

    void Update()
    {
        if(!active || Time.timeScale == 0f){return;}
        if (Input.GetMouseButtonDown(0)) // 0 = левая кнопка мыши
        {
            // Records the click time. Firing itself is left to the animation trigger.
            LastReloadTime = Time.time;
            animator.SetTrigger(triggerKey);
        }
    }

    public void Shoot(){
        //Out Event
        OnAttack?.Invoke();
        SoundManager.Instance.PlaySfx(fireballSounds);
        // Aims from the shootpoint at a point 50 units ahead of the weapon, so shots from either
        // hand converge there.
        Vector3 dir = ((transform.position + transform.forward*50) - actualShootpoint.position).normalized;
        Quaternion quat = Quaternion.LookRotation(dir,Vector3.up);
        Instantiate(projectilePrefab,actualShootpoint.position,quat);
        // Charged per projectile, so each shot lowers the player's health.
        Player.Instance.TakeDamageByWeapon(AttackCost);
    }

    public void _setLeftShootpoint(){
        print("Лево");
        actualShootpoint = shootpointLeft;
        triggerKey = "AttackLeft";
    }

    public void _setRightShootpoint(){
        print("Право");
        actualShootpoint = shootpointRight;
        triggerKey = "AttackRight";
    }
}
