using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRStandardAssets.Utils;

namespace VRPlayer.Tests
{
    /// <summary>
    /// The subtitle and track parts of the VideoPlayer scene: the extend panel (1 m above the control
    /// row, its list growing downwards, the Subtitles and Tracks tabs and Back on its left), the
    /// "Track" controller, and the CC and track buttons in the control row.
    /// </summary>
    public partial class Player
    {
        public TrackController Tracks;
        public TrackButton TrackButton;
        public CCButton CC;
        public SubtitleSelectButton SubtitleTab;
        public TrackSelectButton TrackTab;
        public ExtendBackButton Back;

        public VideoExtendPanelUI ExtendPanel
        {
            get { return Subtitles.extendPanelUI; }
        }

        /// <summary>The list items that the extend canvas has made so far, top first.</summary>
        public ExtendListItem[] ListItems
        {
            get { return Subtitles.subtitleCanvas.GetComponentsInChildren<ExtendListItem>().ToArray(); }
        }

        private void BuildExtend(GameObject v, GameObject ui)
        {
            VideoExtendPanelUI extend = Subtitles.extendPanelUI;
            GameObject panel = extend.gameObject;
            panel.transform.localPosition = new Vector3(0, 1, 3);
            extend.container = Make("Container", panel);
            extend.extendTitle = Add<Text>("Extend Title", panel);
            ExtendCanvas canvas = extend.extendCanvas;
            canvas.scrollCanvasGroup = Add<CanvasGroup>("Scroll", canvas.gameObject);
            canvas.scrollbarImage = Add<Image>("Scrollbar", canvas.scrollCanvasGroup.gameObject, true, typeof(RectTransform));
            canvas.listItemPrefab = ListItemPrefab();

            Subtitles.subtitleButton.gameObject.AddComponent<CanvasGroup>();
            CC = Button<CCButton>("CC Button", ui);
            CC.VideoControllerUI = ControllerUI;
            CC.SubtitleController = Subtitles;
            CC.VideoPlayController = Controller;

            Tracks = Add<TrackController>("Track", v);
            TrackButton = Button<TrackButton>("Track Button", ui);
            TrackButton.gameObject.AddComponent<CanvasGroup>();
            TrackButton.trackController = Tracks;
            Tracks.trackButton = TrackButton;
            Tracks.videoPlayController = Controller;
            Tracks.extendPanelUI = extend;

            SubtitleTab = PanelButton<SubtitleSelectButton>("Subtitle Select Button", panel, 0.2f);
            TrackTab = PanelButton<TrackSelectButton>("Track Select Button", panel, 0f);
            SubtitleTab.SubtitleController = Subtitles;
            TrackTab.TrackController = Tracks;
            SubtitleTab.CCBackground = TrackTab.CCBackground = Make("CC Background", SubtitleTab.gameObject);
            SubtitleTab.TrackBackground = TrackTab.TrackBackground = Make("Track Background", TrackTab.gameObject, false);
            Back = PanelButton<ExtendBackButton>("Extend Back Button", panel, -0.2f);
            Back.extendPanel = panel;
            Back.videoPlayController = Controller;
            Back.VideoPlayControllerUI = ControllerUI;
        }

        // A gaze target on the panel's left, at height y.
        private static T PanelButton<T>(string name, GameObject panel, float y) where T : Component
        {
            T button = Item<T>(name, panel, 0, 0.4f, 0.15f);
            button.transform.localPosition = new Vector3(-1, y, 0);
            return button;
        }

        // A sleeping root that the extend canvas copies: name, notice and selected mark, and a unit
        // collider on a root scaled to a thin bar.
        private static ExtendListItem ListItemPrefab()
        {
            var prefab = new GameObject("Extend List Item", typeof(BoxCollider));
            prefab.SetActive(false);
            prefab.transform.localScale = new Vector3(1.2f, 0.08f, 0.01f);
            var item = prefab.AddComponent<ExtendListItem>();
            item.nameText = Add<Text>("Name", prefab);
            item.notice = Make("Notice", prefab, false);
            item.select = Make("Select", prefab, false);
            return item;
        }
    }
}
