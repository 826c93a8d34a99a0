/*
 * Drives a gaze-clickable volume bar from the device's stream volume. Each frame PostStart reads
 * the maximum and current volume, mirrors the current value into the VOLUME_VALUE preference,
 * redraws the fill and moves the hint to the gaze point. A click sets the stream volume in
 * proportion to the click position.
 */
using PluginUtils;
using UnityEngine;
using VRStandardAssets.Utils;
using VRPlayer.MedaiPlayer;

namespace VRPlayer.GUIs
{
    [RequireComponent(typeof(VRVideoGUIInteractiveItem))]
    public class VideoVolumeProgress : BaseProgressBar
    {
        private int maxVolume;
        
        protected override void PostStart()
        {
            maxVolume = VolumeUtil.getStreamMaxVolume();
            float volume = PlayerPrefs.GetFloat("VOLUME_VALUE");
            int nativeAudioVolume = VolumeUtil.getStreamVolume();
            if (nativeAudioVolume >= volume || nativeAudioVolume <= volume || volume > maxVolume)
            {
                volume = nativeAudioVolume;
                PlayerPrefs.SetFloat("VOLUME_VALUE", volume);
                
                // The fill is the volume divided by the maximum; with 7 of 15 it is about 0.47.
                progressBarImage.fillAmount = (volume / maxVolume);
            }
            if (vrInteractiveItem.IsOver)
            {
                this.hint.gameObject.SetActive(true);
                Vector3 pos = this.transform.InverseTransformPoint(videoPlayScene.UsedVREyeRaycaster.CurrentInteractibleLocation);
                // The gaze hit is converted to bar space, and only its x is kept, so the hint
                // slides along the bar.
                this.hint.transform.localPosition = new Vector3(pos.x, 0f, 0f);
            }
            else
            {
                this.hint.gameObject.SetActive(false);
            }
        }

        private void Update()
        {
            PostStart();
        }

        protected override void ProcessClick(float progress)
        {
            // Truncates toward zero, so with a maximum of 15 a click at 0.5 gives 7. This relies
            // on maxVolume set by PostStart.
            int volume = (int) (maxVolume * progress);
            VolumeUtil.setStreamVolume(volume);
            PlayerPrefs.SetFloat("VOLUME_VALUE", volume);
            Umeng.Event("unity_volume");
        }
    }
}
