/*
 * Represents one video definition option (LD, SD, HD, FHD or 4K), chosen by videoDefinitionType. A
 * click sets that definition on the current media and resets the cache progress controller, but
 * only when that media is a NoviceVideoMedia. Other code reports the active definition through
 * SetDefinitionType, which redraws the button at full alpha when it matches and at half alpha
 * otherwise.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.Constants;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;

namespace VRPlayer.GUIs
{
	[RequireComponent(typeof(VRVideoGUIInteractiveItem))]	
	public class VideoDefinitionButton : MonoBehaviour {
		
		private const float SOLID_ALPHA = 1f;
		private const float TRANSPARANT_ALPHA = 0.5f;
		private const float TRANSPARANT = 0f;
		
		public VideoDefinitionType videoDefinitionType;
		
		private CanvasGroup mCanvasGroup;
		
		private VRVideoGUIInteractiveItem mVrInteractiveItem;
		
		public CacheProgressController cacheProgressController;

		//the current definition type
		private VideoDefinitionType definitionType;

		//validate the field
		private void Awake()
		{
			// Can be null, in which case RenderUI does nothing.
			mCanvasGroup = GetComponentInChildren<CanvasGroup>();
			
			if(cacheProgressController == null) {
				throw new MissingComponentException("CacheProgresssController not attached!");
			}
		}

		private void Start()
		{
		}

		//update ui when over
		private void Update()
		{
			// While the pointer is over the button, ActivateUIInteractive is called once per
			// frame, not just once when the pointer enters.
			if(mVrInteractiveItem.IsOver)
			{
				VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
			}
		}


		//bind event
		private void OnEnable()
		{
			// The item is fetched here rather than in Awake; RequireComponent ensures it is
			// present.
			mVrInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
			mVrInteractiveItem.OnClick += HandleClick;
		}

		//unbind event
		private void OnDisable()
		{
			mVrInteractiveItem.OnClick -= HandleClick;
		}
		
		//handle the event
		private void HandleClick()
		{

			// Any other media type is ignored entirely: no definition change, no UI activation and
			// no cache reset.
			if(Singleton<VideoSourceManager>.Instance.GetCurrentVideoMedia () is NoviceVideoMedia)
			{
				NoviceVideoMedia currentVideo = (NoviceVideoMedia)Singleton<VideoSourceManager>.Instance.GetCurrentVideoMedia ();
				currentVideo.SetDefinition(videoDefinitionType);
				VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
				cacheProgressController.ResetReady();
			}

		}

		//set current definition
		public void SetDefinitionType(VideoDefinitionType definitionType) 
		{
			if(this.definitionType == definitionType)
			{
				return;
			}
			this.definitionType = definitionType;
			
			RenderUI();
		}

		//highlight the button when its definition is the current one
		private void RenderUI()
		{
			if(mCanvasGroup == null)
			{
				return;
			}
			
			// Every branch compares the same two fields. For example, a button set to HD gets
			// alpha 1 when the current definition is HD and 0.5 when it is LD. A
			// videoDefinitionType outside these five values leaves alpha unchanged.
			if(videoDefinitionType == VideoDefinitionType.LD)
			{
				if(definitionType == VideoDefinitionType.LD)
				{
					mCanvasGroup.alpha = SOLID_ALPHA;
				}
				else
				{
					mCanvasGroup.alpha = TRANSPARANT_ALPHA;
				}
			}
			else if(videoDefinitionType == VideoDefinitionType.HD)
			{
				if(definitionType == VideoDefinitionType.HD)
				{
					mCanvasGroup.alpha = SOLID_ALPHA;
				}
				else
				{
					mCanvasGroup.alpha = TRANSPARANT_ALPHA;
				}
			}
			else if(videoDefinitionType == VideoDefinitionType.SD)
			{
				if(definitionType == VideoDefinitionType.SD)
				{
					mCanvasGroup.alpha = SOLID_ALPHA;
				}
				else
				{
					mCanvasGroup.alpha = TRANSPARANT_ALPHA;
				}
			}
			else if(videoDefinitionType == VideoDefinitionType.FHD)
			{
				if(definitionType == VideoDefinitionType.FHD)
				{
					mCanvasGroup.alpha = SOLID_ALPHA;
				}
				else
				{
					mCanvasGroup.alpha = TRANSPARANT_ALPHA;
				}
			}
			else if(videoDefinitionType == VideoDefinitionType._4K)
			{
				if(definitionType == VideoDefinitionType._4K)
				{
					mCanvasGroup.alpha = SOLID_ALPHA;
				}
				else
				{
					mCanvasGroup.alpha = TRANSPARANT_ALPHA;
				}
			}
		}
	}
}
