/*
 * Melee attack, fired by the left mouse button while the weapon is active and the game is
 * unpaused. Each accepted attack raises OnAttack, fires the Attack animation trigger and charges
 * AttackCost to the player's health. The damage box is switched on and off by its own pair of
 * methods, separate from the attack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MeeleWeapon : Weapon
{
    public GameObject MeeleDamageBox;
    public Animator animator;
    public bool active;
    public List<AudioClip> sounds;
    public float hitInterval;
    public float lastHitTime;

    public UnityEvent OnAttack;

    public void _setDamageTrigger(){
        MeeleDamageBox.SetActive(true);
    }

    public void _resetDamageTrigger(){
        MeeleDamageBox.SetActive(false);
    }

    void Update()
    {
        // A click on the paused game's menu is no swing.
        if(!active || Time.timeScale == 0f){
            return;
        }
        if (Input.GetMouseButtonDown(0)) // 0 = левая кнопка мыши
        {
            Attack();
        }
    }

    public void Attack()
    {
        // The comparison is strict. With hitInterval 0.5 and the last hit at 10.0, a click at 10.5
        // is ignored and a click at 10.6 attacks.
        if (Time.time - lastHitTime > hitInterval)
        {
            OnAttack?.Invoke();
            animator.SetTrigger("Attack");
            lastHitTime = Time.time;
            Player.Instance.TakeDamageByWeapon(AttackCost);
        }
    }

    public void _AttackSound(){
        // sounds needs at least one clip. The int overload of Random.Range excludes its upper
        // bound, so the index is always within the list.
        AudioClip clip = sounds[Random.Range(0,sounds.Count)];
        SoundManager.Instance.PlaySfx(clip);
    }
}
