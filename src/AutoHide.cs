/*
 * Hides every child object once AutoHideTime seconds pass without activity and shows them again on
 * the next Active call. Update counts any nonzero Gear VR controller velocity or angular velocity
 * as activity, and other scripts such as MiController call Active directly.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour {
	public float AutoHideTime;

	private float lastActiveTime;

	private GameObject[] childrenGas;

	private bool isDeActive;

	private OVRGearVrController ovrGearVrController;


	void Awake() {
		// Children are captured only once, here, so any child added later is never hidden or shown
		// by this script.
		this.childrenGas = new GameObject[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			this.childrenGas [i] = this.transform.GetChild (i).gameObject;
		}
		this.isDeActive = false;
	}

	void Start() {
		this.ovrGearVrController = this.GetComponent<OVRGearVrController> ();
	}

	void Update () {
		// A zero or negative AutoHideTime disables hiding. lastActiveTime starts at 0, so with a
		// value of 5 the children hide once Time.time reaches 5 if there has been no activity.
		if (this.childrenGas != null && this.AutoHideTime > 0 && Time.time - this.lastActiveTime >= this.AutoHideTime) {
			this.isDeActive = true;
			for (int i = 0; i < this.childrenGas.Length; i++) {
				this.childrenGas [i].SetActive (false);
			}
		}
		var connected = OVRInput.IsControllerConnected (this.ovrGearVrController.m_controller);
		if (connected) {
			if (OVRInput.GetLocalControllerVelocity (this.ovrGearVrController.m_controller) != Vector3.zero ||
				OVRInput.GetLocalControllerAngularVelocity (this.ovrGearVrController.m_controller) != Vector3.zero) {
				this.Active ();
			}
		}
	}

	public void Active() {
		this.lastActiveTime = Time.time;
		if (this.isDeActive == true) {
			for (int i = 0; i < this.childrenGas.Length; i++) {
				this.childrenGas [i].SetActive (true);
			}
		}
		this.isDeActive = false;
	}

}
