/*
 * Forwards a gaze click on this object to the cylinder list's NextPageWrap.
 */
using UnityEngine;
using VRPlayer.DataModels;
using VRPlayer.MedaiPlayer;


namespace VRPlayer.GUIs
{
	public class NextPageButton : MonoBehaviour 
	{
	    public PageController pageController;
		private VRStandardAssets.Utils.VRInteractiveItem vrInteractiveItem;
		public CylinderListController cylinderListController;

		void Awake () 
		{
			if(cylinderListController == null)
			{
				throw new MissingComponentException("CylinderListController not attached");
			}
			if(pageController == null)
			{
				throw new MissingComponentException("pageController not attached");
			}
		}
	
		/// <summary>
		/// The interactive item is fetched on each enable and released on disable, so subscribe and
		/// unsubscribe stay paired.
		/// </summary>
		private void OnEnable ()
		{				
			vrInteractiveItem = GetComponent<VRStandardAssets.Utils.VRInteractiveItem> ();
			vrInteractiveItem.OnClick += HandleClick;			
		}
		
		private void HandleClick()
		{
		    cylinderListController.NextPageWrap();
		}
		
		private void OnDisable()
		{
			vrInteractiveItem.OnClick -= HandleClick;
			vrInteractiveItem = null;
		}		
	}
}
