/*
 * Base for gaze-clicked progress bars. A click is turned into a fill fraction from where the
 * raycaster hit the bar, the fill image is updated, and the subclass acts on the value through
 * ProcessClick. Start measures the world distance between the two end markers once and then calls
 * PostStart, so subclasses see PROGRESS_BAR_LENGTH already set. SetValue and ChangeValue let other
 * code drive the same path, and all three routes end in ProcessClick.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// RequireComponent lets OnEnable fetch the interactive item with GetComponent and subscribe
    /// without a null check.
    /// </summary>
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public abstract class BaseProgressBar : MonoBehaviour
    {
        public MedaiPlayer.VideoPlayController videoController;
        public VideoPlayScene videoPlayScene;
        public RawImage hint;
        public Image progressBarImage;
        public Image progressBarHint;
        public GameObject progressBarLeftPoint;
        public GameObject progressBarRightPoint;
        protected VRVideoGUIInteractiveItem vrInteractiveItem;
        /// <summary>
        /// World distance between the left and right markers. It is measured once in Start and not
        /// re-read on later clicks.
        /// </summary>
        protected float PROGRESS_BAR_LENGTH;
        protected abstract void PostStart();
        protected abstract void ProcessClick(float progress);

        protected virtual void Awake()
        {
            if (videoController == null)
            {
                throw new MissingComponentException("VideoPlayController not attached!");
            }
            if (videoPlayScene == null)
            {
                throw new MissingComponentException("VideoPlayScene not attached!");
            }
            if (progressBarImage == null)
            {
                throw new MissingComponentException("Progress Bar not attached!");
            }
            if (progressBarHint == null)
            {
                throw new MissingComponentException("Progress Bar Hint not attached!");
            }
            if (hint == null)
            {
                throw new MissingComponentException("Hint not attached!");
            }
            if (progressBarLeftPoint == null)
            {
                throw new MissingComponentException("Progress Bar Left Point not attached!");
            }
            if (progressBarRightPoint == null)
            {
                throw new MissingComponentException("Progress Bar Right Point not attached!");
            }
        }

        private void Start()
        {
            PROGRESS_BAR_LENGTH = Vector3.Distance(progressBarLeftPoint.transform.position, progressBarRightPoint.transform.position);
            PostStart();
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps at most one HandleClick handler
        /// attached across enable cycles.
        /// </summary>
        protected virtual void OnEnable()
        {
            vrInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
            vrInteractiveItem.OnClick += HandleClick;
        }

        protected virtual void OnDisable()
        {
            vrInteractiveItem.OnClick -= HandleClick;
        }

        /// <summary>
        /// Sets the fill directly, without clamping, and passes the same value to the subclass.
        /// </summary>
        public void SetValue(float value)
        {
            progressBarImage.fillAmount = value;
            ProcessClick(value);
        }

        /// <summary>
        /// Adds a delta to the current fill and clamps the result to 0..1. For example, 0.95 plus
        /// 0.1 gives 1.0, and 0.05 minus 0.1 gives 0.
        /// </summary>
        public void ChangeValue(float value)
        {
            var currentValue = progressBarImage.fillAmount;
            currentValue += value;
            currentValue = Mathf.Clamp01(currentValue);
            progressBarImage.fillAmount = currentValue;
            ProcessClick(currentValue);
        }

        /// <summary>
        /// Fraction is the distance from the left marker to the hit point, divided by the bar
        /// length. With a length of 2 and a hit 0.5 from the left marker, the fill is 0.25. The
        /// distance is unsigned, and ProcessClick receives the ratio unclamped.
        /// </summary>
        private void HandleClick()
        {
            var currentLength = Vector3.Distance(progressBarLeftPoint.transform.position, videoPlayScene.UsedVREyeRaycaster.CurrentInteractibleLocation);
            var fillTo = currentLength / PROGRESS_BAR_LENGTH;
            progressBarImage.fillAmount = fillTo;
            ProcessClick(fillTo);
        }
    }

}
