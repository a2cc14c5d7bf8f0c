/*
 * Pauses the SoundManager music in _start; _end resumes it and loads the "Titels" scene.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class AfterFightCut : MonoBehaviour
{
    public void _start()
    {
        SoundManager.Instance.PauseMusic();
    }

    public void _end()
    {
        SoundManager.Instance.PlayMusic();
        SceneManager.LoadScene("Titels");
    }
}
