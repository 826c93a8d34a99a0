/*
 * Shows a loading percentage and animation while the video prepares or buffers. Update polls the
 * play controller each frame: the first READY state, or a buffering end after a start, finishes
 * the display, while a buffering start restarts it. The percentage is simulated by a coroutine
 * counting up to 99 with random pauses. Reaching 99 without finishing schedules a failure toast
 * 3.5 seconds later. Coroutines are started and stopped by name, so CompletedLoaded can cancel
 * them.
 */
using VRPlayer.i18n;
using System.Collections;
using UnityEngine;
using VRPlayer.MedaiPlayer;
using static VRPlayer.MedaiPlayer.PlayCtrl;
using UM = PluginUtils.Umeng;

namespace VRPlayer.GUIs
{
    public class CacheProgressController : MonoBehaviour
    {
        public UnityEngine.UI.Text progressHint;
        public MedaiPlayer.VideoPlayController videoPlayController;
        public GameObject loadingAnim;
        private int loadingPercent;
        private bool isReady;
        private bool isBuffering;
        private bool isLoadFailed;

        private void Awake()
        {
            if (progressHint == null)
            {
                throw new MissingComponentException("Progress Hint not attached!");
            }
            if (videoPlayController == null)
            {
                throw new MissingComponentException("Video Play Controller not attached!");
            }
            if (loadingAnim == null)
            {
                throw new MissingComponentException("Loading Anim not attached!");
            }
        }

        private void Start()
        {
            StartLoading();
        }

        /// <summary>
        /// Clears the ready latch so the next READY state hides the hint again.
        /// </summary>
        public void ResetReady()
        {
            isReady = false;
        }

        void Update()
        {
            // isReady latches, so CompletedLoaded runs once per READY state until ResetReady is
            // called.
            if (videoPlayController.VideoCurrentState == PLAYER_STATE.READY && !isReady)
            {
                CompletedLoaded();
                isReady = true;
            }

            // The isBuffering flag pairs each start with one end, so repeated frames reporting the
            // same code do not retrigger.
            if (videoPlayController.VideoInfo == 701 && !isBuffering)//BUFFER_START
            {
                StartLoading();
                isBuffering = true;
            }

            if (videoPlayController.VideoInfo == 702 && isBuffering)//BUFFER_END
            {
                CompletedLoaded();
                UM.Event("unity_caching_count");
                isBuffering = false;
            }

            // 99 is where UpdatePercent stops counting. isLoadFailed stops a new ShowToast from
            // starting every frame while the value stays at 99.
            if (loadingPercent == 99 && !isLoadFailed)
            {
                isLoadFailed = true;
                StartCoroutine("ShowToast");
            }
        }

        /// <summary>
        /// UpdateHint(0) shows 0% immediately. loadingPercent is not reset here; counting resumes
        /// from its current value, which CompletedLoaded leaves at 0.
        /// </summary>
        private void StartLoading()
        {
            progressHint.gameObject.SetActive(true);
            loadingAnim.SetActive(true);
            UpdateHint(0);
            StartCoroutine("UpdatePercent");
        }

        /// <summary>
        /// If CompletedLoaded runs first, it stops this coroutine by name. The toast therefore
        /// appears only when loading has stalled for the full 3.5 seconds.
        /// </summary>
        private IEnumerator ShowToast()
        {
            yield return new WaitForSeconds(3.5f);
            isLoadFailed = false;
            PluginUtils.ToastUtils.Instance.ShowToast(Translation.GetLanguage("LOAD_FAILED"));
            CompletedLoaded();
        }

        /// <summary>
        /// Shows 100% briefly, then resets the counter to 0 for the next cycle. HideHint hides the
        /// text 0.3 seconds later.
        /// </summary>
        private void CompletedLoaded()
        {
            StopCoroutine("UpdatePercent");
            StopCoroutine("ShowToast");
            isLoadFailed = false;
            loadingPercent = 100;
            UpdateHint(loadingPercent);
            loadingPercent = 0;
            StartCoroutine("HideHint");
        }

        private IEnumerator HideHint()
        {
            yield return new WaitForSeconds(0.3f);
            progressHint.gameObject.SetActive(false);
            loadingAnim.SetActive(false);
        }

        private void UpdateHint(int percent)
        {
            progressHint.text = Translation.GetLanguage("LOADING") + " " + percent + "%";
        }

        /// <summary>
        /// Each step adds one percent and waits a random time between 0 and the maximum. The
        /// maximum is 0.25 seconds for 51–75 percent and 0.4 otherwise, so the initial 0.1 is
        /// always replaced. From 0, reaching 99 takes 99 steps.
        /// </summary>
        private IEnumerator UpdatePercent()
        {
            while (loadingPercent < 99)
            {
                UpdateHint(++loadingPercent);
                var randomMaxValue = 0.1f;
                if (loadingPercent > 50 && loadingPercent <= 75)
                {
                    randomMaxValue = 0.25f;
                }
                else
                {
                    randomMaxValue = 0.4f;
                }
                yield return new WaitForSeconds(Random.Range(0f, randomMaxValue));
            }
        }
    }
}
