/*
 * Returns from the VR play settings menu to the main video controller menu when its interactive
 * item is clicked. Before switching, it snapshots the current mirror, eye-swap and single-eye
 * flags and the current video's render type into a string map, then sends that map as the
 * "unity_vrsetting_final" event. VRPlayButton performs the opposite switch on the same pair of UI
 * objects and the same IsSecondMenu flag.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;
using PluginUtils;
using System.Collections.Generic;

namespace VRPlayer.GUIs
{
	public class VRPlayBackButton : MonoBehaviour
	{			
		//cache the controller
		public GameObject VideoPlayerControllerUI;
		public GameObject VRPlayControllerUI;
		public VideoPlayController VideoPlayController;

		private VRVideoGUIInteractiveItem interactive;

		/// <summary>
		/// Holds one value per reported setting. The keys are fixed in Awake and are only
		/// overwritten afterwards, so every event carries the same five keys.
		/// </summary>
		private Dictionary<string, string> map;
		
		//validate the field
		private void Awake ()
		{
			if(VideoPlayerControllerUI == null)
			{
				throw new MissingComponentException("videoPlayerControllerUI not attached");
			}
			
			if(VRPlayControllerUI == null){
				throw new MissingComponentException("VRPlayControllerUI not attached");
			}			
			
			interactive = GetComponent<VRVideoGUIInteractiveItem>();

			map = new Dictionary<string, string> ();
			map.Add("mirror_value", "normal");
			map.Add("swap_value", "normal");
			map.Add("single_value", "normal");
			map.Add("play_mode", "3D");
			map.Add("video_mode", "normal");
		}
		
		//bind event
		private void OnEnable ()
		{
			interactive.OnClick += ShowVideoPlayerControllerUI;
		}
		
		//release resource
		private void OnDisable ()
		{
			interactive.OnClick -= ShowVideoPlayerControllerUI;
		}
		
		//release resource
		private void OnDestroy ()
		{
			map.Clear ();
			map = null;
		}
		
		//handle the event
		public void ShowVideoPlayerControllerUI ()
		{
			map["mirror_value"] = (MirrorButton.IsMirror) ? "mirror" : "normal";
			map["swap_value"] = (SwapEyeButton.IsNowSwaped) ? "swap" : "normal";
			map["single_value"] = (SingleEyeButton.IsNowSingle) ? "single" : "normal";
			// If the render type matches none of the three checks, play_mode keeps the value it
			// held from Awake or from the previous click.
			if(VRPlayer.Constants.VideoRenderType.Is2DRenderType(VideoPlayController.CurrentVideo.RenderType))
			{
				map["play_mode"] = "3D";
			}
			else if(VRPlayer.Constants.VideoRenderType.Is180RenderType(VideoPlayController.CurrentVideo.RenderType))
			{
				map["play_mode"] = "180";
			}
			else if(VRPlayer.Constants.VideoRenderType.Is360RenderType(VideoPlayController.CurrentVideo.RenderType))
			{
				map["play_mode"] = "360";
			}
			
			// Stereo layout comes from exact string matches. For example, "panoramic_stereo_ou"
			// gives OU, and any string not listed falls through to normal.
			bool isVideoSBS =
				VideoPlayController.CurrentVideo.RenderType == "one_eighty_stereo_sbs" ||
					VideoPlayController.CurrentVideo.RenderType == "panoramic_stereo_sbs" ||
					VideoPlayController.CurrentVideo.RenderType == "stereo_sbs";
			
			bool isVideoOU =
				VideoPlayController.CurrentVideo.RenderType == "panoramic_stereo_ou" ||
					VideoPlayController.CurrentVideo.RenderType == "stereo_ou" ||
					VideoPlayController.CurrentVideo.RenderType == "one_eighty_stereo_ou";
			
			if(isVideoSBS)
			{
				map["video_mode"] = "SBS";
			}
			else if(isVideoOU)
			{
				map["video_mode"] = "OU";
			}
			else
			{
				map["video_mode"] = "normal";
			}
			
			
			PluginUtils.Umeng.Event ("unity_vrsetting_final", map);
			
			// This reverses VRPlayButton: it shows the main controller UI, hides the VR play UI
			// and clears IsSecondMenu, which VRPlayButton sets.
			VideoPlayerControllerUI.SetActive (true);
			VRPlayControllerUI.SetActive (false);
			
			VideoPlayController.IsSecondMenu = false;
			
			VideoControllerUIStateWrapper.Instance.ActivateUIInteractive ();
		}
	}
}
