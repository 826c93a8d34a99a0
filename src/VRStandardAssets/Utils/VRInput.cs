/*
 * Polls the headset controller every frame and turns raw touchpad, trigger and back-button state
 * into events that other components subscribe to. Update calls CheckInput, which reads the
 * per-frame OVRInput and Unity key properties. While isFingerOn is set it keeps the touch start
 * point in touchDownPosition and classifies the finger's offset from it with Direction against
 * SwipeWidth. The continuous swipe callbacks report that offset each frame, while OnSwipe fires at
 * touch release and uses the OVRInput direction buttons instead. A touchpad release is split into
 * a click or a double click by the time since the previous release.
 */
using System;
using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
    public class VRInput : MonoBehaviour
    {
        public enum SwipeDirection
        {
            NONE,
            UP,
            DOWN,
            LEFT,
            RIGHT
        }

        /// <summary>
        /// The minimum offset, in touchpad axis units, that the dominant axis must strictly exceed
        /// before Direction reports a swipe.
        /// </summary>
        public float SwipeWidth { get { return 0.1f; } }

        public event Action<SwipeDirection> OnSwipe;                    // Called when a swipe is detected (finger down than moved then released).
        public event Action<float> OnSwipeHorizontal;                   // Called while the finger is moving horizontaly.
        public event Action<float> OnSwipeVertical;                     // Called while the finger is moving verticaly.
        public event Action OnApplicationMenuDown;                      // Called when the application menu button is pressed.
        public event Action OnClick;                                    // Called when a click is detected.
        public event Action OnDoubleClick;                              // Called when a second click is detected shortly after a click.
        public event Action OnPhonePhysicsBack;
        public event Action OnHandleBack;                               // Called when the controller's back button is released.
        public event Action OnTouchDown;                                // Called when the finger touches the touchpad.
        public event Action OnTouchUp;                                  // Called when the finger is lifted from the touchpad.
        public event Action OnPressDown;                                // Called when the primary touchpad button is pressed.
        public event Action OnPressUp;                                  // Called when the primary touchpad button is released.

        /// <summary>
        /// Seconds. A touchpad release counts as a double click when it comes less than this long
        /// after the previous release, as measured with Time.time.
        /// </summary>
        private float MaxDoubleClickTime = 0.3f;

        private Vector2 touchDownPosition;                              // The position of the touch when the button is pressed.
        private Vector2 touchUpPosition;                                // The position of the touch when the button is released.
        private float lastMouseUpTime;                                  // The time of the last click.
        private float lastHorizontalValue;                              // The last horizontal value of the controller. Used to generate the horizontal movement.
        private float lastVerticalValue;                                // The last vertical value of the controller. Used to generate the vertical movement.
        private bool isFingerOn;                                        // Whether the finger is on the touchpad or not.

        private void FixedUpdate()
        {
        }

        public bool TouchpadTouchDown { get { return OVRInput.GetDown(OVRInput.Touch.PrimaryTouchpad); } }    // Whether a finger is touching the touchpad.
        public bool TouchpadTouchUp { get { return OVRInput.GetUp(OVRInput.Touch.PrimaryTouchpad); } }        // Whether a finger is removed from the touchpad.
        public bool TouchpadPressDown { get { return OVRInput.GetDown(OVRInput.Button.PrimaryTouchpad); } }             // Whether the primary touchpad button is pressed.
        public bool TouchpadPressUp { get { return OVRInput.GetUp(OVRInput.Button.PrimaryTouchpad); } }              // Whether the primary touchpad button is released.
        public bool BackButtonUp { get { return OVRInput.GetUp(OVRInput.RawButton.Back); } }                // Whether the controller's back button is released.
        public bool PhoneBackButton { get { return Input.GetKeyDown(KeyCode.Escape); } }  // Whether the Android back button is pressed.
        public bool TriggerDown { get { return OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger); } }                 // Whether the trigger is pressed.
        public bool TriggerUp { get { return OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger); } }                    // Whether the trigger is released.
        public bool GripUp { get { return false; } }
        public bool GripDown { get { return false; } }
        public bool ApplicationMenuUp { get { return false; } }
        public bool ApplicationMenuDown { get { return false; } }
        public Quaternion ControllerOrientation { get { return OVRInput.GetLocalControllerRotation(OVRInput.GetActiveController()); } }    // The controller's orientation.
        public float DoubleDoubleClickTime { get { return MaxDoubleClickTime; } }           // The maximum time between clicks for a double click to be detected.
        public bool IsFingerOn { get { return isFingerOn; } }               // Whether the finger is on the touchpad or not.

        /// <summary>
        /// Reads the live axis only while isFingerOn is set. CheckInput sets it on the touch-down
        /// frame and clears it on the touch-up frame before OnTouchUp fires, so touch-up handlers
        /// see Vector2.zero here.
        /// </summary>
        public Vector2 CurrentFingerPosition
        {
            // The position of the finger on the touchpad or vector2.zero if the finger is not on it.
            get { return IsFingerOn ? OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad) : Vector2.zero; }
        }

        /// <summary>
        /// touchDownPosition is reset to zero on release, and CurrentFingerPosition is zero without
        /// a finger, so this is zero whenever no finger is on the pad.
        /// </summary>
        public Vector2 CurrentFingerMovement
        {
            // The movement of the finger since it touched the touchpad.
            get { return CurrentFingerPosition - touchDownPosition; }
        }

        public Vector2 ClickFingerMovement
        {
            // The movement of the finger while it was on the touchpad.
            get { return touchUpPosition - touchDownPosition; }
        }

        private void Start()
        {
        }

        private void Update()
        {
            CheckInput();
        }

        private bool isUserInputSomeButtonUsedDevice() {
            return true;
        }

        private void CheckInput()
        {
            // The held state of the OVRInput direction buttons at the start of the frame. Unless a
            // touch-up happens this frame, this value decides whether a touchpad release may count
            // as a click.
            SwipeDirection direction = DetectSwipeDirection();
            // This is computed before the touch-down block below, so on the touch-down frame it
            // compares zero with zero and yields NONE. The continuous swipe events therefore begin
            // one frame after the touch.
            SwipeDirection currentFrameDirection = CurrentSwipeDirection();

            // If the user touches the touchpad...
            if (TouchpadTouchDown)
            {
                // The flag is set first because CurrentFingerPosition returns zero while
                // isFingerOn is false, and the start point must be the real pad position.
                isFingerOn = true;
                touchDownPosition = CurrentFingerPosition;

                if (OnTouchDown != null)
                    OnTouchDown();
            }
            
            // While the finger is on the touchpad a move is detected and the horizontal movement is large enough...
            if (OnSwipeHorizontal != null)
            {
                // Fires on every frame in which the offset is horizontal and beyond SwipeWidth,
                // passing the signed x offset from the touch start. Example: touch at (0.20, 0.00)
                // and finger now at (0.35, 0.05) gives an offset of (0.15, 0.05). Since |x| > |y|
                // and 0.15 > 0.1, the direction is RIGHT and the handler gets 0.15.
                if (currentFrameDirection == SwipeDirection.LEFT || currentFrameDirection == SwipeDirection.RIGHT)
                    OnSwipeHorizontal(CurrentFingerPosition.x - touchDownPosition.x);
            }

            // While the finger is on the touchpad a move is detected and the vertical movement is large enough...
            if (OnSwipeVertical != null)
            {
                // The same rule on the y axis. A finger moving from (0, 0) to (0.02, -0.3) yields
                // DOWN and passes -0.3.
                if (currentFrameDirection == SwipeDirection.UP || currentFrameDirection == SwipeDirection.DOWN)
                    OnSwipeVertical(CurrentFingerPosition.y - touchDownPosition.y);
            }

            // If the finger is removed from the touchpad...
            if (TouchpadTouchUp)
            {
                touchUpPosition = CurrentFingerPosition;

                // On release, the direction is read again from the OVRInput direction buttons, not
                // from the finger offset. This value also replaces the one the click check below
                // uses.
                direction = DetectSwipeDirection();
                // The flag and both positions are cleared before OnTouchUp runs, so subscribers
                // that read the finger properties inside their handler get zero vectors.
                isFingerOn = false;
                touchUpPosition = Vector2.zero;
                touchDownPosition = Vector2.zero;

                if (OnTouchUp != null)
                    OnTouchUp();

                // ... and a swipe direction is detected call the OnSwipe event.
                if (OnSwipe != null && direction != SwipeDirection.NONE)
                    OnSwipe(direction);
            }

            // If the primary touchpad button is pressed, call the OnPressDown event.
            if (TouchpadPressDown)
                if (OnPressDown != null)
                    OnPressDown();

            // If the primary touchpad button is released, call the OnPressUp event.
            if (TouchpadPressUp)
                if (OnPressUp != null)
                    OnPressUp();

            // If the primay touchpad is released and no other movement is detected...
            if (TouchpadPressUp && direction == SwipeDirection.NONE)
            {
                // ... and a click is detected...
                if (Time.time - lastMouseUpTime < MaxDoubleClickTime)
                {
                    // lastMouseUpTime starts at 0, so a release within the first 0.3 s of
                    // Time.time takes this branch.
                    if (OnDoubleClick != null)
                        OnDoubleClick();
                }
                else
                {
                    if (OnClick != null)
                        OnClick();
                }
                // This is updated after both branches, so each release restarts the window.
                // Releases at 1.00 s, 1.20 s and 1.45 s give OnClick, then OnDoubleClick (0.20 <
                // 0.3), then OnDoubleClick again (0.25 < 0.3). A double click is always preceded
                // by a plain OnClick from its first release.
                lastMouseUpTime = Time.time;
            }
           
            if (ApplicationMenuDown && OnApplicationMenuDown != null)
                OnApplicationMenuDown();

            // A trigger release raises OnClick directly. It ignores swipe state and leaves
            // lastMouseUpTime unchanged, so it never takes part in double-click timing.
            if (TriggerUp && OnClick != null)
                OnClick();

            // If the back button is released...
            if (BackButtonUp && OnHandleBack != null)
            {
                OnHandleBack();
            }

            // Unity reports the Android back key as Escape, so this fires once per press and is
            // separate from the controller's back button above.
            if (PhoneBackButton && OnPhonePhysicsBack != null)
            {
                OnPhonePhysicsBack();
            }
        }


        private SwipeDirection DetectSwipeDirection()
        {
            // The buttons are checked in this order, so when several are held at once Up wins over
            // Down, Down over Left, and Left over Right.
            if (OVRInput.Get(OVRInput.Button.Up)) return SwipeDirection.UP;
            if (OVRInput.Get(OVRInput.Button.Down)) return SwipeDirection.DOWN;
            if (OVRInput.Get(OVRInput.Button.Left)) return SwipeDirection.LEFT;
            if (OVRInput.Get(OVRInput.Button.Right)) return SwipeDirection.RIGHT;
            return SwipeDirection.NONE;
        }

        private SwipeDirection CurrentSwipeDirection()
        {
            return Direction(CurrentFingerMovement, SwipeWidth);
        }

        private SwipeDirection Direction(Vector2 swipeData, float swipeWidth)
        {
            // Both tests use strict comparisons. An offset with |x| equal to |y|, or whose larger
            // part exactly equals swipeWidth, is neither vertical nor horizontal and yields NONE.
            // Example: (0.05, -0.2) is vertical because 0.2 > 0.05 and 0.2 > 0.1, and y < 0 gives
            // DOWN.
            var Vertical = Mathf.Abs(swipeData.y) > Mathf.Abs(swipeData.x) && Mathf.Abs(swipeData.y) > swipeWidth;
            var Horizontal = Mathf.Abs(swipeData.y) < Mathf.Abs(swipeData.x) && Mathf.Abs(swipeData.x) > swipeWidth;
            if (swipeData.y > 0 && Vertical)
                return SwipeDirection.UP;

            if (swipeData.y < 0 && Vertical)
                return SwipeDirection.DOWN;

            if (swipeData.x > 0 && Horizontal)
                return SwipeDirection.RIGHT;

            if (swipeData.x < 0 && Horizontal)
                return SwipeDirection.LEFT;

            return SwipeDirection.NONE;
        }

        private void OnDestroy()
        {
            // Clearing these subscriber lists drops the delegates this component holds, so their
            // listeners are no longer referenced from a destroyed object.
            OnSwipe = null;
            OnSwipeHorizontal = null;
            OnSwipeVertical = null;
            OnClick = null;
            OnDoubleClick = null;
            OnPressDown = null;
            OnPressUp = null;
            OnTouchDown = null;
            OnTouchUp = null;
        }

    }
}
