/*
 * While lock mode is on, reads the lock button's angle each frame, showing the unlock hint from 30
 * and unlocking from 45. UnLock logs an analytics event, unlocks the button and hides the hint.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRPlayer.GUIs;
using VRPlayer.Utils;
using VRPlayer.Constants;

namespace VRPlayer.Scenes
{
    public class UnLockController : MonoBehaviour
    {
        public LockButton LockButton { get; set; }
        public bool IsLockMode { get; set; }

        public GameObject unlockHint;

		
		void Awake()
		{
            if (unlockHint == null)
            {
                throw new MissingComponentException("VideoPlayScene not attached!");
            }
        }

		
		
		public void Update()
        {
            // LockButton must be assigned before IsLockMode turns true, since it is only read past
            // this return.
            if (!IsLockMode)
            {
                return;
            }
            if(LockButton.getAngle >= 30)
            {
                unlockHint.SetActive(true);
            }
            else
            {
                unlockHint.SetActive(false);
            }
            // At an angle of 40 the hint shows without unlocking; at 50 it shows, and UnLock hides
            // it again in the same frame.
            if(LockButton.getAngle >= 45)
            {
                UnLock();
            }
        }

        public void UnLock()
        {
            
			PluginUtils.Umeng.Event(UmengEventType.UNITY_UNLOCK_MODE);
            LockButton.UnLock();
            unlockHint.SetActive(false);
        }

    }
}
