/*
 * Spawns a wolf at the spawn point farthest from the player, prepares its Enemy so it starts
 * chasing right away, and plays a spawn sound. Boss calls Spawn after its summon delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WolfSpawner : MonoBehaviour
{
    public GameObject Prefab;
    public AudioClip SpawnClip;
    
    public List<Transform> points;
    
    public void Spawn()
    {
        GameObject wolf = GameObject.Instantiate(Prefab, FarPoint().position, Quaternion.identity);
        InitializeNavMeshAgent(wolf);
        SoundManager.Instance.PlaySfx(SpawnClip);
    }

    public Transform FarPoint()
    {
        if (points == null || points.Count == 0)
        {
            Debug.LogWarning("Список points пуст или не инициализирован");
            return null;
        }
        
        Vector3 PlayerPosition = Player.Instance.transform.position;
        Transform FurthestPoint = null;
        // Starting at float.MinValue lets the first non-null point always win; null entries are
        // skipped, and ties keep the earlier point.
        float maxDistance = float.MinValue;

        foreach (Transform point in points)
        {
            if (point == null) continue;
            
            float distance = Vector3.Distance(PlayerPosition, point.position);
            

            if (distance > maxDistance)
            {
                maxDistance = distance;
                FurthestPoint = point;
            }
        }

        return FurthestPoint;
    }
    
    void InitializeNavMeshAgent(GameObject wolf)
    {
        wolf.GetComponent<Enemy>().Initialize();
        // movement.Initialize resets triggered to false, so it must run before
        // SetAgressiveBehaviour, or the new wolf would stay passive; Enemy.Initialize does nothing
        // if the wolf's Awake already ran it.
        wolf.GetComponent<Enemy>().movement.Initialize();
        wolf.GetComponent<Enemy>().SetAgressiveBehaviour();
        
        NavMeshAgent agent = wolf.GetComponent<NavMeshAgent>();
        
        if (agent != null)
        {
            // Warp places the agent on the NavMesh at the spawn point before it gets a
            // destination.
            agent.Warp(wolf.transform.position);
            agent.enabled = true;
            
            if (Player.Instance != null)
            {
                agent.SetDestination(Player.Instance.transform.position);
            }
        }
        else
        {
            Debug.LogWarning($"У объекта {wolf.name} нет компонента NavMeshAgent");
        }
    }
}
