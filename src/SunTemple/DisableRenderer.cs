/*
 * Hides this object's mesh at start while leaving the object itself active.
 */
using UnityEngine;

namespace SunTemple
{
    public class DisableRenderer : MonoBehaviour
    {
        void Start()
        {
            GetComponent<MeshRenderer>().enabled = false;
        }
    }
}
