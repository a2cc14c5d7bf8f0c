/*
 * Starts act one: it resumes the music, stores 1 under the "Level" preference, then loads the
 * gameplay scene through the scene loader.
 */
using UnityEngine;

public class GotoAct1 : MonoBehaviour
{
    public void _gotoAct1(){
        playMusic();
        PlayerPrefs.SetInt("Level",1);
        SceneLoader.Instance.LoadScene(SceneKey.Gameplay);
    }

    public void stopMusic(){
        SoundManager.Instance.PauseMusic();
    }

    public void playMusic(){
        SoundManager.Instance.PlayMusic();
    }
}
