/*
 * Holds the top bar's home, lock and scenes buttons. At Awake it only checks that all three are
 * assigned, throwing MissingComponentException for an empty one.
 */
using VRStandardAssets.Utils;
using UnityEngine;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
	public class VideoTopController : MonoBehaviour
	{
		public GameObject BackHomeButton;
		public GameObject LockButton;
		public GameObject ScenesButton;

		void Awake ()
		{
			if (BackHomeButton == null) {
				throw new MissingComponentException ("Home button not attached");
			}
			if (LockButton == null) {
				throw new MissingComponentException ("Lock button not attached");
			}
			if (ScenesButton == null) {
				throw new MissingComponentException ("Scenes button not attached");
			}
		}

		void Start()
		{
		}
	}
}
