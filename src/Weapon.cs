/*
 * Weapon base class. AttackCost, 1 by default, is the health each attack costs the player.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float AttackCost = 1f;
}
