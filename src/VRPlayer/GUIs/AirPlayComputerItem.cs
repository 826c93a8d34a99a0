/*
 * Shows one discovered streaming computer as a list row. On enable it resets to blank and
 * transparent and listens for clicks. The owning controller sets Device and Ttl and starts
 * GetAndDisplayServerName, which fetches the server's JSON config from Device.Location and shows
 * its server name. Until a name arrives, Update falls back to the host part of the location. A
 * fade raises opacity toward 0.6. After that, Update holds the alpha at 1 for a selected row and
 * at 0.6 otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using VRStandardAssets.Utils;
using Fabric.Answers;
using VRPlayer.Utils;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;

namespace VRPlayer.GUIs
{
    [RequireComponent(typeof(VRInteractiveItem))]
    public class AirPlayComputerItem : MonoBehaviour
    {
        /// <summary>
        /// The controller resets Ttl to this plus one whenever a discovery report contains the
        /// device, then subtracts one per report, so a refreshed row outlives five reports that
        /// miss it.
        /// </summary>
        public const int DefaultTtl = 5;
        public RawImage icon;
        public Text text;
        /// <summary>
        /// Set by the controller's click handler and by its auto-select; Update reads it every
        /// frame to pick the alpha.
        /// </summary>
        public bool isSelected;
        private VRInteractiveItem vrInteractiveItem;
        private float opacity;
        private bool isFadedIn = false;
        /// <summary>
        /// Raised after isSelected has been toggled. The controller's handler then deselects every
        /// row and selects this one, so a click always leaves this row selected.
        /// </summary>
        public event Action OnClick;
        private LocalStreamingServerConfig config;
        private const float FadeInSpeed = 2.0f;
        public AirPlayDevice Device { get; set; }
        public int Ttl { get; set; }

        private void OnEnable()
        {
            // Clearing text and opacity makes Update take the name-fallback branch on the first
            // frame, and the row starts invisible.
            this.isFadedIn = false;
            this.isSelected = false;
            this.text.text = string.Empty;
            this.opacity = 0.0f;
            vrInteractiveItem = GetComponent<VRInteractiveItem>();
            vrInteractiveItem.OnClick += HandleClick;
            UIUtils.SetRawImageAlpha(icon, opacity);
            UIUtils.SetTextAlpha(text, opacity);
        }

        private void OnDisable()
        {
            vrInteractiveItem.OnClick -= HandleClick;
        }

        private void HandleClick()
        {
            isSelected = !isSelected;
            if (OnClick != null)
            {
                OnClick();
            }
        }

        public IEnumerator GetAndDisplayServerName()
        {
            Uri location = new Uri(Device.Location);
            WWW www = new WWW(location.AbsoluteUri);
            yield return www;
            // A failed request only logs. The row keeps whatever name Update already filled in
            // from the location host.
            if (String.IsNullOrEmpty(www.error))
            {
                this.config = LocalStreamingServerConfig.CreateFromJSON(www.text);
                this.text.text = this.config.serverName;
                StartCoroutine(FadeIn());
            } else {
                Debug.Log(www.error);
            }
            www.Dispose();
            yield break;
        }

        public IEnumerator FadeIn()
        {
            // The guard keeps the repeated calls from Update and GetAndDisplayServerName from
            // running several fades at once.
            if (this.isFadedIn) {
                yield break;
            }
            this.isFadedIn = true;
            // Opacity grows by 2 per second, so it goes from 0 to 0.6 in about 0.3 s. At 60 fps
            // that is about 0.033 per frame, or roughly 18 frames.
            while (this.opacity < 0.6f)
            {
                this.opacity += FadeInSpeed * Time.deltaTime;
                UIUtils.SetRawImageAlpha(this.icon, this.opacity);
                UIUtils.SetTextAlpha(this.text, this.opacity);
                yield return null;
            }
            yield break;
        }

        private void Update()
        {
            // Text is empty only after OnEnable or after a failed URI parse, so this fills a name
            // before the config fetch completes.
            if (this.text.text == string.Empty)
            {
                if (this.config != null)
                {
                    this.text.text = this.config.serverName;
                }
                else {
                    try
                    {
                        this.text.text = new Uri(this.Device.Location).Host;
                    }
                    catch (UriFormatException e)
                    {
                        string eventName = "AirplayComputerItemParseError";
                        var dict = new Dictionary<string, object>();
                        dict.Add("ErrorMessage", e);
                        dict.Add("UriString", this.Device.Location);
                        Answers.LogCustom(eventName, dict);
                        // The text stays empty, so this branch runs again on the next frame.
                        this.text.text = string.Empty;
                    }
                }

                StartCoroutine(FadeIn());
            }

            if (this.isSelected)
            {
                UIUtils.SetRawImageAlpha(icon, 1f);
                UIUtils.SetTextAlpha(text, 1f);
            } else {
                UIUtils.SetRawImageAlpha(icon, 0.6f);
                UIUtils.SetTextAlpha(text, 0.6f);
            }
        }
    }
}
