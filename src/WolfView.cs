/*
 * Maps Enemy's view calls for a wolf to animator triggers named after each action, adding sounds
 * for attack and death.
 */
using System.Collections.Generic;
using UnityEngine;

public class WolfView : AbstractEnemyView
{
    public Animator animator;
    public List<AudioClip> DamageSounds;
    public AudioClip dieSound;
    public AudioClip AttackSound;
    public override void Attack()
    {
        SoundManager.Instance.PlaySfx(AttackSound);
        animator.SetTrigger("Attack");
    }

    public override void Die()
    {
        SoundManager.Instance.PlaySfx(dieSound);
        animator.SetTrigger("Die");
    }

    public override void Idle()
    {
        animator.SetTrigger("Idle");
    }

    public override void Run()
    {
        animator.SetTrigger("Run");
    }

    /// <summary>
    /// Taking damage plays a sound only, with no animation trigger.
    /// </summary>
    public override void Damaged()
    {
        SoundManager.Instance.PlaySfx(DamageSounds);
    }
}
