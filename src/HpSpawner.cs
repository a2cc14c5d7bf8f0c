/*
 * After startDelay seconds, spawns the prefab at this object's position at random intervals
 * between minTime and maxTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HpSpawner : MonoBehaviour
{
    public float startDelay = 5;
    public float minTime = 10;
    public float maxTime = 20;
    public GameObject prefab;

    private void Start()
    {
        StartCoroutine(SpawnLoop());
    }

    private IEnumerator SpawnLoop()
    {
        yield return new WaitForSeconds(startDelay);

        // Loops until the coroutine is stopped along with its object.
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));

            // A missing prefab skips that spawn but the loop keeps waiting.
            if (prefab != null)
            {
                Instantiate(prefab, transform.position, Quaternion.identity);
            }
        }
    }
}
