/*
 * Steers an enemy's NavMeshAgent every LateUpdate: toward the player while triggered, otherwise
 * back to the point it started from. Enemy sets agent and enemy before Initialize and flips
 * triggered and idled through its eye events.
 */
using UnityEngine;
using UnityEngine.AI;
using Debug = UnityEngine.Debug;

public class EnemyMovement : MonoBehaviour
{
    public Vector3 startPoint;
    public bool triggered;
    public bool idled = true;
    public NavMeshAgent agent;
    public Enemy enemy;

    public void Initialize()
    {
        // Home is the parent's position, so this object needs a parent transform.
        startPoint = transform.parent.position;
        triggered = false;
        idled = true;
    }

    void LateUpdate()
    {
        if (!enemy.Alive)
        {
            return;
        }

        if (triggered)
        {
            MoveToPlayer();
        }
        else
        {
            MoveToStartPoint();
        }
    }

    void MoveToPlayer()
    {
        transform.LookAt(Player.Instance.transform, Vector3.up);
        if (!enemy.Alive)
        {
            return;
        }
        agent.destination = Player.Instance.transform.position;
    }

    void MoveToStartPoint()
    {
        if (!enemy.Alive)
        {
            return;
        }

        agent.destination = startPoint;

        // idled makes the Idle animation play once on arrival within 2 m of home, until
        // SetAgressiveBehaviour clears it.
        if (!idled)
        {
            if (Vector3.Distance(transform.position, startPoint) < 2f)
            {
                agent.GetComponent<Enemy>().view.Idle();
                idled = true;
            }
        }
    }
}
