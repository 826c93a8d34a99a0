/*
 * Each frame, casts a ray from m_Camera along its forward direction and tracks which
 * VRSampleInteractiveItem it hits. It calls Over on a newly hit item and Out on the item the ray
 * has left.
 */
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This script is used to gaze at items and interact with them in the example scenes.
    // Attach it to the virtual camera or tracking space.
    public class VRSampleRaycaster : MonoBehaviour                          
	{
        public Transform m_Camera;
        public LayerMask m_ExclusionLayers;           // Layers to exclude from the raycast.
        public float m_RayLength = 500f;  

		public VRSampleInteractiveItem CurrentInteractible
		{
            get; set;
		}

		public VRSampleInteractiveItem LastInteractible
		{
			get; set;
		}


		private void Update ()
		{
			EyeRaycast ();
		}
			

		private void EyeRaycast()
		{
			
			Ray ray = new Ray(m_Camera.position, m_Camera.forward);
			RaycastHit hit;

			// ~m_ExclusionLayers inverts the mask, so the ray tests every layer except the
			// excluded ones, up to m_RayLength.
			if (Physics.Raycast(ray, out hit, m_RayLength, ~m_ExclusionLayers))
			{
				VRSampleInteractiveItem interactible = hit.collider.GetComponent<VRSampleInteractiveItem>();
				
				CurrentInteractible = interactible;

				if (interactible && interactible != LastInteractible)
					interactible.Over();

				// This runs after Over on the new target, so the new item's OnOver fires before
				// the old item's OnOut. Hitting a collider without the component also ends the old
				// item's gaze and leaves CurrentInteractible null.
				if (interactible != LastInteractible)
					DeactiveLastInteractible();

                // Sets the last interactible item to the current interactible item
                LastInteractible = interactible;
			}
			else
			{
                // Reset the old interactible as there is no current interactible
                DeactiveLastInteractible();

                // Set the current interactible as null
                CurrentInteractible = null;

			}
		}

		private void DeactiveLastInteractible()
		{
            if (LastInteractible == null)
                return;

            LastInteractible.Out();
            LastInteractible = null;
		}
    }
}
