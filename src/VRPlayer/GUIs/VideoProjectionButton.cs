/*
 * Carries the projection type that a projection button applies when clicked.
 */
using UnityEngine;
using VRPlayer.Constants;
using VRPlayer.Utils;
using VRPlayer.GUIs;
using UnityEngine.UI;

namespace VRPlayer.GUIs
{
	public class VideoProjectionButton :MonoBehaviour {

	
		public  VideoProjectionType ProjectionType;
	}
}
