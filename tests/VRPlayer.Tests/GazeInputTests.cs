/*
 * Tests the gaze and controller input path on scenes built by InputRig. Covered are gaze
 * fill-and-click timing on VRInteractiveItem targets, VRInput touch, swipe, click, double-click
 * and back events, the page buttons' ring hint, the switch into controller mode when a tracked
 * remote connects, and raycaster setup in the video player scene. Each test first calls
 * World.Reset. It then drives the scene by turning the camera with InputRig.Look, setting OVRInput
 * states and running frames. Results are read from event logs, reticle positions and the progress
 * image's fill amount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.Controller;
using VRPlayer.GUIs;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;
using Xunit;
using Touch = OVRInput.Touch;
using Button = OVRInput.Button;

namespace VRPlayer.Tests
{
    public class GazeInputTests
    {
        /// <summary>
        /// Looks up a named child of the VRCameraUI clone under the scene camera, such as the
        /// GUIProgress ring or the GUIReticle.
        /// </summary>
        private static GameObject CameraUI(BaseScene scene, string name)
        {
            return scene.UsedCamera.transform.Find("VRCameraUI(Clone)/" + name).gameObject;
        }

        private static OVRLaserPointer Laser(BaseScene scene)
        {
            // The laser pointer sits on the GearVrLaser child of the controller prefab under the
            // right hand anchor.
            return scene.UsedCameraHolder.transform.Find("TrackingSpace/RightHandAnchor/GearVRLaserController(Clone)/GearVrLaser").GetComponent<OVRLaserPointer>();
        }

        [Fact]
        public void GazeFillsTheRingThenClicksAndLookingAwayCancels()
        {
            World.Reset();
            MainMenuScene scene = InputRig.Scene();
            // The target is 5 m straight ahead, so the starting gaze hits it.
            VRInteractiveItem item = InputRig.Target("Item", new Vector3(0, 0, 5));
            var log = new List<string>();
            item.OnOver += () => log.Add("over");
            item.OnOut += () => log.Add("out");
            item.OnClick += () => log.Add("click");
            Image ring = CameraUI(scene, "GUIProgress").GetComponent<Image>();
            Transform reticle = CameraUI(scene, "GUIReticle").transform;

            // Waits up to 60 frames for the gaze to register as over.
            World.Until(() => item.IsOver, 60);
            float over = Time.time;
            // The 1 m box centred at z = 5 has its front face at z = 4.5, so the reticle is
            // expected on the hit point there.
            Assert.Equal((Vector3.forward * 4.5f).ToString(), reticle.position.ToString());
            // After 2.8 s of steady gaze there is still no click and the ring reads 0.85 to 0.99,
            // so the full fill takes a little longer.
            World.Until(() => Time.time - over >= 2.8f);
            Assert.DoesNotContain("click", log);
            Assert.InRange(ring.fillAmount, 0.85f, 0.99f);
            // Within 30 more frames the click fires and the ring is full.
            World.Until(() => log.Contains("click"), 30);
            Assert.InRange(ring.fillAmount, 1f, 1.01f);

            Host.RunFrames(10); // the click's Interrupt settles the ring full in the frames after
            // Looking left misses every target: out is logged, the ring empties, and the reticle
            // is expected 10 m along the gaze.
            InputRig.Look(scene, Vector3.left);
            Host.RunFrames();
            Assert.Equal(new[] { "over", "click", "out" }, log);
            Assert.Equal(0f, ring.fillAmount);
            Assert.Equal((Vector3.left * 10f).ToString(), reticle.position.ToString());

            // Sixty frames of gaze are too short to click; after looking away, 240 more frames add
            // only the out event.
            InputRig.Look(scene, Vector3.forward);
            Host.RunFrames(60);
            InputRig.Look(scene, Vector3.left);
            Host.RunFrames(240);
            Assert.Equal(new[] { "over", "click", "out", "over", "out" }, log);
            Assert.Equal(0f, ring.fillAmount);

            // A second target 5 m to the right, reached by turning the gaze directly from the
            // first.
            InputRig.Target("Next", new Vector3(5, 0, 0)).OnClick += () => log.Add("next click");
            InputRig.Look(scene, Vector3.forward);
            Host.RunFrames(60);
            InputRig.Look(scene, Vector3.right); // straight on to the next target: its ring fills anew and ends full
            // The new target's ring fills from empty, so up to 200 frames are allowed for its
            // click.
            World.Until(() => log.Contains("next click"), 200);
            Assert.InRange(ring.fillAmount, 1f, 1.01f);
        }

        [Fact]
        public void TouchpadSwipeLeftAndBackKeys()
        {
            World.Reset();
            VRInput input = InputRig.Scene().UsedVRInput;
            var log = new List<string>();
            input.OnTouchDown += () => log.Add("touch down");
            input.OnTouchUp += () => log.Add("touch up");
            input.OnSwipeHorizontal += x => log.Add("horizontal " + x.ToString("0.0"));
            input.OnSwipe += d => log.Add("swipe " + d);
            input.OnPressDown += () => log.Add("press down");
            input.OnPressUp += () => log.Add("press up");
            input.OnClick += () => log.Add("click");
            input.OnDoubleClick += () => log.Add("double click");
            input.OnHandleBack += () => log.Add("handle back");
            input.OnPhonePhysicsBack += () => log.Add("phone back");
            // Thirty frames let the scene settle before input starts.
            Host.RunFrames(30);

            // Touching at padX 0.6 and then at 0.2 gives a horizontal delta of 0.2 − 0.6 = −0.4.
            // Releasing with the Left button held then logs touch up and a LEFT swipe. The
            // expected log holds that delta twice.
            InputRig.Controller(touches: Touch.PrimaryTouchpad, padX: 0.6f);
            InputRig.Controller(touches: Touch.PrimaryTouchpad, padX: 0.2f);
            InputRig.Controller(buttons: Button.Left, padX: 0.2f);
            Assert.Equal(new[] { "touch down", "horizontal -0.4", "horizontal -0.4", "touch up", "swipe LEFT" }, log);

            log.Clear();
            Host.RunFrames(30);
            // The controller's Back button raises handle back; Escape, sent through the key
            // argument, raises phone back.
            InputRig.Controller(Button.Back);
            InputRig.Controller();
            Host.RunFrames(1, KeyCode.Escape);
            Assert.Equal(new[] { "handle back", "phone back" }, log);
        }

        [Fact]
        public void PageButtonsSwitchTheHintRingAndRaiseThePageEvents()
        {
            World.Reset();
            MainMenuScene scene = InputRig.Scene();
            var log = new List<string>();
            scene.OnPrepareNextPage += () => log.Add("next");
            scene.OnPreparePrevPage += () => log.Add("prev");
            scene.OnPreparePageOut += () => log.Add("out");
            CylinderListController list = scene.cylinderListController;
            // The setup callback adds and wires the page button while the target is still
            // inactive, so the button wakes with its list and page controller already set.
            InputRig.Target("NextPage", new Vector3(5, 0, 0), go =>
            {
                var button = go.AddComponent<NextPageButton>();
                button.cylinderListController = list;
                button.pageController = list.pageController;
            });
            InputRig.Target("PrePage", new Vector3(-5, 0, 0), go => go.AddComponent<PrePageButton>().cylinderListController = list);
            // An ordinary target straight ahead, used last to check that leaving the page buttons
            // for a plain item raises out again.
            InputRig.Target("Item", new Vector3(0, 0, 5)).OnClick += () => { };
            Transform ringUI = scene.UsedCamera.transform.Find("Ring Progress(Clone)");
            GameObject guiProgress = CameraUI(scene, "GUIProgress");
            // Starting the gaze on empty space means the first page event comes from turning onto
            // NextPage.
            InputRig.Look(scene, Vector3.up);
            Host.RunFrames(30);

            // Gazing at NextPage raises next and shows the ring with only the next arrow. It hides
            // GUIProgress and the reticle and swaps the circular progress image to the ring's
            // Progress image. After 30 frames that image reads 0.1 to 0.2.
            InputRig.Look(scene, Vector3.right);
            Host.RunFrames(30);
            Assert.Equal(new[] { "next" }, log);
            Assert.True(ringUI.gameObject.activeSelf);
            Assert.False(guiProgress.activeSelf || CameraUI(scene, "GUIReticle").activeSelf);
            Assert.True(ringUI.Find("Next Page Arrow").gameObject.activeSelf);
            Assert.False(ringUI.Find("Prev Page Arrow").gameObject.activeSelf);
            Assert.Same(ringUI.Find("Progress").GetComponent<Image>(), scene.UsedCircularProgress.m_Image);
            Assert.InRange(scene.UsedCircularProgress.m_Image.fillAmount, 0.1f, 0.2f);

            // Turning straight from NextPage to PrePage raises prev with no out between, and only
            // the prev arrow shows.
            InputRig.Look(scene, Vector3.left);
            Host.RunFrames();
            Assert.Equal(new[] { "next", "prev" }, log);
            Assert.False(ringUI.Find("Next Page Arrow").gameObject.activeSelf);
            Assert.True(ringUI.Find("Prev Page Arrow").gameObject.activeSelf);

            // Looking away raises out, hides the ring and hands the progress image back to
            // GUIProgress.
            InputRig.Look(scene, Vector3.up);
            Host.RunFrames();
            Assert.Equal(new[] { "next", "prev", "out" }, log);
            Assert.False(ringUI.gameObject.activeSelf);
            Assert.True(guiProgress.activeSelf);
            Assert.Same(guiProgress.GetComponent<Image>(), scene.UsedCircularProgress.m_Image);

            // Turning onto the plain item raises out a second time.
            InputRig.Look(scene, Vector3.forward);
            Host.RunFrames();
            Assert.Equal(new[] { "next", "prev", "out", "out" }, log);
        }

        [Fact]
        public void TouchpadReleasesWithinTheWindowDoubleClickOthersClick()
        {
            World.Reset();
            VRInput input = InputRig.Scene().UsedVRInput;
            var log = new List<string>();
            input.OnClick += () => log.Add("click");
            input.OnDoubleClick += () => log.Add("double");
            Host.RunFrames(30);

            // Two taps 22 frames apart count as two clicks, while a third tap 10 frames after the
            // second is logged as a double. The double-click window therefore lies between those
            // two gaps.
            InputRig.Controller(Button.PrimaryTouchpad);
            InputRig.Controller();
            Host.RunFrames(22);
            InputRig.Controller(Button.PrimaryTouchpad);
            InputRig.Controller();
            Host.RunFrames(10);
            InputRig.Controller(Button.PrimaryTouchpad);
            InputRig.Controller();
            Assert.Equal(new[] { "click", "click", "double" }, log);

            Host.RunFrames(30);
            // A press that ends while Left and the trigger take turns held logs one click; the
            // touchpad tap right after is logged as a plain click, not a double.
            InputRig.Controller(Button.PrimaryTouchpad);
            InputRig.Controller(Button.Left);
            InputRig.Controller(Button.PrimaryIndexTrigger);
            InputRig.Controller();
            InputRig.Controller(Button.PrimaryTouchpad);
            InputRig.Controller();
            Assert.Equal(new[] { "click", "click", "double", "click", "click" }, log);
        }

        [Fact]
        public void ControllerModeOnConnectStillsTheReticleAndTheControllerFollows()
        {
            World.Reset();
            MainMenuScene scene = InputRig.Scene();
            InputRig.Target("Item", new Vector3(0, 0, 5));
            Transform reticle = CameraUI(scene, "GUIReticle").transform;
            // In gaze mode the laser's reticle distance is 3.5.
            Assert.Equal(3.5f, Laser(scene).maxReticleDistance);
            var controller = new GameObject("MiController");
            // The object stays inactive until every component is set, so MiController wakes with
            // vrScene already assigned and the remote type chosen.
            controller.SetActive(false);
            controller.AddComponent<OVRGearVrController>().m_controller = OVRInput.Controller.RTrackedRemote;
            controller.AddComponent<AutoHide>().AutoHideTime = 1f;
            controller.AddComponent<MiController>().vrScene = scene;
            GameObject model = World.Child(controller, "Model");
            controller.SetActive(true);
            var modes = new List<int>();
            // Both events feed the same list; the test expects 1 when the handle can be used and
            // −1 when it cannot.
            HandleController.Instance.OnHandleCanBeUsed += modes.Add;
            HandleController.Instance.OnHandleNotBeUsed += modes.Add;
            Host.RunFrames(30);
            // Before any remote connects, the reticle still sits on the target's face at z = 4.5.
            Assert.Equal(4.5f, reticle.position.z, 3);

            Quaternion turn = Quaternion.Euler(0, 30, 0);
            // Connecting the right remote, turned 30° about y, switches to handle mode, saves
            // SETTING_INTERACTION as 1 and gives the controller object the remote's rotation.
            InputRig.Controller(new OVRInput.State { connected = OVRInput.Controller.RTrackedRemote, rotation = turn });
            Host.RunFrames();
            Assert.True(HandleController.Instance.IsUseHandle);
            Assert.Equal(1, PlayerPrefs.GetInt("SETTING_INTERACTION"));
            Assert.True(controller.transform.rotation == turn);
            // In controller mode, turning the head leaves the reticle's local position unchanged.
            Vector3 still = reticle.localPosition;
            InputRig.Look(scene, Vector3.left);
            Host.RunFrames(70);
            Assert.Equal(still, reticle.localPosition);
            // With AutoHideTime at 1 s, the model is hidden after 70 frames; a state with nonzero
            // velocity shows it again within the same frame.
            Assert.False(model.activeSelf);
            InputRig.Controller(new OVRInput.State { connected = OVRInput.Controller.RTrackedRemote, rotation = turn, velocity = Vector3.up });
            Assert.True(model.activeSelf);

            // Disconnecting returns to gaze mode; the head still looks left, so the reticle is
            // expected at x = −10.
            InputRig.Controller(new OVRInput.State());
            Host.RunFrames();
            Assert.False(HandleController.Instance.IsUseHandle);
            Assert.Equal(-10f, reticle.position.x, 3);
            // With the setting at 0, connecting the left remote does not switch to handle mode.
            PlayerPrefs.SetInt("SETTING_INTERACTION", 0);
            InputRig.Controller(new OVRInput.State { connected = OVRInput.Controller.LTrackedRemote });
            Host.RunFrames();
            Assert.False(HandleController.Instance.IsUseHandle);
            // Only the values 1 and −1 were raised, and the last was −1.
            Assert.Equal(new[] { 1, -1 }, modes.Distinct());
            Assert.Equal(-1, modes.Last());
        }

        [Fact]
        public void ControllerInUseAtStartThenDroppedLeavesTheReticleItsColour()
        {
            World.Reset();
            // The setting and a connected remote are in place before Build, so the scene starts in
            // controller mode; dropping the remote then must leave the reticle's colour as it was.
            PlayerPrefs.SetInt("SETTING_INTERACTION", 1);
            MainMenuBuilder.Media();
            OVRInput.SetState(new OVRInput.State { connected = OVRInput.Controller.RTrackedRemote });
            Image reticle = CameraUI(MainMenuBuilder.Build().Scene, "GUIReticle").GetComponent<Image>();
            Color shown = reticle.color;
            Host.RunFrames(30);
            InputRig.Controller(new OVRInput.State());
            Assert.Equal(shown, reticle.color);
        }

        [Fact]
        public void RigRaycastersFollowTheHeadAndTheController()
        {
            World.Reset("VideoPlayer");
            Player.Library(Player.Video("a.mp4", 20));
            VideoPlayScene scene = Player.Build().Scene;
            // A screen target 5 m ahead carrying VRSampleInteractiveItem, so its IsOver can be
            // read.
            var screen = InputRig.Target("Screen", new Vector3(0, 0, 5), go => go.AddComponent<VRSampleInteractiveItem>())
                .GetComponent<VRSampleInteractiveItem>();
            // The laser is set up while its object is inactive, so it wakes with its material set.
            GameObject hand = World.Child(scene.UsedCameraHolder.transform.Find("TrackingSpace/RightHandAnchor").gameObject, "Laser");
            hand.SetActive(false);
            hand.AddComponent<VRControllerLaser>().laserMaterial = new Material(Shader.Find("Standard"));
            hand.SetActive(true);
            // A second VRDeviceManager is created; the test expects only the first to remain as
            // Instance and the duplicate's object to be destroyed. Unity's overloaded == makes a
            // destroyed object compare equal to null.
            var devices = new GameObject("VRDeviceManager", typeof(VRDeviceManager)).GetComponent<VRDeviceManager>();
            var duplicate = new GameObject("VRDeviceManager", typeof(VRDeviceManager));
            Host.RunFrames(2);
            // The laser reaches 5.9. The cylinder spans the 4.5 m to the screen face, with the
            // sphere shown at the hit.
            Assert.Equal(5.9f, Laser(scene).maxLaserDistance);
            Assert.True(screen.IsOver);
            Assert.Equal(4.5f, hand.transform.Find("Cylinder").localScale.z, 3);
            Assert.True(hand.transform.Find("Sphere").gameObject.activeSelf);
            Assert.Same(devices, VRDeviceManager.Instance);
            Assert.Equal(1.4f, UnityEngine.VR.VRSettings.renderScale);
            Assert.True(duplicate == null);

            // Once both head and hand point left, nothing is hit: the cylinder stretches to 100
            // and the sphere is hidden.
            InputRig.Look(scene, Vector3.left);
            hand.transform.rotation = Quaternion.LookRotation(Vector3.left);
            Host.RunFrames();
            Assert.False(screen.IsOver);
            Assert.Equal(100f, hand.transform.Find("Cylinder").localScale.z, 3);
            Assert.False(hand.transform.Find("Sphere").gameObject.activeSelf);
        }
    }
}
