using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BossHpBar : MonoBehaviour
{
    public EnemyHealth health;
    public RectTransform bar;

    private void Update()
    {
        float percentage = health.health / health.maxHealth;
        // At full health the bar is 1000 wide; at 50 of 200 health the target width is 250.
        Vector2 target = new Vector2(1000 * percentage, bar.sizeDelta.y);
        // The width slides toward the target at 500 units per second and keeps its height.
        bar.sizeDelta = Vector2.MoveTowards(bar.sizeDelta, target, Time.deltaTime * 500);
    }
}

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

        while (true)
        {
            // Each pickup waits a new random time between minTime and maxTime.
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));

            if (prefab != null)
            {
                Instantiate(prefab, transform.position, Quaternion.identity);
            }
        }
    }
}
