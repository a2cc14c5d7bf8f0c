/*
 * Each enable shows one randomly chosen entry of texts on label.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextApplicator : MonoBehaviour
{
    public TextMeshProUGUI label;
    public List<string> texts;
    void OnEnable()
    {
        label.text = texts[Random.Range(0,texts.Count)];
    }
}
