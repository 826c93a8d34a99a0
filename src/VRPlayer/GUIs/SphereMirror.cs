/*
 * Flips an object horizontally by negating its local X scale, and remembers the state so that a
 * repeated request changes nothing.
 */
using UnityEngine;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// 镜像：把所在的球面（或画面）左右翻转
    /// </summary>
    public class SphereMirror : MonoBehaviour
    {
        public bool IsMirror { get; private set; }

        public void Mirror(bool isMirror)
        {
            // Without this guard, calling Mirror(true) twice would flip the object back to normal.
            if (IsMirror == isMirror)
            {
                return;
            }
            IsMirror = isMirror;
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        }
    }
}
