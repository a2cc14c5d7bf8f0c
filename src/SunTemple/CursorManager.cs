/*
 * Swaps the sprite of an Image used as an on-screen cursor between default, locked and door icons.
 * Callers reach it through a static instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SunTemple
{
    public class CursorManager : MonoBehaviour
    {
        public static CursorManager instance;
        public Sprite defaultCursor;
        public Sprite lockedCursor;
        public Sprite doorCursor;
        Image img;
        private void Awake()
        {
            // Each Awake overwrites instance, so callers reach whichever one woke last.
            instance = this;
            img = GetComponent<Image>();
        }
        public void SetCursorToLocked()
        {
            img.sprite = lockedCursor;
        }

        public void SetCursorToDoor()
        {
            img.sprite = doorCursor;
        }

        public void SetCursorToDefault()
        {
            img.sprite = defaultCursor;
        }
    }
}
