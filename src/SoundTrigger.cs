/*
 * Plays clip through SoundManager the first time a collider tagged "Player" enters the trigger;
 * later entries are ignored.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour
{
    public AudioClip clip;
    private bool activated;

    private void OnTriggerEnter(Collider other)
    {
        if (activated)
            return;

        if (other.tag == "Player")
        {
            SoundManager.Instance.PlaySfx(clip);
            activated = true;
        }
    }
}
