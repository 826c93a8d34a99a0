/*
 * Moves playback forward or back by a fixed step when the sibling VRVideoGUIInteractiveItem
 * reports a click, with IsForward choosing the direction. Awake insists on the controller
 * reference and caches the item, and OnEnable and OnDisable add and remove the click handler on
 * it.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;

namespace VRPlayer.GUI{
public class FastButton : MonoBehaviour
{
    public VideoPlayController VideoPlayController;
	public bool IsForward;
	private VRVideoGUIInteractiveItem vrVideoGuiInteractiveItem;
	void Awake()
	{
		if (VideoPlayController == null)
		{
			throw new MissingComponentException("VideoPlayerController is not attached");
		}
		vrVideoGuiInteractiveItem = GetComponent<VRVideoGUIInteractiveItem>();
	}

	private void OnEnable()
	{
		vrVideoGuiInteractiveItem.OnClick += HandleClick;
	}
	private void OnDisable()
	{
		vrVideoGuiInteractiveItem.OnClick -= HandleClick;
	}

	private void HandleClick()
	{
		if (IsForward) {
			// The step is 15 * 1000 = 15000 in the units of GetCurrentPosition, so 60000 becomes
			// 75000 going forward and 45000 going back. The sum is passed to SeekTo unchanged.
			VideoPlayController.SeekTo ( VideoPlayController.GetCurrentPosition + 15 * 1000);
		} else {
			VideoPlayController.SeekTo (VideoPlayController.GetCurrentPosition - 15 * 1000);
		}

	}
}
}
