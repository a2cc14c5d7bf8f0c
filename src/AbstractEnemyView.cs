/*
 * Animation hooks that Enemy calls for idle, attack, run, death and damage.
 */
using UnityEngine;

public abstract class AbstractEnemyView : MonoBehaviour
{
    public abstract void Idle();
    public abstract void Attack();
    public abstract void Run();
    public abstract void Die();
    public abstract void Damaged();
}
