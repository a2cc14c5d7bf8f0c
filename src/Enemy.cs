/*
 * Coordinates a regular enemy's parts. EnemyEyes reports the player, EnemyMovement chases or
 * returns home, EnemyHealth reports damage and death, and an AbstractEnemyView plays the matching
 * animations. Initialize wires the eye and health events to this class once, guarded by
 * initialized, so Awake, OnEnable and WolfSpawner can all call it. Each frame, Update attacks
 * while the player is within attackDistance, limited by attackInterval. Death switches the parts
 * off and scatters loot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy : MonoBehaviour
{
    public EnemyEyes eyes;
    public EnemyMovement movement;
    public EnemyHealth health;
    public AbstractEnemyView view;
    public float damageMin = 3f;
    public float damageMax = 5f;
    public int lootCount = 5;
    public GameObject lootPrefab;
    public float attackInterval = 2f;
    public float attackDistance = 2.2f;
    public bool readyToAttack;
    public float lastAttackTime;
    public bool Alive = true;

    private float attackDistanceSqr;

    public bool initialized;

    private void Awake()
    {
        Initialize();
    }

    private void OnEnable()
    {
        Initialize();
    }
    
    public void Initialize()
    {
        // Repeat calls return here, so listeners are never added twice.
        if (initialized)
        {
            return;
        }
        
        health.Initialize();
        
        eyes.Initialize();
        movement.agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        movement.enemy = this;
        movement.Initialize();

        eyes.OnPlayerLost.AddListener(SetIdleBehaviour);
        eyes.OnPlayerViewed.AddListener(SetAgressiveBehaviour);

        // The squared range is cached so Update can compare squared distances; 2.2 m gives 4.84.
        attackDistanceSqr = attackDistance * attackDistance;
        view.Idle();

        health.OnDie.AddListener(Die);
        health.OnDamaged.AddListener(damageSound);

        initialized = true;
    }

    void damageSound()
    {
        view.Damaged();
    }

    public void SetAgressiveBehaviour()
    {
        print("Установлено агрессивное состояние");
        movement.triggered = true;
        movement.idled = false;
        view.Run();
    }

    void SetIdleBehaviour()
    {
        print("Установлено пассивное состояние");
        movement.triggered = false;
    }

    void Update()
    {
        if (!Player.Instance)
        {
            return;
        }

        if (!Alive)
        {
            return;
        }

        readyToAttack = Vector3.SqrMagnitude(Player.Instance.transform.position - transform.position) < attackDistanceSqr;
        if (readyToAttack)
        {
            Attack();
        }
    }

    void Attack()
    {
        if (Time.time - lastAttackTime > attackInterval)
        {
            view.Attack();
            float damage = Random.Range(damageMin, damageMax);
            // Truncates to one decimal: 4.378 becomes 43.78, then 43, then 4.3.
            damage = (int)(damage * 10) / 10f;
            Player.Instance.health.TakeDamage(damage);
            lastAttackTime = Time.time;
        }
    }

    public void Die()
    {
        // Alive false stops this Update and EnemyMovement at once; the lines below shut down
        // collisions, chasing and detection.
        Alive = false;

        Destroy(GetComponent<Collider>());
        view.Die();
        movement.enabled = false;
        eyes.enabled = false;

        MakeLoot();
        health.enabled = false;
    }

    void MakeLoot()
    {
        List<Rigidbody> lootList = new List<Rigidbody>();
        for (int i = 0; i < lootCount; i++)
        {
            GameObject newLoot = Instantiate(lootPrefab, transform.position + Vector3.up * 2, Quaternion.identity);
            lootList.Add(newLoot.GetComponent<Rigidbody>());
        }

        foreach (Rigidbody rb in lootList)
        {
            // Force 10 within a 5 m radius, centred on the enemy; since the loot sits 2 m above
            // that centre, the pieces are pushed upward.
            rb.AddExplosionForce(10f, transform.position, 5f);
        }
    }
}
