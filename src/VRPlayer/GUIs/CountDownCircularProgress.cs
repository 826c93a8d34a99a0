/*
 * Drives a circular fill and a numeric countdown together. StartCountDown runs one coroutine that
 * grows the image fill by deltaTime/duration each frame, from 0 to 1 over about 4 seconds. A
 * second coroutine decrements the displayed number once per second from 4. When the fill reaches
 * 1, the state becomes finishState and OnProgressFinish is raised. Reset clears the fill, stops
 * the countdown coroutine and restores the text to 4.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    public class CountDownCircularProgress : MonoBehaviour
    {
        public delegate void ProgressFinish();
        public ProgressFinish OnProgressFinish;

        public enum ProgressState
        {
            CLEAR,
            PROGRESS,
            FULL
        }

        /// <summary>
        /// The fill loop runs only while this is PROGRESS. Setting it to CLEAR or FULL from outside
        /// ends the loop at its next check.
        /// </summary>
        public ProgressState CurrentProgressState { get; set; }
        public Image image;
        public Text text;

        /// <summary>
        /// A newly started fill loop waits until the previous one has exited, so two loops never
        /// add to the fill at once.
        /// </summary>
        private bool coroutineRunning = false;
        private float duration = 4f;
        private int countDown = 4;
        /// <summary>
        /// With FULL the loop stops once filled; with CLEAR it restarts from zero and keeps
        /// cycling.
        /// </summary>
        private ProgressState finishState = ProgressState.FULL;
        private Coroutine countDownCoroutine;

        private void Awake()
        {
            if (image == null)
            {
                throw new MissingComponentException("Image not attached!");
            }
            if (text == null)
            {
                throw new MissingComponentException("Text not attached!");
            }
        }
		
		private void Start()
        {
        }

        public void StartCountDown()
        {
            CurrentProgressState = ProgressState.PROGRESS;
            StartCoroutine(UpdateProgressBar());
            countDownCoroutine = StartCoroutine(StartCountDownAndUpdateText());
        }

        /// <summary>
        /// Setting CLEAR makes a running fill loop exit at its next check.
        /// </summary>
        public void Reset()
        {
            CurrentProgressState = ProgressState.CLEAR;
            image.fillAmount = 0f;
            StopCoroutine(UpdateProgressBar());
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }
            countDown = 4;
            text.text = countDown + string.Empty;
        }

        private IEnumerator UpdateProgressBar()
        {
            while (coroutineRunning)
            {
                yield return null;
            }
            image.fillAmount = 0f;
            coroutineRunning = true;
            while (CurrentProgressState != ProgressState.CLEAR && CurrentProgressState != ProgressState.FULL)
            {
                if (image.fillAmount >= 1f)
                {
                    CurrentProgressState = finishState;
                    if (OnProgressFinish != null)
                    {
                        OnProgressFinish ();
                    }
                    if (finishState == ProgressState.CLEAR)
                    {
                        image.fillAmount = 0f;
                        CurrentProgressState = ProgressState.PROGRESS;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // At 60 fps, deltaTime is about 0.0167, so each frame adds about 0.0042. The fill
                // reaches 1 after roughly 240 frames, which is 4 seconds.
                image.fillAmount += Time.deltaTime / duration;
                yield return null;
            }
            coroutineRunning = false;
        }

        /// <summary>
        /// Waits one second, then shows the decremented value: 4 becomes 3, 2, 1, 0, and the loop
        /// ends at 0.
        /// </summary>
        private IEnumerator StartCountDownAndUpdateText()
        {
            while (countDown >= 1)
            {
                yield return new WaitForSeconds(1f);
				text.text = (countDown -= 1) + string.Empty;
            }
        }
    }
}
