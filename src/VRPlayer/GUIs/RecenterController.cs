/*
 * Shows a translated recenter hint and runs a countdown each time this object is enabled. When the
 * countdown finishes, it rotates the video container back to 0, hides itself and logs an analytics
 * event. The finish handler is attached only between OnEnable and OnDisable, so turning the object
 * off mid-countdown resets the progress and drops the handler.
 */
using System;
using UnityEngine;
using VRPlayer.i18n;
using VRPlayer.MedaiPlayer;
using UnityEngine.UI;

namespace VRPlayer.GUIs
{
    public class RecenterController : MonoBehaviour
    {

        public Text hint;

        public CountDownCircularProgress progress;

        public VideoContainer videoContainer;
        // Use this for initialization
        void Awake()
        {
            // All three links are required. Awake throws so that a missing scene reference fails
            // at load rather than on first use.
            if (hint == null)
            {
                throw new MissingComponentException("Hint not attached!");
            }
            if (progress == null)
            {
                throw new MissingComponentException("CountDown Progress not attached!");
            }
            if (videoContainer == null) {
                throw new MissingComponentException("VideContainer not attached!");
            }
        }

        void Start() {
            hint.text = Translation.GetLanguage("RECENTER_HINT");
        }

        void OnEnable() {
            progress.OnProgressFinish += OnProgressFinish;
            progress.StartCountDown();
        }

        void OnDisable() {
            progress.Reset();
            progress.OnProgressFinish -= OnProgressFinish;
        }

        void OnProgressFinish() {
            videoContainer.ForceRotate(0);
            // Deactivating here runs OnDisable, which resets the progress and unsubscribes this
            // handler before the analytics call below.
            gameObject.SetActive(false);
            PluginUtils.Umeng.Event("unity_recenter");
        }

        public CountDownCircularProgress getProgress() {
            return progress;
        }
    }
}
