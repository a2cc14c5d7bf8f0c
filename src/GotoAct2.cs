/*
 * When a Player-tagged collider enters this trigger, level 2 is stored and gameplay reloads.
 */
using UnityEngine;

public class GotoAct2 : MonoBehaviour
{
    void OnTriggerEnter(Collider other){
        if(other.tag=="Player"){
            PlayerPrefs.SetInt("Level",2);
            SceneLoader.Instance.LoadScene(SceneKey.Gameplay);
        }
    }
}
