/*
 * Casts a ray from the camera each frame, tracks which VRInteractiveItem is under the gaze, and
 * routes gaze and controller input to it. Entering an item calls Over and, for clickable items,
 * starts the circular progress ring, whose completion reuses HandleClick. Leaving calls Out on the
 * previous item and returns reticle and ring to their default distance. VRInput events are
 * subscribed once per enable, and raycasting starts only after a short delay. A three-state switch
 * tells VrInteractionScene when the gaze moves onto a next-page button, a previous-page button or
 * neither, calling it only on changes.
 */
using System;
using System.Collections;
using VRPlayer.GUIs;
using VRPlayer.Scenes;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This class should be added to any gameobject in the scene
    // that should react to input based on the user's gaze.
    // It takes care of raycasting to determine which VRInteractiveItem we are looking at.
    public class VREyeRaycaster : MonoBehaviour
    {
        /// <summary>
        /// States of hitPointSwitch; it starts at HIT_POINT_NORMAL, the int default.
        /// </summary>
        private const int HIT_POINT_NORMAL = 0;
        private const int HIT_POINT_PREV_PAGE = 1;
        private const int HIT_POINT_NEXT_PAGE = 2;

        /// <summary>
        /// Seconds of frame time EnableDelay waits after subscribing before raycasting begins.
        /// </summary>
        public float m_DelaySeconds = 0.3f;
        public Transform m_Camera;                              // This transform is used to determine the position and orientation of the raycast.
        public LayerMask m_ExclusionLayers;                     // Layers to exclude from the raycast.
        public Reticle m_Reticle;                               // The reticle, if applicable.
        public CircularProgress m_CircularProgress;             // The circularProgress, if applicable
        public VRInput m_VrInput;                               // Reference to the VRInput.
        public float m_DebugRayLength = 5f;                     // Debug ray length
        public float m_DebugRayDuration = 1f;                   // How long the Debug ray will remain visible
        public float m_RayLength = 500f;                        // How far into the scene the ray is cast

        private VRInteractiveItem m_CurrentInteractible;                //The current interactive item
        private VRInteractiveItem m_LastInteractible;                   //The last interactive item
        /// <summary>
        /// Starts true so no raycast runs before EnableDelay ends; HandleClick sets it true again
        /// for items flagged DisableRayCasterAfterTrigger.
        /// </summary>
        private bool m_RaycasterDisabled = true;                        //Whether the raycaster will work.
        /// <summary>
        /// Guards against subscribing twice, since both OnEnable and Start reach the subscription
        /// code.
        /// </summary>
        private bool isInitializedEvent;
        /// <summary>
        /// Last hit point on an interactive item; it is not cleared when the gaze leaves, so it
        /// keeps the previous value.
        /// </summary>
        private Vector3 m_CurrentInteractibleLocation;

        private int hitPointSwitch;

        // This event is called every frame that the user's gaze is over a collider.
        public event Action<RaycastHit> OnRaycasthit;

        /// <summary>
        /// When null, page hint switching is skipped entirely and hitPointSwitch stays unchanged.
        /// </summary>
        public VRInteractionScene VrInteractionScene { set; get; }

        public bool IsInteractive
        {
            get { return m_CurrentInteractible != null; }
        }

        public VRInteractiveItem CurrentInteractible
        {
            get { return m_CurrentInteractible; }
        }

        public Vector3 CurrentInteractibleLocation
        {
            get { return m_CurrentInteractibleLocation; }
        }

        public float DelaySeconds
        {
            get { return m_DelaySeconds; }
            set { m_DelaySeconds = value; }
        }

        private void Start()
        {
            // Unity calls OnEnable before Start, so this call normally does nothing because
            // isInitializedEvent is already set. It subscribes here only if m_VrInput was assigned
            // between the two calls.
            OnEnable();
        }

        private void OnEnable()
        {
            if (m_VrInput != null)
            {
                if (!isInitializedEvent)
                {
                    isInitializedEvent = true;
                    m_VrInput.OnClick += HandleClick;
                    m_VrInput.OnDoubleClick += HandleDoubleClick;
                    m_VrInput.OnTouchUp += HandleTouchUp;
                    m_VrInput.OnTouchDown += HandleTouchDown;
                    m_VrInput.OnPressUp += HandlePressUp;
                    m_VrInput.OnPressDown += HandlePressDown;
                    // Each enable starts the delay once. OnDisable does not set
                    // m_RaycasterDisabled back to true, so after a re-enable raycasting may
                    // already be running while the delay counts.
                    StartCoroutine(EnableDelay());
                }
            }
        }

        private void OnDisable()
        {
            if (m_VrInput != null)
            {
                m_VrInput.OnClick -= HandleClick;
                m_VrInput.OnDoubleClick -= HandleDoubleClick;
                m_VrInput.OnTouchUp -= HandleTouchUp;
                m_VrInput.OnTouchDown -= HandleTouchDown;
                m_VrInput.OnPressUp -= HandlePressUp;
                m_VrInput.OnPressDown -= HandlePressDown;
            }

            // Clearing the flag lets the next OnEnable subscribe again; it is cleared even when
            // m_VrInput is null.
            isInitializedEvent = false;
        }

        private IEnumerator EnableDelay()
        {
            float delayTime = 0f;
            // Counts real frame time, so 0.3 s takes about 18 frames at 60 fps. A delay of zero or
            // less skips the loop and enables raycasting at once, inside StartCoroutine.
            while (delayTime < m_DelaySeconds)
            {
                delayTime += Time.deltaTime;
                yield return null;
            }

            m_RaycasterDisabled = false;
        }

        private void Update()
        {
            // Call the eye raycast function.
            EyeRaycast();
        }

        /// <summary>
        /// Requires a current interactible whenever m_CircularProgress is set, because
        /// TriggerCircularProgressBar reads its IsClickable.
        /// </summary>
        public void StartCircleProgress()
        {
            TriggerCircularProgressBar();
        }

        private void TriggerCircularProgress()
        {
            m_CircularProgress.OnOver();
            // Finishing the ring counts as a click on whatever item is current at that moment,
            // through the same HandleClick used for VRInput clicks.
            m_CircularProgress.OnProgressFinish = HandleClick;
        }

        private void UnTriggerCircularProgress()
        {
            m_CircularProgress.OnOut();
        }

        private void EyeRaycast()
        {

            // While disabled, the current item is left as it was, so input events keep reaching
            // it.
            if (m_RaycasterDisabled)
                return;

            // Create the ray.
            Ray ray = new Ray(m_Camera.position, m_Camera.forward);
            // The cast below uses ~m_ExclusionLayers, the inverted mask, so every layer except the
            // excluded ones can be hit within m_RayLength.
            RaycastHit hit;

            // Do the raycast forweards to see if we hit an interactive item
            if (Physics.Raycast(ray, out hit, m_RayLength, ~m_ExclusionLayers))
            {
                var nextPageButton = hit.collider.gameObject.GetComponent<NextPageButton>();
                var prevPageButton = hit.collider.gameObject.GetComponent<PrePageButton>();
                // If a collider carries both page button components, this keeps it in the
                // next-page state instead of flipping to previous-page in the same frame.
                bool switchedToNextPage = false;

                // Each Switch*HintPoint call happens only on a change of state, not on every frame
                // the button stays under the gaze. For example, normal to next page calls
                // SwitchNextPageHintPoint once, and later frames on the same button do nothing.
                if( nextPageButton != null && VrInteractionScene != null)
                {
                    if(hitPointSwitch == HIT_POINT_PREV_PAGE || hitPointSwitch == HIT_POINT_NORMAL)
                    {
                        if(hitPointSwitch != HIT_POINT_NEXT_PAGE)
                        {
                            hitPointSwitch = HIT_POINT_NEXT_PAGE;
                            VrInteractionScene.SwitchNextPageHintPoint();
                            switchedToNextPage = true;
                        }
                    }
                }

                if( !switchedToNextPage && prevPageButton != null && VrInteractionScene != null)
                {
                    if(hitPointSwitch == HIT_POINT_NORMAL || hitPointSwitch == HIT_POINT_NEXT_PAGE)
                    {
                        if(hitPointSwitch != HIT_POINT_PREV_PAGE)
                        {
                            hitPointSwitch = HIT_POINT_PREV_PAGE;
                            VrInteractionScene.SwitchPrevPageHintPoint();
                        }
                    }
                }

                // A hit on anything that is not a page button returns the hint to normal; a
                // complete miss does the same in NothingHit.
                if(prevPageButton == null && nextPageButton == null && VrInteractionScene != null)
                {
                    if(hitPointSwitch == HIT_POINT_PREV_PAGE || hitPointSwitch == HIT_POINT_NEXT_PAGE)
                    {
                        if(hitPointSwitch != HIT_POINT_NORMAL)
                        {
                            hitPointSwitch = HIT_POINT_NORMAL;
                            VrInteractionScene.SwitchNormalHintPoint();
                        }
                    }
                }

                // Try to get the VRInteractiveItem on the hit object.
                VRInteractiveItem interactible = hit.collider.GetComponent<VRInteractiveItem>();
                // Assigned before the null check so TriggerCircularProgressBar below reads the new
                // item; NothingHit resets it when there is none.
                m_CurrentInteractible = interactible;

                // If we hit no interactive item, treat it as hitting nothing
                if (interactible == null)
                {
                    NothingHit();
                    return;
                }

                // A new item gets Over and its ring before the previous item gets Out in
                // DeactiveLastInteractible below.
                if (interactible && interactible != m_LastInteractible)
                {
                    // Handle the Over on this with the circularProgress
                    interactible.Over();
                    TriggerCircularProgressBar();
                }

                // If the user is looking at an interactive item and the new interactive item is different from the one they're looking at now,
                if (interactible != m_LastInteractible)
                {
                    // ... the old one should no longer react.
                    DeactiveLastInteractible();
                }

                // The new interactive item is now the one the user is looking at.
                m_LastInteractible = interactible;

                // If the reticule exists
                if (m_Reticle)
                {
                    // ... set it's position to the distance where the raycast hit and should it use the custom reticle mesh...
                    m_Reticle.SetPosition(hit);

                    // The reticle loses focus for items tagged IgnoreGazeFocus or reporting
                    // DisableShowReticle, while still being placed at the hit.
                    if (interactible.CompareTag("IgnoreGazeFocus") || interactible.DisableShowReticle())
                    {
                        m_Reticle.SetFocusOn(false);
                    }
                    else
                    {
                        m_Reticle.SetFocusOn(true);
                    }
                }

                // If the CircularProgress exists
                if (m_CircularProgress)
                {
                    // ... set it's position to the distance where the raycast hit and should it use the custom reticle mesh...
                    m_CircularProgress.SetPosition(hit);

                    if (interactible.CompareTag("IgnoreGazeFocus") || interactible.DisableShowReticle())
                    {
                        m_CircularProgress.SetFocusOn(false);
                    }
                    else
                    {
                        m_CircularProgress.SetFocusOn(true);
                    }
                }

                // ... and call a function on the gaze camera
                if (OnRaycasthit != null)
                    OnRaycasthit(hit);

                // Only hits on colliders with a VRInteractiveItem get this far, so both
                // OnRaycasthit and this location ignore other colliders.
                m_CurrentInteractibleLocation = hit.point;
            }

            // If the ray didn't hit anything or an interactive item
            else
            {
                NothingHit();
            }
        }

        /// <summary>
        /// Shared by misses and by hits without a VRInteractiveItem. The previous item gets Out
        /// once, the ring is reset, and a page hint reverts to normal.
        /// </summary>
        private void NothingHit()
        {
            // ... the last interactive item is no longer the one being looked at.
            DeactiveLastInteractible();

            m_CurrentInteractible = null;

            // The reticle and CircularProgess should default to appearing at the normal distance.
            if (m_Reticle)
            {
                m_Reticle.SetPosition();
                m_Reticle.SetFocusOn(false);
            }

            // The reticle and CircularProgess should default to appearing at the normal distance.
            if (m_CircularProgress)
            {
                m_CircularProgress.SetPosition();
                m_CircularProgress.SetFocusOn(false);
                UnTriggerCircularProgress();
            }


            if (VrInteractionScene != null)
            {
                if(hitPointSwitch == HIT_POINT_PREV_PAGE || hitPointSwitch == HIT_POINT_NEXT_PAGE)
                {
                    if(hitPointSwitch != HIT_POINT_NORMAL)
                    {
                        hitPointSwitch = HIT_POINT_NORMAL;
                        VrInteractionScene.SwitchNormalHintPoint();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the current item's flag to choose whether the ring clears or stays full when it
        /// completes. For items that are not clickable it stops any ring in progress instead.
        /// </summary>
        private void TriggerCircularProgressBar()
        {
            if (m_CircularProgress)
            {
                // Should the Item be Clickable
                if (m_CurrentInteractible.IsClickable)
                {
                    //Should the Circule Progess be cleared after animation finishes
                    if (m_CurrentInteractible.ClearCirculeProgressAfterFinish)
                    {
                        m_CircularProgress.SetFinishState(CircularProgress.ProgressState.CLEAR);
                    }
                    else
                    {
                        m_CircularProgress.SetFinishState(CircularProgress.ProgressState.FULL);
                    }

                    //Trigger Circular Progress Bar
                    TriggerCircularProgress();
                }
                else
                {
                    UnTriggerCircularProgress();
                }

            }
        }

        private void DeactiveLastInteractible()
        {
            if (m_LastInteractible == null)
                return;

            m_LastInteractible.Out();
            // Clearing the field makes Out fire once per gaze exit, even though NothingHit runs on
            // every frame that nothing is hit.
            m_LastInteractible = null;
        }

        /// <summary>
        /// Input handlers forward to the item under the gaze and ignore events when there is none.
        /// </summary>
        private void HandleTouchUp()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.TouchUp();
        }

        private void HandleTouchDown()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.TouchDown();
        }

        private void HandlePressUp()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.PressUp();
        }

        private void HandlePressDown()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.PressDown();
        }

        private void HandleClick()
        {
            if (m_CurrentInteractible != null)
            {
                //If we have Circular progress activated and use click with circular progress
                if (m_CircularProgress && m_CurrentInteractible.IsClickable)
                {
                    // The ring is interrupted only for clickable items, the same items for which
                    // TriggerCircularProgressBar started it.
                    StartCoroutine(m_CircularProgress.Interrupt());
                }

                //Should the Raycaster be disabled afterwards
                if (m_CurrentInteractible.DisableRayCasterAfterTrigger)
                {
                    // The flag is set before Click, so the item still receives this click.
                    // Raycasting then stays off until EnableDelay runs again on a later enable.
                    m_RaycasterDisabled = true;
                }

                m_CurrentInteractible.Click();
            }
        }

        private void HandleDoubleClick()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.DoubleClick();
        }
    }
}
