/*
 * Shows a localized help panel for the Vive controller and hides it on the first click or
 * application-menu press from the scene's VR input. Both inspector references must be set, or
 * Awake throws.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;
using VRPlayer.Scenes;

public class ViveHelpController : MonoBehaviour
{
    public Text viveHelpText;
    public VideoPlayScene videoPlayScene;
    
    private void Awake()
    {
        if (this.viveHelpText == null)
        {
            throw new MissingComponentException("Vive Help Text not attached!");
        }

        if (this.videoPlayScene == null)
        {
            throw new MissingComponentException("Video Play Sence not attached!");
        }

        // The text is filled once in Awake, so a later language change does not reach a panel that
        // is already loaded.
        this.viveHelpText.text = Translation.GetLanguage(Languages.VIVE_CONTROLLER_HELP);
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable. Once HandleClick deactivates the object, it stops
    /// listening until it is enabled again.
    /// </summary>
    private void OnEnable()
    {this.videoPlayScene.UsedVRInput.OnClick += this.HandleClick;
        this.videoPlayScene.UsedVRInput.OnApplicationMenuDown += this.HandleClick;
    }

    private void OnDisable()
    {this.videoPlayScene.UsedVRInput.OnClick -= this.HandleClick;
        this.videoPlayScene.UsedVRInput.OnApplicationMenuDown -= this.HandleClick;
    }

    private void HandleClick()
    {
        this.gameObject.SetActive(false);
    }
}
