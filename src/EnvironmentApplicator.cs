/*
 * On Awake, instantiates the Environments entry chosen by the saved "Level" preference and moves
 * the main camera to that instance's position and rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentApplicator : MonoBehaviour
{
    public List<GameObject> Environments;

    private void Awake()
    {
        // Level defaults to 0; an index outside the list throws.
        int currentLevel = PlayerPrefs.GetInt("Level", 0);

        GameObject newEnvironment = Environments[currentLevel];

        newEnvironment = Instantiate(newEnvironment);

        Camera.main.transform.position = newEnvironment.transform.position;
        Camera.main.transform.rotation = newEnvironment.transform.rotation;
    }
}
