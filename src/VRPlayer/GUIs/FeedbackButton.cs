/*
 * Swaps a button's look on hover: the selected image appears while the pointer is over it, and the
 * normal image returns when it leaves. The normal image is touched only when IsHaveNormal is set.
 * Awake checks only selected, and caches the sibling interactive item that OnEnable and OnDisable
 * subscribe to.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
/// <summary>
/// 意见反馈按钮
/// </summary>
public class FeedbackButton : MonoBehaviour {
    public bool IsHaveNormal = false;
    public RawImage normal;
    public RawImage selected;
    private VRVideoGUIInteractiveItem interactive;

    void Awake() {
        if (selected == null) {
            throw new MissingComponentException("Selected not attached");
        }
        interactive = GetComponent<VRVideoGUIInteractiveItem>();
    }

    void OnEnable() {
        interactive.OnOver += HandleOver;
        interactive.OnOut += HandleOut;
    }

    void OnDisable() {
        interactive.OnOver -= HandleOver;
        interactive.OnOut -= HandleOut;
        // Resetting to the unhovered look on disable means a button hidden mid-hover comes back
        // unselected.
        HandleOut();
    }

    void HandleOut() {
        if (IsHaveNormal) {
            normal.gameObject.SetActive(true);
        }
        selected.gameObject.SetActive(false);
    }

    void HandleOver() {
        if (IsHaveNormal) {
            normal.gameObject.SetActive(false);
        }
        selected.gameObject.SetActive(true);
    }
}
}
