/*
 * Moves the player to the spawn point of the saved level. Level 1, also the default, uses
 * points[0], and level 2 uses points[1].
 */
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public class PlayerPositionSetter : MonoBehaviour
{
    public List<Transform> points;
    int offset = -1;

    void Start()
    {
        int level = PlayerPrefs.GetInt("Level", 1);
        Player.Instance.transform.position = points[level-1].position;
    }
}
