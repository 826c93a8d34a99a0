/*
 * Makes an object a gaze target that relays pointer and touchpad input. Other code calls Over,
 * Out, Click and the other public methods, and each one raises its matching event only when it has
 * subscribers. Over and Out also keep IsOver in step with the gaze. The serialized flags are
 * exposed read-only to the code driving the gaze, except the reticle flag, which also has a
 * setter.
 */
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInteractiveItem : MonoBehaviour
    {
		[SerializeField]
		private bool m_DisableRayCasterAfterTrigger;
        /// <summary>
		/// 等待进度条完成后是否清空他的进度条
        /// </summary>
		[SerializeField]
		private bool m_ClearCirculeProgressAfterFinish;


		[SerializeField]
		private bool m_DisabeShowReticle = false;

        public bool DisableRayCasterAfterTrigger
        {
            get
            {
                return m_DisableRayCasterAfterTrigger;
            }
        }

        public bool ClearCirculeProgressAfterFinish
        {
            get
            {
                return m_ClearCirculeProgressAfterFinish;
            }
        }

		public bool DisableShowReticle() {
			return m_DisabeShowReticle;
		}

		/// <summary>
		/// This is the only flag that can change at run time; the other flags keep their Inspector
		/// values.
		/// </summary>
		public void SetDisableShowReticle(bool flag) {
			m_DisabeShowReticle = flag;
		}

		public event Action OnOver;                // Called when the gaze moves over this object
        public event Action OnOut;                 // Called when the gaze leaves this object
        public event Action OnClick;               // Called when the click is detected
        public event Action OnDoubleClick;         // Called when the double click is detected
        public event Action OnTouchUp;             // Called when the Touchpad touch is released
        public event Action OnTouchDown;           // Called when the touchpad is touched
        public event Action OnPressUp;            // Called when the Touchpad press is released
        public event Action OnPressDown;          // Called when the Touchpad is pressed

        /// <summary>
        /// It is protected so that subclasses such as VRVideoGUIInteractiveItem can read it. Only
        /// Over and Out change it.
        /// </summary>
        protected bool m_IsOver;

        public bool IsOver                                  // Is the gaze currently over this object?
        {
            get { return m_IsOver; }
        }


        public void Over()
        {
            // The flag is set before OnOver fires, so handlers that query IsOver already see true.
            m_IsOver = true;

			if (OnOver != null)
				OnOver ();
        }

        public void Out()
        {
            m_IsOver = false;

			if (OnOut != null)
				OnOut ();
        }

		public void Click()
		{
			if (OnClick != null)
				OnClick ();

		}

		/// <summary>
		/// This is true only while at least one handler is subscribed to OnClick, so a caller can
		/// tell whether Click would do anything.
		/// </summary>
		public bool IsClickable {
			get{ 
				return (OnClick != null); 
			}
		}
		public void DoubleClick()
		{
			if (OnDoubleClick != null)
				OnDoubleClick ();
		}

		public void TouchUp()
		{
			if (OnTouchUp != null)
				OnTouchUp ();
		}

		public void TouchDown()
		{
			if (OnTouchDown != null)
				OnTouchDown ();
		}

		public void PressUp()
		{
			if (OnPressUp != null)
				OnPressUp ();
		}

		public void PressDown()
		{
			if (OnPressDown != null)
				OnPressDown ();
		}

    }
}
