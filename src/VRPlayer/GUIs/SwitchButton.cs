/*
 * A two-state toggle whose circle knob sits at x = 0.11 with targetColor when on, and at x = -0.11
 * in white when off. Setting IsOpen from code snaps the knob and colour at once. A click flips the
 * state and animates the knob over 0.2 seconds with iTween. Only on completion does it update the
 * colour and raise OnClick with the new state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{
    public class SwitchButton : MonoBehaviour
    {
        public event Action<bool> OnClick; 
        private bool isOpen;
        
        private float LeftMinValue = -0.11f;
        private float RightMaxValue = 0.11f;

        public bool IsOpen
        {
            get { return isOpen; }
            // The setter always redraws, even when the value is unchanged.
            set { isOpen = value; _UpdateState();}
        }

        public RawImage circle;
        private VRInteractiveItem interactiveItem;

        private Color targetColor = new Color(0.917f, 0.788f, 0.458f, 1f);
        private void Awake()
        {
            if (circle == null)
            {
                throw new MissingComponentException("Circle not attached!");
            }
        }

        private void Start()
        {
            _UpdateState();
        }

        /// <summary>
        /// Position and colour both come from IsOpen, so the visual state always matches the
        /// property after this call.
        /// </summary>
        private void _UpdateState()
        {
            circle.transform.localPosition = new Vector3(IsOpen ? RightMaxValue : LeftMinValue, 0f, 0f);
            circle.color = IsOpen ? targetColor : Color.white;
        }

        private void OnEnable()
        {
            interactiveItem = GetComponent<VRInteractiveItem>();
            interactiveItem.OnClick += HandleClick;
        }
        
        private void OnDisable()
        {
            interactiveItem.OnClick -= HandleClick;
        }

        private void HandleClick()
        {
            // The state flips before the tween starts, so the setter has already snapped the knob
            // to its new end. The tween then moves it again, from the old end to the new one.
            IsOpen = !IsOpen;
            // iTween calls the named methods on this gameObject by name, so the strings must match
            // the method names.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", IsOpen ? LeftMinValue : RightMaxValue,
                "to", IsOpen ? RightMaxValue : LeftMinValue,
                "easetype", iTween.EaseType.linear,
                "time", 0.2f,
                "onupdate", "OnAnimUpdate",
                "onstart", "OnAnimStart",
                "oncomplete", "OnAnimCompleted"
                ));
        }

        private void OnAnimUpdate(float position)
        {
            circle.transform.localPosition = new Vector3(position, 0f, 0f);
        }
        
        private void OnAnimStart()
        {
        }

        /// <summary>
        /// Subscribers learn of the toggle only after the animation, about 0.2 seconds after the
        /// click.
        /// </summary>
        private void OnAnimCompleted()
        {
            circle.color = IsOpen ? targetColor : Color.white;
            if (OnClick != null)
            {
                OnClick (IsOpen);
            }
        }
    }
}
