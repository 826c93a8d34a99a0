/*
 * Animates the controller's background canvas. It grows to the right while the definition or
 * extend button is hovered, or downward while the projection, stereo or tool button is hovered,
 * and then shows the matching button group. Update reads hover state and starts a direction; the
 * two step methods then move position and size once per frame. A new extension can start only
 * while clampFinish is true, and it stays false from the start of one extension until that
 * extension's collapse completes.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
	[RequireComponent (typeof(Canvas))]
	public class VideoExtendUICanvas : MonoBehaviour 
	{
		public VideoContainer videoContainer;
		public ExtendBottomButtonGroup extendBottomUIPanel;

		public ExtendRightButtonGroup extendRightUIPanel;

		//VR Event
		public VRVideoGUIInteractiveItem stereoButton;
		public VRVideoGUIInteractiveItem projectionButton;
		public VRVideoGUIInteractiveItem definitionButton;
		public VRVideoGUIInteractiveItem toolButton;
		public VRVideoGUIInteractiveItem extendButton;
		
		//find controller component
		private Canvas backgroundUICanvas;
		
		// controller the render ui
		private bool renderExtBottomActivate;
		private bool renderExtRightActivate;
		private bool extendControllerUIFinish;
		
		/// <summary>
		/// Update raises one of these when an extension starts, and each is cleared only when its
		/// collapse finishes or by Reset. While one is set, Update calls the matching step method
		/// every frame.
		/// </summary>
		private bool extendingBottomRenderPanel;
		private bool extendingRightRenderPanel;
		
		private const float CONTROLLER_UI_WIDTH_MIN = 1.15f;
		private const float CONTROLLER_UI_HEIGHT_MIN = 0.4f;
		
		/// <summary>
		/// Per-frame steps: the right extension moves x by 0.02 and widens by 0.04; the bottom
		/// extension moves y by 0.01 and grows the height by 0.02.
		/// </summary>
		private const float CONTROLLER_RENDER_UI_EXTEND_SPEED = 0.02f;
		private const float CONTROLLER_SUBTITLE_UI_EXTEND_SPEED = 0.04f;
		
		private const float CONTROLLER_UI_ORIGIN_POSITION_Y = 0f;
		private const float CONTROLLER_UI_ORIGIN_POSITION_X = 0f;
		/// <summary>
		/// The bottom extension ends once y is at or below -0.06, and the right extension ends once
		/// x is at or above 0.12.
		/// </summary>
		private const float CONTROLLER_UI_EXTEND_POSITION_Y = -0.06f;
		private const float CONTROLLER_DEFINITION_UI_EXTEND_POSITION_X = 0.12f;
		
		
		/// <summary>
		/// The execute clamp finish.
		/// It is used to reset the state of extend button UI
		/// make it can receive the event from user
		/// </summary>
		private bool clampFinish = true;
		
		private float controllerUIHeight = CONTROLLER_UI_HEIGHT_MIN;
		private float controllerUIWidth = CONTROLLER_UI_WIDTH_MIN;

		private void Awake()
		{
			if(videoContainer == null) 
			{
				throw new MissingComponentException("VideoContainer not attached!");
			}

			
			if(extendBottomUIPanel == null) 
			{
				throw new MissingComponentException("ExtendUIPanel not attached!");
			}
			
			if(extendButton == null) 
			{
				throw new MissingComponentException("ExtendButton not attached!");
			}
			
			if(stereoButton == null) 
			{
				throw new MissingComponentException("StereoButton not attached!");
			}
			
			if(projectionButton == null) 
			{
				throw new MissingComponentException("ProjectionButton not attached!");
			}
			
			if(definitionButton == null) 
			{
				throw new MissingComponentException("ProjectionButton not attached!");
			}

			
			if(toolButton == null) 
			{
				throw new MissingComponentException("ToolButton not attached!");
			}
			
			backgroundUICanvas = GetComponent<Canvas>();
		}
		
		private void Update() 
		{
			// Hovering a right-side button activates its group item every frame and cancels any
			// bottom request. It starts a right extension only if no animation is in progress.
			if(definitionButton.IsOver || extendButton.IsOver)
			{
				if(definitionButton.IsOver){
					extendRightUIPanel.ActiveDefinition();
				}
				
				if(extendButton.IsOver){
					extendRightUIPanel.ActiveExtend();
				}
				
				renderExtBottomActivate = false;
				if(clampFinish)
				{
					renderExtRightActivate = true;
					clampFinish = false;
					
					VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
					extendingRightRenderPanel = true;
				}
			}

			// This mirrors the right case. Setting renderExtRightActivate to false here is what
			// makes an open right extension collapse; the bottom extension waits until clampFinish
			// is true again.
			if(projectionButton.IsOver|| stereoButton.IsOver || toolButton.IsOver)
			{
				if(projectionButton.IsOver)
				{
					extendBottomUIPanel.ActiveProjection();
				}
				
				if(stereoButton.IsOver)
				{
					extendBottomUIPanel.ActiveStereo();
				}
				
				if(toolButton.IsOver)
				{
					extendBottomUIPanel.ActivieTool();
				}
				
				renderExtRightActivate = false;
				if(clampFinish)
				{
					renderExtBottomActivate = true;
					clampFinish = false;
					
					VideoControllerUIStateWrapper.Instance.ActivateUIInteractive();
					
					extendingBottomRenderPanel = true;
				}
			}
			
			// At most one of these flags is set at a time, because each is raised only while
			// clampFinish is true and clampFinish is cleared in the same step.
			if(extendingBottomRenderPanel)
			{
				ExtendBottomButtonGroup();
			}

			if(extendingRightRenderPanel)
			{
				ExtendRightButtonGroup();
			}
		}

		/// <summary>
		/// Hides the bottom group, snaps the canvas back to its idle position and size, and clears
		/// every animation flag so the next hover starts a fresh extension. It also calls ResetAll
		/// on both groups.
		/// </summary>
		public void Reset()
		{
			if(extendBottomUIPanel.gameObject.activeSelf)
			{
				extendBottomUIPanel.gameObject.SetActive(false);
			}
			
			RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();
			backgroundUICanvsoRect.localPosition = new Vector3(CONTROLLER_UI_ORIGIN_POSITION_X, CONTROLLER_UI_ORIGIN_POSITION_Y, backgroundUICanvsoRect.localPosition.z);
			backgroundUICanvsoRect.sizeDelta = new Vector2(CONTROLLER_UI_WIDTH_MIN, CONTROLLER_UI_HEIGHT_MIN);
			
			controllerUIHeight = CONTROLLER_UI_HEIGHT_MIN;
			controllerUIWidth = CONTROLLER_UI_WIDTH_MIN;
			
			clampFinish = true;
			
			renderExtRightActivate = false;
			renderExtBottomActivate = false;
			extendingRightRenderPanel = false;
			extendingBottomRenderPanel = false;
			extendControllerUIFinish = false;
			
			extendRightUIPanel.ResetAll();
			extendBottomUIPanel.ResetAll();
		}
		
		private void OnEnable()
		{
			Reset();
		}
		
		private void OnDisable()
		{
			Reset();
		}

		/// <summary>
		/// Controller the extend part with right button group
		/// If it is extend action, it runs the extend action
		/// If it is not extend action, it runs the close action to close extend part
		/// </summary>
		private void ExtendRightButtonGroup()
		{
			// Starting from x 0, the canvas moves 0.02 and widens 0.04 per frame. After roughly
			// six frames it reaches x about 0.12 and width about 1.39; then it marks the extension
			// finished instead of moving further.
			if(renderExtRightActivate && !extendControllerUIFinish)
			{
				RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();
				
				if(backgroundUICanvsoRect.localPosition.x < CONTROLLER_DEFINITION_UI_EXTEND_POSITION_X){
					backgroundUICanvsoRect.localPosition = new Vector3(backgroundUICanvsoRect.localPosition.x + CONTROLLER_RENDER_UI_EXTEND_SPEED, backgroundUICanvsoRect.localPosition.y, backgroundUICanvsoRect.localPosition.z);
					controllerUIWidth += CONTROLLER_SUBTITLE_UI_EXTEND_SPEED;
					backgroundUICanvsoRect.sizeDelta = new Vector2(controllerUIWidth, CONTROLLER_UI_HEIGHT_MIN);
				}else{
					extendControllerUIFinish = true;
				}
			}
			
			// The collapse drops x by 0.01 and width by 0.02 per frame, so removing the 0.24 of
			// extra width takes about twelve frames. The button group is hidden at once, not at
			// the end of the collapse.
			if(renderExtRightActivate == false)
			{
				RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();
				
				if(backgroundUICanvsoRect.localPosition.x > CONTROLLER_UI_ORIGIN_POSITION_X){
					backgroundUICanvsoRect.localPosition = new Vector3(backgroundUICanvsoRect.localPosition.x - 0.01f, backgroundUICanvsoRect.localPosition.y, backgroundUICanvsoRect.localPosition.z);
					controllerUIWidth -= CONTROLLER_RENDER_UI_EXTEND_SPEED;
					
					backgroundUICanvsoRect.sizeDelta = new Vector2(controllerUIWidth, CONTROLLER_UI_HEIGHT_MIN);
				}else{
					backgroundUICanvsoRect.localPosition = new Vector3(CONTROLLER_UI_ORIGIN_POSITION_X, backgroundUICanvsoRect.localPosition.y, backgroundUICanvsoRect.localPosition.z);
					extendControllerUIFinish = false;
				}
				
				if(extendRightUIPanel.gameObject.activeSelf){
					extendRightUIPanel.gameObject.SetActive(false);
				}
			}
			
			// Once the collapse is done, the size snaps to the idle minimum, clampFinish lets
			// Update accept new requests, and this method stops being called. If the request was
			// cancelled before the extension finished, the finished flag is still false, so this
			// block runs on the first collapse frame and the canvas jumps straight back to idle.
			if(renderExtRightActivate == false && extendControllerUIFinish == false && clampFinish == false)
			{
				RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();
				backgroundUICanvsoRect.localPosition = new Vector3(CONTROLLER_UI_ORIGIN_POSITION_X, backgroundUICanvsoRect.localPosition.y, backgroundUICanvsoRect.localPosition.z);
				backgroundUICanvsoRect.sizeDelta = new Vector2(CONTROLLER_UI_WIDTH_MIN, CONTROLLER_UI_HEIGHT_MIN);
				
				controllerUIWidth = CONTROLLER_UI_WIDTH_MIN;
				
				clampFinish = true;
				
				extendingRightRenderPanel = false;
			}
			
			// The right group becomes visible only after the canvas has finished extending.
			if(renderExtRightActivate && extendControllerUIFinish && extendRightUIPanel.gameObject.activeSelf == false)
			{
				extendRightUIPanel.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Controller the extend part with bottom button group
		/// If it is extend action, it runs the extend action
		/// If it is not extend action, it runs the close action to close extend part
		/// </summary>
		private void ExtendBottomButtonGroup()
		{
			// Starting from y 0, the canvas moves down 0.01 and grows 0.02 in height per frame,
			// reaching y about -0.06 and height about 0.52 after roughly six frames.
			if(renderExtBottomActivate && !extendControllerUIFinish)
			{
				RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();

				if(backgroundUICanvsoRect.localPosition.y > CONTROLLER_UI_EXTEND_POSITION_Y){
					backgroundUICanvsoRect.localPosition = new Vector3(backgroundUICanvsoRect.localPosition.x, backgroundUICanvsoRect.localPosition.y - 0.01f, backgroundUICanvsoRect.localPosition.z);
					controllerUIHeight += CONTROLLER_RENDER_UI_EXTEND_SPEED;
					backgroundUICanvsoRect.sizeDelta = new Vector2(CONTROLLER_UI_WIDTH_MIN, controllerUIHeight);
				}else{
					extendControllerUIFinish = true;
				}
			}
			
			// The collapse uses the same step sizes as the extension. Unlike the right side, y is
			// not snapped in this block but in the cleanup block below.
			if(renderExtBottomActivate == false)
			{
				RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();
				
				if(backgroundUICanvsoRect.localPosition.y < CONTROLLER_UI_ORIGIN_POSITION_Y){
					backgroundUICanvsoRect.localPosition = new Vector3(backgroundUICanvsoRect.localPosition.x, backgroundUICanvsoRect.localPosition.y + 0.01f, backgroundUICanvsoRect.localPosition.z);
					controllerUIHeight -= CONTROLLER_RENDER_UI_EXTEND_SPEED;
					backgroundUICanvsoRect.sizeDelta = new Vector2(CONTROLLER_UI_WIDTH_MIN, controllerUIHeight);
				}else{
					extendControllerUIFinish = false;
				}
				
				if(extendBottomUIPanel.gameObject.activeSelf){
					extendBottomUIPanel.gameObject.SetActive(false);
				}
			}
			
			// This is the same cleanup as the right side. It is also reached at once if the bottom
			// request is cancelled before the extension finishes.
			if(renderExtBottomActivate == false && extendControllerUIFinish == false && clampFinish == false)
			{
				RectTransform backgroundUICanvsoRect =  backgroundUICanvas.GetComponent<RectTransform>();
				
				backgroundUICanvsoRect.localPosition = new Vector3(backgroundUICanvsoRect.localPosition.x, CONTROLLER_UI_ORIGIN_POSITION_Y, backgroundUICanvsoRect.localPosition.z);
				backgroundUICanvsoRect.sizeDelta = new Vector2(CONTROLLER_UI_WIDTH_MIN, CONTROLLER_UI_HEIGHT_MIN);
				
				controllerUIHeight = CONTROLLER_UI_HEIGHT_MIN;
				clampFinish = true;
				extendingBottomRenderPanel = false;
			}
			
			if(renderExtBottomActivate && extendControllerUIFinish  && extendBottomUIPanel.gameObject.activeSelf == false)
			{
				extendBottomUIPanel.gameObject.SetActive(true);
			}
		}
	}
}
