/*
 * Main menu actions: each navigation button plays buttonClip and asks the scene loader for
 * settings or gameplay, and exit quits. Start shows and frees the cursor, undoing the hidden,
 * locked state that Pause sets on resume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuUI : MonoBehaviour
{
    public AudioClip buttonClip;

    public void Start(){
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void _gotoSettings(){
        SoundManager.Instance.PlaySfx(buttonClip);
        SceneLoader.Instance.LoadScene(SceneKey.Settings);
    }

    public void _gotoGameplay(){
        SoundManager.Instance.PlaySfx(buttonClip);
        SceneLoader.Instance.LoadScene(SceneKey.Gameplay);
    }

    public void _exit(){
        Application.Quit();
    }
}
