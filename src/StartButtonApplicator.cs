/*
 * Labels the start button with the textByAct entry indexed by the saved Level, so every stored
 * level needs an entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class StartButtonApplicator : MonoBehaviour
{
    public TextMeshProUGUI label;

    public List<string> textByAct;

    void OnEnable()
    {
        label.text = getTextByAct();
    }

    string getTextByAct()
    {
        int level = PlayerPrefs.GetInt("Level", 0);
        return textByAct[level];
    }
}
