/*
 * Base class that gives player hit objects a Damage value, 5 by default.
 */
using UnityEngine;

public class PlayerWeapon : MonoBehaviour
{
    public float Damage = 5f;
}
