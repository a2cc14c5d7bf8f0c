/*
 * On Awake, puts this object on one layer, 31 unless set otherwise. By default its whole hierarchy
 * is moved as well.
 */
using UnityEngine;

namespace Sun_Temple {
    public class MoveToLayer : MonoBehaviour
    {
        public int layer = 31; // Layer number you want to set.
        public bool alsoMoveChildren = true;

        void Awake()
        {
            gameObject.layer = layer;
            if(alsoMoveChildren){
                SetChildLayerRecursive(gameObject.transform, layer);
            }
        }

        /// <summary>
        /// Visits every descendant depth-first. It also sets the root again, which Awake has
        /// already done.
        /// </summary>
        void SetChildLayerRecursive(Transform t, int layer)
        {
            t.gameObject.layer = layer;
            if(t.childCount > 0){
                foreach(Transform child in t){
                    SetChildLayerRecursive(child, layer);
                }
            }
        }
    }
}
