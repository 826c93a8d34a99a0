using System;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.GUIs;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The Settings panel of the MainMenu scene, the NoviceHelp (tutorial) scene and the toast, with
    /// their inspector fields, by the names the scripts look up.
    /// </summary>
    public static class SettingsAndTutorialBuilder
    {
        /// <summary>
        /// The Settings panel under the navigation bar's "Setting Area" of a built MainMenu: the
        /// version and interaction rows, three switches (a circle that slides) and the tutorial entry.
        /// Add it before the first frame, as the scene holds it from the start.
        /// </summary>
        public static SettingController Settings(MainMenuBuilder m)
        {
            GameObject o = World.Child(m.NavBar.settingArea, "Settings");
            o.SetActive(false);
            SettingController s = o.AddComponent<SettingController>();
            s.mainMenuScene = m.Scene;
            s.versionItem = World.Child(o, "Version");
            s.versionText = Text(s.versionItem, "Text");
            s.interactionItem = World.Child(o, "Interaction");
            s.interactionText = Text(s.interactionItem, "Text");
            s.interactionButton = Switch(s.interactionItem);
            GameObject recognize = World.Child(o, "Auto Recognize");
            s.autoRecognizeVideoText = Text(recognize, "Text");
            s.autoRecognizeVideoButton = Switch(recognize);
            GameObject subtitle = World.Child(o, "PC Subtitle");
            s.subtitleText = Text(subtitle, "Text");
            s.subtitleButton = Switch(subtitle);
            GameObject novice = World.Child(o, "Novice Help");
            s.noviceHelperText = Text(novice, "Text");
            s.noviceHelperButton = World.Child(novice, "Enter", typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
            s.enterText = Text(s.noviceHelperButton.gameObject, "Text");
            s.PCHintItem = World.Child(o, "PC Hint");
            s.pcHintText = Text(s.PCHintItem, "Text");
            s.pcHintSmallText = Text(s.PCHintItem, "Small Text");
            o.SetActive(true);
            return s;
        }

        private static SwitchButton Switch(GameObject row)
        {
            SwitchButton button = World.Child(row, "Switch", typeof(VRInteractiveItem)).AddComponent<SwitchButton>();
            button.circle = World.Child(button.gameObject, "Circle", typeof(RawImage)).GetComponent<RawImage>();
            return button;
        }

        /// <summary>
        /// The NoviceHelp scene: "Novice Help Scene" (the scene root) and "Novice Help" with
        /// NoviceHelpController: step 1 (hint, next button, a hand sliding up from y -0.5), step 2
        /// (hint and the video tile, hidden until the tutorial video is known), skip and progress.
        /// </summary>
        public static NoviceHelpController Tutorial()
        {
            var root = new GameObject("Novice Help Scene");
            root.SetActive(false);
            NoviceHelpScene scene = root.AddComponent<NoviceHelpScene>();
            var o = new GameObject("Novice Help");
            o.SetActive(false);
            NoviceHelpController c = o.AddComponent<NoviceHelpController>();
            c.scene = scene;
            c.setup1 = World.Child(o, "Setup 1");
            c.setup1HintText = Text(c.setup1, "Hint");
            c.nextSetupVrItem = World.Child(c.setup1, "Next", typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
            c.nextText = Text(c.nextSetupVrItem.gameObject, "Text");
            GameObject hand = World.Child(c.setup1, "Hand");
            hand.transform.position = new Vector3(0f, -0.5f, 2f);
            hand.AddComponent<NUXHandMoveAnimation>().m_Direction = NUXHandMoveDirection.Y;
            c.setup2 = World.Child(o, "Setup 2");
            c.setup2.SetActive(false);
            c.setup2HintText = Text(c.setup2, "Hint");
            c.videoItem = MainMenuBuilder.VideoItem(c.setup2);
            c.videoItem.playButtonScript.IsMainMenu = false;
            c.videoItem.GetComponent<BoxCollider>().enabled = false;
            c.videoItem.gameObject.SetActive(false);
            c.skipSetupVrItem = World.Child(o, "Skip", typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
            c.skipText = Text(c.skipSetupVrItem.gameObject, "Text");
            c.progress = World.Child(o, "Progress");
            c.progressHint = Text(c.progress, "Text");
            root.SetActive(true);
            o.SetActive(true);
            return c;
        }

        /// <summary>The toast: a hidden canvas group with its text.</summary>
        public static ToastController Toast()
        {
            var o = new GameObject("Toast", typeof(CanvasGroup));
            o.SetActive(false);
            o.GetComponent<CanvasGroup>().alpha = 0f;
            Text(o, "Text");
            ToastController toast = o.AddComponent<ToastController>();
            o.SetActive(true);
            return toast;
        }

        public static Text Text(GameObject parent, string name)
        {
            return World.Child(parent, name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        }
    }
}
