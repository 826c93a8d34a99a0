/*
 * Handles a click on the home button. If the scene selection area is open, the click only closes
 * it; otherwise it calls the controller's back handling. Awake requires both references and caches
 * the interactive item whose click event OnEnable and OnDisable manage.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs {
/// <summary>
/// 回到主页按钮
/// </summary>
public class HomeButton : MonoBehaviour {
    public bool IsLocateTop;
    public SceneButton sceneButton;
    public VideoPlayController videoPlayController;
    private VRVideoGUIInteractiveItem interactive;

    void Awake() {
        if (videoPlayController == null) {
            throw new MissingComponentException("videoPlayController not attached");
        }
        if (sceneButton == null) {
            throw new MissingComponentException("sceneButton not attached");
        }
        interactive = GetComponent<VRVideoGUIInteractiveItem>();
    }

    void OnEnable() {
        interactive.OnClick += HandleClick;
    }

    void OnDisable() {
        interactive.OnClick -= HandleClick;
    }

    void HandleClick() {
        if (sceneButton.IsShowSceensController)
        {
            sceneButton.HideScenesArea();
        }
        else
        {
            videoPlayController.HandleBack();
        }
    }
}
}
