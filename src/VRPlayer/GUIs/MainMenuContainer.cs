/*
 * Turns the menu root to match the camera's current facing. On every start except the first
 * (tracked by a PlayerPrefs key), it waits 0.3 s and calls Recenter.
 */
using System;
using System.Collections;
using UnityEngine;
using VRPlayer.Scenes;

namespace VRPlayer.GUIs {

	public class MainMenuContainer : MonoBehaviour {
		public GameObject MainRoot;
		
		private MainMenuScene scene;

		/// <summary>
		/// One-shot switch: Recenter reads it and then always clears it.
		/// </summary>
		public static bool IsOpenYAxisAngleCheck;

		public void Awake() {
			if (MainRoot == null) {
				throw new MissingComponentException("MainRoot is not attached");
			}
			scene = GetComponent<MainMenuScene>();
		}

		public void Start() {
			if (PlayerPrefs.HasKey("FIRST_MAIN_UI")) {
				StartCoroutine (DelayRecenter ());
			}
			PlayerPrefs.SetString("FIRST_MAIN_UI", "FIRST_MAIN_UI");
		}

		private IEnumerator DelayRecenter() {
			yield return new WaitForSeconds(0.3f);
			Recenter ();
		}

		public void Recenter() {
			Vector3 euler = new Vector3 (0f, 0f, 0f);
			// Example: with the check on and yaw 70, the menu yaw becomes 90; with yaw 200, it
			// copies 200.
			if (IsOpenYAxisAngleCheck && Math.Abs(CameraEulerAnglesY) >= 50 && Math.Abs(CameraEulerAnglesY) <= 130) {
				euler.y = 90;
			} else {
				euler.y = CameraEulerAnglesY;
			}
			IsOpenYAxisAngleCheck = false;

			// Pitch 0–90 levels the menu. Pitch 270–320 keeps the pitch, and keeps roll only when
			// roll is more than 30 from level. Any other pitch leaves both at 0.
			if (CameraEulerAnglesX <= 90 && CameraEulerAnglesX >= 0) {
				euler.x = 0;
			} else if (CameraEulerAnglesX <= 320 && CameraEulerAnglesX >= 270) {
				euler.x = CameraEulerAnglesX;
				if (Math.Abs(CameraEulerAnglesZ) <= 30 || Math.Abs(CameraEulerAnglesZ) >= 330) {
					euler.z = 0;
				} else {
					euler.z = CameraEulerAnglesZ;
				}
			}
			MainRoot.transform.rotation = Quaternion.Euler (euler);
		}

		public float CameraEulerAnglesX {
			get {
				return scene.UsedCamera.transform.eulerAngles.x;
			}
		}

		public float CameraEulerAnglesY {
			get {
				return scene.UsedCamera.transform.eulerAngles.y;
			}
		}

		public float CameraEulerAnglesZ {
			get {
				return scene.UsedCamera.transform.eulerAngles.z;
			}
		}
	}
}
