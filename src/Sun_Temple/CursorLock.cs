/*
 * Toggles between a locked, hidden cursor and a free, visible one each time Escape is pressed,
 * starting locked.
 */
using UnityEngine;

namespace Sun_Temple {
    public class CursorLock : MonoBehaviour
    {
        bool isLocked;
        // Start is called before the first frame update
        void Start()
        {
            isLocked = true;
        }

        // Update is called once per frame
        void Update()
        {
            //switch lock state when esc is pressed
            if(Input.GetKeyDown(KeyCode.Escape)){
                if(isLocked){
                    isLocked = false;
                }else if(!isLocked){
                    isLocked = true;
                }
            }

            // The state is reapplied every frame, so cursor changes made elsewhere are overwritten
            // while this component runs.
            if(isLocked){
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }

            if(!isLocked){
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }
}
