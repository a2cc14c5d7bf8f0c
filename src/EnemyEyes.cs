/*
 * Detects the player for an enemy in two steps. A trigger collider marks when the player is inside
 * the zone, and Update then checks whether the player is within hearing distance or inside the
 * view cone. The first successful check raises OnPlayerViewed once per entry into the zone, and
 * leaving the zone raises OnPlayerLost. Enemy subscribes to both events after calling Initialize,
 * which replaces them with fresh instances.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyEyes : MonoBehaviour
{
    public float viewAngle = 60f;
    public float listenDistance = 10f;
    public UnityEvent OnPlayerViewed;
    public UnityEvent OnPlayerLost;

    
    private bool playerInZone;
    private bool LookingForNow;
    private bool initialized;
    

    void Awake()
    {
        // Enemy may have initialized the eyes already; a second call would drop its listeners.
        if (!initialized)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        initialized = true;
        // Fresh events drop anything attached earlier, so listeners must be added after this call.
        OnPlayerViewed = new UnityEvent();
        OnPlayerLost = new UnityEvent();
        GetComponent<Collider>().enabled = false;
        GetComponent<Collider>().enabled = true;
    }
    

    void OnTriggerEnter(Collider other)
    {
        if (!enabled)
        {
            return;
        }

        if (other.tag == "Player")
        {
            playerInZone = true;
            LookingForNow = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!enabled)
        {
            return;
        }

        if (other.tag == "Player")
        {
            playerInZone = false;
            LookingForNow = false;
            // Raised on every exit, whether or not the player was seen during that visit.
            OnPlayerLost?.Invoke();
        }
    }

    void Update()
    {
        if (!enabled)
        {
            return;
        }

        if (playerInZone)
        {
            LookingFor();
        }
        
    }

    void LookingFor()
    {
        if (!enabled)
        {
            return;
        }

        if (!LookingForNow)
        {
            return;
        }

        //Игрок в радиусе слышимости засекается всегда
        if (Vector3.Distance(transform.position, Player.Instance.transform.position) <= listenDistance)
        {
            // Clearing the flag stops further checks until the player leaves the zone and enters
            // again.
            LookingForNow = false;
            OnPlayerViewed?.Invoke();
            return;
        }

        //Варг не видит игрока, если за его спиной
        Vector3 VectorToPlayer = Player.Instance.transform.position - transform.position;
        // Vector3.Angle runs from 0 to 180, so viewAngle 60 covers a 120° cone; the vector keeps
        // its height, so a player well above or below counts as further off-axis.
        if (Vector3.Angle(transform.forward, VectorToPlayer) <= viewAngle)
        {
            LookingForNow = false;
            OnPlayerViewed?.Invoke();
            return;
        }
    }

    void OnDrawGizmos()
    {
        // Радиус слышимости (red зона)
        Gizmos.color = new Color(1, 0, 0, 0.1f);
        Gizmos.DrawSphere(transform.position, listenDistance);
    
        // Конус угла обзора (green зона)
        Gizmos.color = new Color(0, 1, 0, 0.1f);
        // Edge rays at ±viewAngle, drawn twice the hearing distance long.
        Vector3 rightDir = Quaternion.Euler(0, -viewAngle, 0) * transform.forward;
        Vector3 leftDir = Quaternion.Euler(0, viewAngle, 0) * transform.forward;
    
        Vector3 rightPoint = transform.position + rightDir.normalized * listenDistance * 2;
        Vector3 leftPoint = transform.position + leftDir.normalized * listenDistance * 2;
    
        Gizmos.DrawLine(transform.position, rightPoint);
        Gizmos.DrawLine(transform.position, leftPoint);
    
        // Линии контура обзора
        DrawViewFrustum(transform.position, transform.forward, viewAngle, listenDistance * 2);
    }


    void DrawViewFrustum(Vector3 position, Vector3 forward, float angle, float distance)
    {
        int segments = 20;
        // 20 segments across 2 × angle; 60° gives 6° steps.
        float angleStep = angle * 2 / segments;
    
        Vector3 prevPoint = position + Quaternion.Euler(0, -angle, 0) * forward * distance;
    
        for (int i = 1; i <= segments; i++)
        {
            float currentAngle = -angle + angleStep * i;
            Vector3 currentPoint = position + Quaternion.Euler(0, currentAngle, 0) * forward * distance;
        
            Gizmos.DrawLine(prevPoint, currentPoint);
            prevPoint = currentPoint;
        }
    }
}
