/*
 * Switches a bottom toolbar between three exclusive button sets: projection (2D, 180, 360), stereo
 * layout (normal, left-right, up-down), and a tool set of zoom, volume and screen progress
 * controls. Awake checks every serialized reference up front, so the four public methods can call
 * SetActive without null checks. ResetAll, ActiveProjection, ActiveStereo and ActivieTool each set
 * all twelve objects explicitly. Calling any one of them therefore fully replaces the previous
 * state, whichever method ran before.
 */
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;

public class ExtendBottomButtonGroup : MonoBehaviour 
{
	public VideoPlayController videoPlayController;

	/// <summary>
	/// Projection set; ActiveProjection is the only method that shows these three.
	/// </summary>
	public GameObject button2d;
	public GameObject button180;
	public GameObject button360;

	/// <summary>
	/// Stereo layout set; ActiveStereo is the only method that shows these three.
	/// </summary>
	public GameObject buttonNormal;
	public GameObject buttonLeftRight;
	
	public GameObject buttonUpDown;

	/// <summary>
	/// Tool set; ActivieTool is the only method that shows Narrow, Enlarge, both volume buttons and
	/// both progress objects.
	/// </summary>
	public GameObject Narrow;
	public GameObject Enlarge;
	public GameObject VolumeDown;
	public GameObject VolumeUp;
    public GameObject VolumeProgress;
    public GameObject ScreenProgress;

	/// <summary>
	/// Fails fast when any reference is unassigned. The first throw ends Awake, so a run reports
	/// only one missing reference at a time.
	/// </summary>
	private void Awake()
    {
		if(videoPlayController == null)
		{
			throw new MissingComponentException ("VideoPlayController not attached!");
		}
        if (button2d == null)
        {
            throw new MissingComponentException("2D not attached!");
        }
		if (button180 == null)
        {
			throw new MissingComponentException("180 not attached!");
        }
		if (button360 == null)
        {
			throw new MissingComponentException("360 not attached!");
        }
		if(buttonNormal == null)
		{
			throw new MissingComponentException("normal not attached!");
		}
		if(buttonLeftRight == null)
		{
			throw new MissingComponentException("left right not attached!");
		}
		if(buttonUpDown == null)
		{
			throw new MissingComponentException("up down not attached!");
		}
		if(Narrow == null)
		{
			throw new MissingComponentException("Narrow Button not attached!");
		}
		if(Enlarge == null)
		{
			throw new MissingComponentException("Enlarge Button not attached!");
		}
		if(VolumeUp == null)
		{
			throw new MissingComponentException("VolumeUp Butotn not attached!");
		}
		if(VolumeDown == null)
		{
			throw new MissingComponentException("VolumeDown Button not attached!");
		}
		if(VolumeProgress == null)
		{
			throw new MissingComponentException("VolumeProgress Button not attached!");
		}
		if(ScreenProgress == null)
		{
			throw new MissingComponentException("ScreenProgress Button not attached!");
		}
    }

	/// <summary>
	/// Hides every button in all three sets, leaving the bar empty.
	/// </summary>
	public void ResetAll()
	{
		button2d.SetActive (false);
		button180.SetActive (false);
		button360.SetActive(false);

		buttonNormal.SetActive (false);
		buttonLeftRight.SetActive (false);
		buttonUpDown.SetActive (false);

		// These fields are already GameObjects, so .gameObject returns the same object and the
		// call acts on the field itself.
		Narrow.gameObject.SetActive(false);
		Enlarge.gameObject.SetActive(false);
        ScreenProgress.gameObject.SetActive(false);
		VolumeUp.gameObject.SetActive(false);
		VolumeDown.gameObject.SetActive(false);
        VolumeProgress.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the projection set is shown. The other two sets are hidden explicitly so the result
	/// does not depend on the previous call.
	/// </summary>
	public void ActiveProjection()
	{
		button2d.SetActive (true);
		button180.SetActive (true);
		button360.SetActive(true);

		buttonNormal.SetActive (false);
		buttonLeftRight.SetActive (false);
		buttonUpDown.SetActive (false);

		Narrow.gameObject.SetActive(false);
		Enlarge.gameObject.SetActive(false);
		ScreenProgress.gameObject.SetActive(false);
		VolumeUp.gameObject.SetActive(false);
		VolumeDown.gameObject.SetActive(false);
        VolumeProgress.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the stereo set is shown, with projection and tool sets hidden.
	/// </summary>
	public void ActiveStereo()
	{
		button2d.SetActive (false);
		button180.SetActive (false);
		button360.SetActive(false);

		buttonNormal.SetActive (true);
		buttonLeftRight.SetActive (true);
		buttonUpDown.SetActive (true);

		Narrow.gameObject.SetActive(false);
		Enlarge.gameObject.SetActive(false);
		ScreenProgress.gameObject.SetActive(false);
		VolumeUp.gameObject.SetActive(false);
		VolumeDown.gameObject.SetActive(false);
		VolumeProgress.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the tool set is shown, with projection and stereo sets hidden.
	/// </summary>
	public void ActivieTool()
	{
		button2d.SetActive (false);
		button180.SetActive (false);
		button360.SetActive(false);

		buttonNormal.SetActive (false);
		buttonLeftRight.SetActive (false);
		buttonUpDown.SetActive (false);

		Narrow.gameObject.SetActive(true);
		Enlarge.gameObject.SetActive(true);
		ScreenProgress.gameObject.SetActive(true);
		VolumeUp.gameObject.SetActive(true);
		VolumeDown.gameObject.SetActive(true);
		VolumeProgress.gameObject.SetActive(true);
	}
}
