/*
 * Drives a boss enemy that reads its health fraction each frame and scales its rest, summon,
 * dodge, speed and distance settings between their Min and Max fields by it. Update refreshes
 * those values and runs Combat when no strike is playing and no path is pending.
 * AnimatorControlling then turns the boss toward the target and sets animator flags from the
 * agent's velocity. Combat picks one action per call in priority order: rest and retreat, summon a
 * wolf through WolfSpawner, strike, or approach. Strikes, dodges and summons run as coroutines
 * held in one currentCoroutine slot, and isAttacking blocks new decisions until a strike sequence
 * finishes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Boss : MonoBehaviour
{
    /// <summary>
    /// Animator parameter names: ATTACK1 and ATTACK2 are the triggers _AttackDistribution returns,
    /// and IDLE, MOVING, LEFT and RIGHT are the bools AnimatorControlling sets.
    /// </summary>
    private static readonly string IDLE = "Idle"; 
    private static readonly string ATTACK = "Attack";
    private static readonly string ATTACK1 = "Attack1";
    private static readonly string ATTACK2 = "Attack2";
    private static readonly string MOVING = "Moving";
    private static readonly string LEFT = "Left";
    private static readonly string RIGHT = "Right";
    
    public float MovingSpeedTreshold = 1f; // Higher than 0 due to vibrations when agent is still
    /// <summary>
    /// Degrees between the direction to the target and the movement direction below which
    /// AnimatorControlling clears both Left and Right.
    /// </summary>
    public float AngleTreshold = 5f;

    public Animator animator;
    public Transform target;

    public float RestIntervalMax = 8f;

    public float SafeDistanceMin = 10f; // Держать t метров до игрока, если не стрелок

    public float DodgeProbMin = 0.1f; // Шанс уклониться от атаки игрока
    public float DodgeProbMax = 0.4f;
    
    public float SpawnIntervalMin = 6f; // Интервал спавна врагов
    public float SpawnIntervalMax = 12f;
    
    public float StrikeDistance = 2f; // Подходить на t метров перед атакой
    public int StrikesAmountMin = 1;
    public int StrikesAmountMax = 4;
    
    public float BaseMoveSpeedMin = 4f;
    public float BaseMoveSpeedMax = 4f;
    
    [Header("Звуки")]
    public AudioClip DodgeSound;
    public AudioClip DeathSound;
    public List<AudioClip> Hits;
    public List<AudioClip>  Damages;
    
    /// <summary>
    /// Recomputed every frame in Update as health / maxHealth from EnemyHealth, so an inspector
    /// value only lasts until the first frame; for example, 40 of 100 gives 0.4.
    /// </summary>
    public float hpPercent = 1f; // от 0 до 1

    public TMP_Text stateText;
    public BossDamageBox damageBox;
    public WolfSpawner wolfSpawner;
    private NavMeshAgent navAgent;
    private Vector3 moveDirection;
    private Vector3 targetPoint;

    public float RestIntervalMin; // Интервал для отдыха
    /// <summary>
    /// Time the last rest ended; it starts at 0, so the first rest begins once Time.time passes the
    /// current rest interval.
    /// </summary>
    public float LastRestTime;

    public float SafeDistanceMax; // Интервал для расстояния безопасности
    public float SafeDistance;

    public float LastSpawn; // Время последнего спавна

    /// <summary>
    /// Set from BaseMoveSpeedMin/Max every Update and copied into navAgent.speed, so the speed
    /// Awake applies is replaced on the first frame.
    /// </summary>
    public float BaseMoveSpeed;
    bool isAttacking;

    /// <summary>
    /// Holds the running strike, dodge or summon coroutine; Strike, _Dodge and SpawnWolf each stop
    /// it before storing a new one.
    /// </summary>
    Coroutine currentCoroutine;
    float restStartTime; // Время начала отдыха
    bool isInRestPhase; // В фазе отдыха
    float currentRestDuration; // Длительность текущего отдыха
    string currentState = "Idle";
    string previousState = "";
    /// <summary>
    /// Seconds since the last SetState change; Update zeroes it on the frame after a change and
    /// otherwise adds deltaTime, and the label only falls back to Idle once it exceeds 1 s.
    /// </summary>
    float stateTimer = 0f;
    bool stateChanged = false;
    void Awake()
    {
        // Adds a NavMeshAgent when the object lacks one, so every later navAgent call has a
        // component to work on.
        navAgent = GetComponent<NavMeshAgent>();
        if (navAgent == null)
        {
            navAgent = gameObject.AddComponent<NavMeshAgent>();
        }
        
        navAgent.speed = BaseMoveSpeed;
        navAgent.angularSpeed = 720f; // Быстрый поворот
        navAgent.acceleration = 50f;
        // With a zero stopping distance the agent reaches the exact sampled point, so GetCloser's
        // 0.8 × StrikeDistance offset decides how close the boss ends up.
        navAgent.stoppingDistance = 0f;
        // AnimatorControlling turns the boss to face the target instead, which lets it strafe and
        // back away while looking at the player.
        navAgent.updateRotation = false; // Будем вращать вручную
        navAgent.autoBraking = true;
        if (stateText == null)
            stateText = GetComponentInChildren<TMP_Text>();
    }

    void Start()
    {
        // Falls back to an object tagged Player when no target is assigned in the inspector.
        if (target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
                target = player.transform;
        }
    }

    void Combat()
    {
        if (isAttacking || navAgent.pathPending)
            return;
        
        

        // The rest interval grows with health: with RestIntervalMin 2 and the default max of 8, a
        // boss at hpPercent 0.5 rests every 5 s, and at full health every 8 s.
        float restInterval = Mathf.Lerp(RestIntervalMin, RestIntervalMax, hpPercent);
        
        if (!isInRestPhase)
        {
            if (Time.time - LastRestTime >= restInterval)
            {
                
                isInRestPhase = true;
                restStartTime = Time.time;
                
                // A rest lasts 1 to 3 seconds; the float overload of Random.Range can return
                // either end.
                currentRestDuration = UnityEngine.Random.Range(1f, 3f);
                
                SetState($"Rest Phase Start");
            }
        }
        else
        {
            // When the rest ends, LastRestTime restarts the interval and the same call falls
            // through to summon, strike or approach.
            if (Time.time - restStartTime >= currentRestDuration)
            {
                
                isInRestPhase = false;
                LastRestTime = Time.time;

                SetState($"Rest Phase End");
            }
            else
            {
                // During a rest the boss only backs off on each call and skips every other action.
                SetState($"Moving Away");
                MoveAway();
                return;
            }
        }

        if(!isInRestPhase){
            bool playerIsFar = Vector3.Distance(target.position, transform.position) >= SafeDistance;
            // The summon interval shrinks as health drops: Lerp(6, 12, 0.25) gives 7.5 s at a
            // quarter health and 12 s at full.
            float spawnInterval = Mathf.Lerp(SpawnIntervalMin, SpawnIntervalMax, hpPercent);
            // Summons only while the player is at least SafeDistance away; the return keeps the
            // boss from also moving or striking on the same call.
            if (playerIsFar && Time.time - LastSpawn > spawnInterval)
            {
                SetState($"Summoning");
                SpawnWolf();
                return; 
            }
        }

        if (Vector3.Distance(target.position, transform.position) <= StrikeDistance)
        {
            // Integer Random.Range excludes the upper bound, hence the + 1; the defaults give 1 to
            // 4 strikes.
            int strikeAmount = UnityEngine.Random.Range(StrikesAmountMin, StrikesAmountMax + 1);
            SetState($"Attacking ({strikeAmount} strikes)");
            // Picks 1 or 2, which _AttackDistribution maps to Attack1 and Attack2.
            int type = UnityEngine.Random.Range(1, 3);
            Strike(strikeAmount, type);
        }
        else
        {
            SetState("Approaching");
            GetCloser();
        }
    }
    

    void Update()
    {
        EnemyHealth health = GetComponent<EnemyHealth>();
        // This health fraction drives every Lerp below and the ones in Combat and _Dodge;
        // EnemyHealth is read from this same object.
        hpPercent = health.health / health.maxHealth;
        SafeDistance = Mathf.Lerp(SafeDistanceMin, SafeDistanceMax, hpPercent);
        BaseMoveSpeed = Mathf.Lerp(BaseMoveSpeedMin, BaseMoveSpeedMax, hpPercent);
        navAgent.speed = BaseMoveSpeed;
        if (stateChanged)
        {
            stateTimer = 0f;
            stateChanged = false;
        }
        else
        {
            stateTimer += Time.deltaTime;
        }
        // Combat repeats these checks itself; this outer test only avoids the call.
        if (!isAttacking && !navAgent.pathPending)
        {
            Combat();
        }
        // Moving is shown only when no more specific movement state is on the label, so
        // Approaching and Moving Away stay visible.
        if (navAgent.velocity.magnitude > MovingSpeedTreshold && !isAttacking)
        {
            if (currentState != "Approaching" && currentState != "Moving Away")
            {
                
                SetState("Moving");
            }
        }
        else if(!isAttacking && stateTimer>1f)
        {
            SetState("Idle");
        }

        // AnimatorControlling reads moveDirection before it is refreshed below, so the left/right
        // flags lag the agent's velocity by one frame.
        AnimatorControlling();

        // Keeps a unit movement direction for the strafe check; a nearly still agent stores zero
        // instead.
        if (navAgent.velocity.magnitude > 0.1f)
        {
            moveDirection = navAgent.velocity.normalized;
        }
        else
        {
            moveDirection = Vector3.zero;
        }
    }

    
    /// <summary>
    /// Only a real change updates previousState, flags the timer reset and rewrites the label, so
    /// repeating the same state each frame leaves stateTimer counting.
    /// </summary>
    void SetState(string newState)
    {
        if (currentState != newState)
        {
            previousState = currentState;
            currentState = newState;
            stateChanged = true;
            stateText.text = newState;
        }
    }
    void GetCloser()
    {
        if (target == null) return;
        
        Vector3 directionToTarget = (target.position - transform.position).normalized;
        if (Vector3.Distance(transform.position, target.position) > StrikeDistance)
        {
            // Targets a point on the line to the player, 0.8 × StrikeDistance short of it: with
            // StrikeDistance 2 the boss stops 1.6 m away, inside strike range.
            Vector3 desiredPosition = target.position - directionToTarget * (StrikeDistance * 0.8f);
            SetDestination(desiredPosition);
        }
        else
        {
            navAgent.ResetPath();
        }
    }

    void MoveAway()
    {
        if (target == null) return;
        
        Vector3 directionAwayFromPlayer = (transform.position - target.position).normalized;
        float currentDistance = Vector3.Distance(transform.position, target.position);
        if (currentDistance < SafeDistance)
        {
            // Steps straight away from the player far enough to clear SafeDistance by 2 m: at
            // SafeDistance 10 and 4 m apart, the target is 8 m further, about 12 m from the
            // player.
            Vector3 desiredPosition = transform.position + directionAwayFromPlayer * (SafeDistance - currentDistance + 2f);
            SetDestination(desiredPosition);
        }
        else
        {
            navAgent.ResetPath();
            SetState("Resting (Safe)");
        }
    }

    void SetDestination(Vector3 destination)
    {
        NavMeshHit navHit;
        // Snaps the wanted point to the NavMesh within 5 m; if no point is found, the agent keeps
        // its previous destination.
        if (NavMesh.SamplePosition(destination, out navHit, 5f, NavMesh.AllAreas))
        {
            navAgent.SetDestination(navHit.position);
            targetPoint = navHit.position;
        }
    }
    
    void SpawnWolf()
    {
        // LastSpawn is stamped before the delay, so Combat does not queue another summon while the
        // wolf is pending.
        LastSpawn = Time.time;
        // Only one boss coroutine runs at a time, so starting a summon cancels a pending strike or
        // dodge, and the agent a cancelled dodge had stopped moves again.
        if (currentCoroutine != null) 
            StopCoroutine(currentCoroutine);
        navAgent.isStopped = false;
        
        currentCoroutine = StartCoroutine(SpawnWolfAfterDelay(0.5f));
    }

    IEnumerator SpawnWolfAfterDelay(float delay)
    {
        // The wolf appears half a second after the summon state is shown.
        yield return new WaitForSeconds(delay);
        wolfSpawner.Spawn();
    }


    void Strike(int amount, int type)
    {
        // isAttacking stays true until PerformStrikes finishes, which also keeps Update from
        // calling Combat in the meantime.
        if (isAttacking) return;

        isAttacking = true;
        
        navAgent.isStopped = true; // Без navAgent movement system shuts down
        // Clearing the path drops any approach in progress, so the boss stands still for the
        // combo.
        navAgent.ResetPath();

        if (currentCoroutine != null) 
            StopCoroutine(currentCoroutine);
        
        currentCoroutine = StartCoroutine(PerformStrikes(amount, type));
    }

    IEnumerator PerformStrikes(int amount, int type)
    {
        for (int i = 0; i < amount; i++)
        {
            string attack = _AttackDistribution(type);
            animator.SetTrigger(attack);
            SetState($"Attack {attack} ({i+1}/{amount})");
            
            HitSound();
            // Type 1 opens the damage box 0.13 s in for 0.05 s and ends after 1.06 s; type 2 opens
            // it at 0.31 s for 0.15 s and ends after 0.81 s.
            if (type == 1)
            {
                
                yield return new WaitForSeconds(0.13f);
                _enDamageBox();
                yield return new WaitForSeconds(0.05f);
                _disDamageBox();
                yield return new WaitForSeconds(0.88f); // Animation ending concat
            }
            else
            {
                yield return new WaitForSeconds(0.31f);
                _enDamageBox();
                yield return new WaitForSeconds(0.15f);
                _disDamageBox();
                yield return new WaitForSeconds(0.35f); // Animation ending concat
            }
            

            // Ends the combo early once the player is more than 1.5 × StrikeDistance away, which
            // is 3 m by default.
            if (Vector3.Distance(target.position, transform.position) > StrikeDistance * 1.5f)
            {
                break;
            }
            
            // The 0.3 s pause comes between strikes, not after the last one.
            if (i < amount - 1)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }
        
        // A combo stopped by _Dodge never reaches this point, so PerformDodge closes the damage
        // box and clears these flags itself.
        isAttacking = false;
        navAgent.isStopped = false;
    }

    public void _Dodge()
    {
        // Dodge chance scales with health: 40% at full health and 10% at zero with the defaults.
        float dodgeProb = Mathf.Lerp(DodgeProbMin, DodgeProbMax, hpPercent);
        // Returns unless the roll is at most dodgeProb; with 0.4, a roll of 0.7 means no dodge.
        if (dodgeProb < UnityEngine.Random.Range(0f, 1f))
        {
            return;
        }

        navAgent.isStopped = true;

        int randomSide = UnityEngine.Random.Range(0, 2);
        // Sidesteps 3 m to the left or right of the boss's facing, which AnimatorControlling keeps
        // turned toward the target.
        Vector3 randomDirection = randomSide == 0 ? -transform.right : transform.right;
        
        randomDirection *= 3f;

        Vector3 dodgeToPosition = transform.position + randomDirection;

        if (currentCoroutine != null) StopCoroutine(currentCoroutine);
        currentCoroutine = StartCoroutine(PerformDodge(dodgeToPosition));
    }

    IEnumerator PerformDodge(Vector3 dodgePosition)
    {
        NavMeshHit navHit;
        if (NavMesh.SamplePosition(dodgePosition, out navHit, 5f, NavMesh.AllAreas))
        {
            SoundManager.Instance.PlaySfx(DodgeSound);
            // The dodge moves the transform at once rather than walking there; if sampling fails,
            // the boss stays put, but the flags below still reset.
            navAgent.transform.position = navHit.position;
            yield return null;
        }

        if (damageBox != null)
            _disDamageBox();
        isAttacking = false;
        navAgent.isStopped = false;
    }
    
    // После вызова setdestination рабочий индикатор поворота это agent.velocity, который заполняется когда нужен поворот
    void AnimatorControlling()
    {
        if (target != null)
        {
            Vector3 directionToTarget = target.position - transform.position;
            directionToTarget.y = 0f;
            
            if (directionToTarget != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(directionToTarget);
                // Turns by a fraction 7.2 × deltaTime (720 / 100) of the remaining angle each
                // frame, about 0.12 per frame at 60 fps, with height differences ignored.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 
                    Time.deltaTime * navAgent.angularSpeed / 100f);
            }
        }
        // While attacking, the idle pose is forced even if the agent still drifts.
        if (navAgent.velocity.magnitude < MovingSpeedTreshold || isAttacking)
        {
            animator.SetBool(IDLE, true);
            animator.SetBool(MOVING, false);
            animator.SetBool(LEFT, false);
            animator.SetBool(RIGHT,false);
        }
        else
        {
            animator.SetBool(IDLE, false);
            animator.SetBool(MOVING, true);
            
            if (target != null)
            {
                // Используем SignedAngle для различения лево/право
                float signedAngle = Vector3.SignedAngle(
                    (target.position - transform.position).normalized, 
                    moveDirection, 
                    Vector3.up
                );
                
                // A positive angle (clockwise seen from above) sets Right, a negative one sets
                // Left, and within ±AngleTreshold neither is set; a value exactly at
                // ±AngleTreshold matches no branch and leaves the flags as they were.
                if (Mathf.Abs(signedAngle) < AngleTreshold)
                {
                    animator.SetBool(LEFT, false);
                    animator.SetBool(RIGHT,false);
                }
                else if (signedAngle > AngleTreshold)
                {
                    animator.SetBool(LEFT, false);
                    animator.SetBool(RIGHT,true);
                }
                else if (signedAngle < -AngleTreshold)
                {
                    animator.SetBool(LEFT, true);
                    animator.SetBool(RIGHT,false);
                }
            }
        }
        
    }

    public string _AttackDistribution(int type)
    {
        // Any type other than 1 maps to Attack2.
        switch (type)
        {
            case 1:
                return ATTACK1;
            default:
                return ATTACK2;
        }
    }
    
    // Визуализация в Scene
    void OnDrawGizmosSelected()
    {
        // Red marks strike range and yellow the current SafeDistance, which only changes while
        // Update runs.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, StrikeDistance);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, SafeDistance);
        
        if (stateText == null)
        {
            GUIStyle style = new GUIStyle();
            style.normal.textColor = Color.white;
            style.fontSize = 12;
            style.alignment = TextAnchor.UpperCenter;
        }
    }
    
    public void DamageSound()
    {
        SoundManager.Instance.PlaySfx(Damages);
    }
    public void Death()
    {
        SoundManager.Instance.PlaySfx(DeathSound);
        SceneManager.LoadScene("BossCut2");
    }
    public void HitSound()
    {
        SoundManager.Instance.PlaySfx(Hits);
    }
    
    /// <summary>
    /// PerformStrikes opens this for the hit window and PerformDodge closes it; while active,
    /// BossDamageBox hurts the player on trigger entry.
    /// </summary>
    public void _enDamageBox()
    {
        damageBox.gameObject.SetActive(true);
    }
    public void _disDamageBox()
    {
        damageBox.gameObject.SetActive(false);
    }
    
}
