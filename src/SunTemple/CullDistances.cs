/*
 * Makes the camera on this object skip drawing anything farther than maxDistance, measured
 * spherically. Layers listed as always visible are exempt.
 */
using UnityEngine;

namespace SunTemple
{
    public class CullDistances : MonoBehaviour
    {
        public float maxDistance = 200f;
        public int[] alwaysVisibleLayers = new int[] { 31 };

        void Start()
        {
            Camera cam = GetComponent<Camera>();

            // A zero entry makes that layer use the camera's far plane, so with the defaults
            // layers 0 to 30 stop at 200 units and layer 31 does not.
            float[] distances = new float[32];
            for(int i = 0; i < distances.Length; i++){
                if(!Contains(i,alwaysVisibleLayers)){
                    distances[i] = maxDistance;
                }
            }

            cam.layerCullDistances = distances;
            cam.layerCullSpherical = true;
        }

        bool Contains(int x, int[] y){
            if(y.Length == 0){
                return false;
            }
            for(int i = 0; i < y.Length; i++){
                if(y[i] == x){
                    return true;
                }
            }
            return false;
        }
    }
}
