/*
 * Gaze progress ring: an Image whose fillAmount rises from 0 to 1 over m_Duration seconds while
 * the pointer rests on a target, then invokes OnProgressFinish. OnOver resets the ring, enters
 * PROGRESS and starts the UpdateProgressBar coroutine. OnOut resets it unless the state is
 * DISABLE, and Interrupt stops the fill and snaps the ring empty or full depending on the finish
 * state. When IsPageStatus is set, these calls also raise the paging events, choosing next or
 * previous by IsPreNextPage. SetPosition places the ring in front of the camera or at a raycast
 * hit and scales it with distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



namespace VRStandardAssets.Utils
{
    // This script drives the in-game reticle which appears as a circular
    // progress indicated.
    // It handles its position, scale and the circular progress bar itself.
    public class CircularProgress : MonoBehaviour
    {
        [SerializeField]
        public bool m_UseNormal;
        [SerializeField]
        public Image m_Image;                           // Reference to the Image component.
        [SerializeField]
        public Transform m_Transform;                   // The transform that this reticle sits within.
        [SerializeField]
        public Transform m_Camera;                              // This is used to make sure the reticle always faces the user.

        [SerializeField]
        public float m_DefaultDistance = 5f;                    // The distance from the camera used when nothing is hit.
        private Quaternion m_OriginalRotation;                  // The original rotation the transform was in.
        private bool m_CoroutineRunning;                        // Whether or not the coroutine to update the circle is running.
        /// <summary>
        /// Set by Interrupt and read each frame by the fill loop; Interrupt clears it again once
        /// the loop has exited.
        /// </summary>
        private bool m_Interrupted;                             // Whether to reset the circle and stop the filling
        public delegate void ProgressFinish();
        /// <summary>
        /// Every Reset sets this to null, so a callback must be assigned after OnOver to fire for
        /// that gaze.
        /// </summary>
        public ProgressFinish OnProgressFinish;
        private Vector3 m_OriginalScale;                        // The original scale of the reticle.
        //numerical value
        private const float SCALE_NORMAL_FACTOR = 1.0f;    // Visible scale factor of the circular progress as it gazes at a certain object
        private const float SCALE_MULTIPLY_FACTOR = 2.0f;                                 // Multiple factor of the circular progress while pointer is entering the object
        private Vector3 m_TargetScale;                    // The current target scale of the reticle, based on the user's gaze.

        //is it showing pages
        public bool IsPageStatus
        {
            get;
            set;
        }
        //if showing pages, is it the paging on the left or on the right-hand?
        public bool IsPreNextPage
        {
            get;
            set;
        }
        //use for filter pre_page_end execing, if begining, not exec.
        private bool IsExecEnd
        {
            // Set when Interrupt raises OnPrePageEnd and cleared by Reset. The end event therefore
            // fires at most once per gaze, and after it fires, OnOut no longer raises
            // OnPrePageOut.
            get;
            set;
        }
        [SerializeField]
        public float m_Duration = 3;                            // The duration that it takes for the circle to fill.

        /// <summary>
        /// State entered when the fill reaches 1. With FULL the loop stops and the ring stays full;
        /// with CLEAR the ring is emptied and the loop then stops on its state check.
        /// </summary>
        private ProgressState m_FinishState = ProgressState.FULL;
        #region Paging Event Setting
        public event Action OnPreNextPage;
        public event Action OnPrePrevPage;
        public event Action OnPrePageEnd;
        public event Action OnPrePageOut;
        #endregion
        /// <summary>
        /// CLEAR, FULL and DISABLE all end the fill loop. In addition, DISABLE makes OnOut keep the
        /// ring as it is instead of resetting it.
        /// </summary>
        public enum ProgressState
        {
            CLEAR, PROGRESS, FULL, DISABLE
        }
        public ProgressState CurrentProgressState { get; private set; }

        #region Private Methods
        // Make sure the reticle starts at the correct rotation.
        private void Start()
        {
            if (m_Image == null)
            {
                throw new MissingComponentException("Image not attached!");
            }

            // These values are the baselines that SetPosition multiplies by distance and restores.
            m_OriginalScale = m_Transform.localScale;
            m_OriginalRotation = m_Transform.localRotation;
            Reset();
        }
        /// <summary>
        /// want to update circlebar, means that the user is pointing some interactive UI.
        /// statis1: the img_circular is CLEAR  -----> PROGRESS state;
        /// statis2: if the PROGRESS ends and finishState is FULL
        ///                    CurrentState is set FULL during the OnOut();
        /// statis3: if the PROGRESS ends and FinishState is CLEAR
        ///                    the running of the procedure will be  status1---->3--------->1---->3--------->1				
        /// warning: when the PROGRESS finished, some action will be executed.
        /// </summary>
        /// <returns>The progress bar.</returns>
        private IEnumerator UpdateProgressBar()
        {
            // Waits for any earlier run to leave its loop, so that only one loop advances
            // fillAmount at a time.
            while (m_CoroutineRunning)
            {

                yield return null;
            }
            m_Image.fillAmount = 0;
            m_CoroutineRunning = true;

            while (true)
            {
                if (m_Interrupted)
                {
                    break;
                }

                // The loop ends as soon as the state is off PROGRESS, for example after a CLEAR
                // finish below.
                if (CurrentProgressState == ProgressState.CLEAR || CurrentProgressState == ProgressState.FULL || CurrentProgressState == ProgressState.DISABLE)
                {
                    break;
                }

                // Worked case: with FULL, the state becomes FULL, the callback runs and the loop
                // breaks with the ring full. With CLEAR, the fill drops to 0 and the continue
                // reaches the state check, which ends the loop with an empty ring.
                if (m_Image.fillAmount >= 1)
                {
                    CurrentProgressState = m_FinishState;

                    if (OnProgressFinish != null)
                    {
                        OnProgressFinish();
                    }

                    if (m_FinishState == ProgressState.CLEAR)
                    {
                        m_Image.fillAmount = 0;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                // Frame-rate independent: with m_Duration 3 at 60 fps, each frame adds about
                // 0.0056, so the ring is full after about 180 frames.
                m_Image.fillAmount += Time.deltaTime / m_Duration;

                yield return null;
            }

            // Cleared on every exit path, so that Interrupt and any waiting new run can proceed.
            m_CoroutineRunning = false;
        }

        /// <summary>
        /// Meant to run through StartCoroutine. It raises m_Interrupted, waits for the fill loop to
        /// exit (immediately if none is running), then leaves the ring empty for a CLEAR finish
        /// state, or full with the state set to the finish state otherwise. In page mode the full
        /// case raises OnPrePageEnd once until the next Reset.
        /// </summary>
        public IEnumerator Interrupt()
        {
            m_Interrupted = true;

            while (m_CoroutineRunning)
            {
                yield return null;
            }

            if (m_FinishState == ProgressState.CLEAR)
            {
                m_Image.fillAmount = 0;
            }
            else
            {
                m_Image.fillAmount = 1;
                CurrentProgressState = m_FinishState;
                if (IsPageStatus && OnPrePageEnd != null && !IsExecEnd)
                {
                    IsExecEnd = true;
                    OnPrePageEnd();
                }
            }
            // Cleared last, so a later run of the fill loop is not cut short by a stale interrupt.
            m_Interrupted = false;
        }

        /// <summary>
        /// Returns the ring to CLEAR and empty, stops a running fill loop, re-arms the page-end
        /// event and drops the OnProgressFinish callback.
        /// </summary>
        private void Reset()
        {
            IsExecEnd = false;
            CurrentProgressState = ProgressState.CLEAR;
            m_Image.fillAmount = 0;
            StopCoroutine("UpdateProgressBar");
            m_CoroutineRunning = false;
            OnProgressFinish = null;
        }

        /// <summary>
        /// Takes effect the next time the fill reaches 1 or Interrupt runs; a gaze already in
        /// progress picks it up.
        /// </summary>
        public void SetFinishState(ProgressState state)
        {
            m_FinishState = state;
        }

        /// <summary>
        /// Places the ring m_DefaultDistance units along the camera's forward axis and, outside
        /// page mode, scales it by that distance so its apparent size stays constant; for example,
        /// distance 5 and original scale 0.01 give 0.05. The rotation is restored each call.
        /// </summary>
        public void SetPosition()    //use for 3mq
        {
            m_Transform.position = m_Camera.position + m_Camera.forward * m_DefaultDistance;
            if (!IsPageStatus)
            {
                m_Transform.localScale = m_OriginalScale * m_DefaultDistance;
            }
            m_Transform.localRotation = m_OriginalRotation;
        }

        /// <summary>
        /// Moves the ring onto the hit point and, outside page mode, scales it by the hit distance,
        /// so a hit 2 units away doubles the original scale. Unlike the other overload, rotation is
        /// left as it is.
        /// </summary>
        public void SetPosition(RaycastHit hit)            //use for 6dof
        {
            m_Transform.position = hit.point;
            if (!IsPageStatus)
            {
                m_Transform.localScale = m_OriginalScale * hit.distance;
            }
        }

        /// <summary>
        /// want to update circlebar, means that the user is pointing some interactive UI.
        /// statis1: the img_circular is CLEAR  -----> PROGRESS state;
        /// statis2: if the PROGRESS ends and finishState is FULL
        ///                    CurrentState is set FULL during the OnOut();
        /// statis3: if the PROGRESS ends and FinishState is CLEAR
        ///                    the running of the procedure will be  status1---->3--------->1---->3--------->1				
        /// warning: when the PROGRESS finished, some action will be executed.
        /// </summary>
        public void OnOver()
        {
            // Resetting first makes re-entry restart from empty and discards the previous gaze's
            // callback.
            Reset();
            // The state must be PROGRESS before the coroutine starts, because StartCoroutine runs
            // its body up to the first yield at once, and the state check would otherwise end it
            // immediately.
            CurrentProgressState = ProgressState.PROGRESS;
            StartCoroutine("UpdateProgressBar");
            // In page mode, entering raises the next or previous event by IsPreNextPage; outside
            // page mode it raises OnPrePageOut.
            if (IsPageStatus)
            {
                if (IsPreNextPage && OnPreNextPage != null)
                {
                    OnPreNextPage();
                }
                if (!IsPreNextPage && OnPrePrevPage != null)
                {
                    OnPrePrevPage();
                }
            }
            else
            {
                if (OnPrePageOut != null)
                {
                    OnPrePageOut();
                }
            }
        }

        public void OnOut()
        {
            // Leaving a page target before the fill reached the finish state, and before the end
            // event fired, counts as backing out and raises OnPrePageOut.
            if (IsPageStatus 
                && CurrentProgressState != m_FinishState 
                && OnPrePageOut != null 
                && !IsExecEnd)
            {
                OnPrePageOut();
            }
            // A DISABLE state survives leaving the target; every other state is reset to CLEAR.
            if (CurrentProgressState == ProgressState.DISABLE)
            {
                return;
            }
            Reset();
        }

        /// <summary>
        /// Focus doubles the current scale, while unfocus multiplies it by 1 and so leaves it
        /// unchanged. Two focus calls without a SetPosition in between therefore compound to four
        /// times the size. Page mode ignores the call.
        /// </summary>
        public void SetFocusOn(bool focus)
        {
            if (IsPageStatus)
            {
                return;
            }
            if (focus)
            {
                m_TargetScale = new Vector3(m_Transform.localScale.x * SCALE_MULTIPLY_FACTOR, m_Transform.localScale.y * SCALE_MULTIPLY_FACTOR, m_Transform.localScale.z * SCALE_MULTIPLY_FACTOR);
            }
            else
            {
                m_TargetScale = new Vector3(m_Transform.localScale.x * SCALE_NORMAL_FACTOR, m_Transform.localScale.y * SCALE_NORMAL_FACTOR, m_Transform.localScale.z * SCALE_NORMAL_FACTOR);
            }
            m_Transform.localScale = m_TargetScale;
        }
        #endregion
    }
}
