/*
 * When a collider tagged "Player" enters this trigger, asks SceneLoader to load SceneKey.BossCut1.
 */
using UnityEngine;
using UnityEngine.Video;

public class DoorToBoss : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            SceneLoader.Instance.LoadScene(SceneKey.BossCut1);
        }
    }
}
