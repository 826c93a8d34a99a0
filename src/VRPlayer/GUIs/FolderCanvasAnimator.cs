/*
 * Moves this object along its local Z axis with iTween. ValueTo tweens a float from source to
 * target over 0.8 s with ease-out-expo and calls OnUpdateZ by name with each value. Pop up and pop
 * back run the same tween and differ only in the values the caller passes.
 */
using UnityEngine;

namespace VRPlayer.GUIs
{
  public class FolderCanvasAnimator : MonoBehaviour
  {
    protected const float POP_ANIMATION_TIME = 0.8f;

    /// <summary>
    /// iTween calls this by the name "OnUpdateZ"; x and y keep their values.
    /// </summary>
    public void OnUpdateZ(float z)
    {
      Vector3 pos = transform.localPosition;
      pos.z = z;
      transform.localPosition = pos;
    }

    public void OnPopUp(float sourceZ, float targetZ)
    {
      iTween.ValueTo(this.gameObject, iTween.Hash(
        "from", sourceZ, "to", targetZ, "easetype", iTween.EaseType.easeOutExpo,
        "time", POP_ANIMATION_TIME, "onupdate", "OnUpdateZ"));
    }

    public void OnPopBack(float sourceZ, float targetZ)
    {
      iTween.ValueTo(this.gameObject, iTween.Hash(
        "from", sourceZ, "to", targetZ, "easetype", iTween.EaseType.easeOutExpo,
        "time", POP_ANIMATION_TIME, "onupdate", "OnUpdateZ"));
    }
  }

}
