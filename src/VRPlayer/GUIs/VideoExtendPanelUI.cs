/*
 * Drives the extend panel, which shows either subtitle or track items in an ExtendCanvas. Each
 * init method sets the localized title, switches the canvas model and only then calls
 * ReloadingItems, so the model is already set when items are reloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;

namespace VRPlayer.GUIs
{	
	public class VideoExtendPanelUI : MonoBehaviour 
	{
		public GameObject container;
		public Text extendTitle;
		public ExtendCanvas extendCanvas;
		
		public VideoPlayScene videoPlayScene;
		
		private bool extendUITransition = false;
		
		private const float UI_ALPHA_CHANGE_SPEED = 0.1f;
		
		//validate the field
		private void Awake() 
		{
			if(container == null) {
				throw new MissingComponentException("Container not attached!");
			}
			
			if(extendTitle == null) {
				throw new MissingComponentException("Extend Title not attached!");
			}
			
			if(extendCanvas == null) {
				throw new MissingComponentException("Extend Canvas not attached!");
			}
		}

		private void OnEnable()
		{
			// Enabling lowers the container by 0.001 and disabling raises it by the same amount,
			// so each enable/disable pair leaves the position where it started. Moving the
			// container while it is disabled shifts that baseline.
			container.transform.position = new Vector3(container.transform.position.x, container.transform.position.y - 0.001f, container.transform.position.z);
		}

		private void OnDisable()
		{
			container.transform.position = new Vector3(container.transform.position.x, container.transform.position.y + 0.001f, container.transform.position.z);
		}

		//init the extend panel ui for subtitle part
		public void initSubtitleTitle()
		{
			extendTitle.text = Translation.GetLanguage("SUBTITLE_TITLE");
			extendCanvas.CurrentExtendModel = ExtendCanvas.ExtendModel.SUBTITLE;
			extendCanvas.ReloadingItems();
			
			VideoExtendUIStateWrapper.Instance.ActivateUIInteractive();
		}
		
		//init the extend panel ui for track part
		public void initTrackTitle()
		{
			extendTitle.text = Translation.GetLanguage("TRACK_TITLE");
			extendCanvas.CurrentExtendModel = ExtendCanvas.ExtendModel.TRACK;
			extendCanvas.ReloadingItems();
			
			VideoExtendUIStateWrapper.Instance.ActivateUIInteractive();
		}

		private void Update()
		{
		}

		//is the panel active
		public bool IsExtendUIActive()
		{
			// Reports only this object's own active flag, not whether its parents are active.
			return gameObject.activeSelf;
		}
	}
}
