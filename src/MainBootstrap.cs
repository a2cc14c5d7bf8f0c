/*
 * Startup runs in a fixed order: settings first, then sound, then the main menu loads.
 */
using UnityEngine;

public class MainBootstrap : MonoBehaviour
{
    public SoundManager soundManager;
    void Start()
    {
        SettingUtility.Initialize();
        soundManager.Initialize();
        SceneLoader.Instance.LoadScene(SceneKey.MainMenu);
    }
}
