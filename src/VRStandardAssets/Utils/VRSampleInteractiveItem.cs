/*
 * Acts as a gaze target for VRSampleRaycaster, which calls Over when its ray first hits this
 * object and Out when the ray leaves. Each call updates IsOver before raising its event to any
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace VRStandardAssets.Utils
{
	// This class should be added to any gameobject in the scene
	// that should react to input based on the user's gaze.
	// It contains events that can be subscribed to by classes that
	// need to know about input specifics to this gameobject.
	public class VRSampleInteractiveItem : MonoBehaviour
	{

		#region Events
		public event Action OnOver;              // Called when the gaze moves over this object.
		public event Action OnOut;               // Called when the gaze leaves this object.
		#endregion

		protected bool m_IsOver;


		public bool IsOver        // Whether the gaze is currently over this object.
		{
			get { return m_IsOver; }            
		}


		// The below functions are called by the VRSampleRaycaster when the appropriate input is detected.
		// They in turn call the appropriate events.
		public void Over()
		{
			// IsOver is set before OnOver fires, so handlers that query it already see true.
			m_IsOver = true;

			if (OnOver != null)
				OnOver ();

		}

		public void Out()
		{
			// Cleared before OnOut runs, so handlers see false.
			m_IsOver = false;
			if (OnOut != null)
				OnOut ();
		}

	}
}
