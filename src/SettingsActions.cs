/*
 * Button handlers that load the main menu, restore the default volumes, or set the saved Level
 * back to zero.
 */
using UnityEngine;

public class SettingsActions : MonoBehaviour
{
    public void _gotoMenu()
    {
        SceneLoader.Instance.LoadScene(SceneKey.MainMenu);
    }

    public void _resetSettings()
    {
        SettingUtility.ResetSettings();
    }

    public void _resetSaves()
    {
        PlayerPrefs.SetInt("Level", 0);
    }
}
