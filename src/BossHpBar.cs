/*
 * Each frame, eases a UI bar's width toward the linked enemy's health fraction, keeping its
 * height.
 */
using UnityEngine;

public class BossHpBar : MonoBehaviour
{
    public EnemyHealth health;
    public RectTransform bar;

    private void Update()
    {
        float percentage = health.health / health.maxHealth;
        Vector2 target = new Vector2(1000 * percentage, bar.sizeDelta.y);
        // Width changes by at most 500 units per second, so emptying a full 1000-wide bar takes
        // two seconds.
        bar.sizeDelta = Vector2.MoveTowards(bar.sizeDelta, target, Time.deltaTime * 500);
    }
}
