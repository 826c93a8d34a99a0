/*
 * Drives the in-video player view through the Player test driver and checks the resulting scene
 * state. Each test opens the shared video with Player.PlayView, presses on-screen controls, and
 * pumps frames with World.Until or Host.RunFrames. It then checks which renderer objects are
 * active, screen transforms, material parameters, PlayerPrefs entries, the skybox and the
 * OVRCameraRig flags. Static helpers split a render-type string into its projection and stereo
 * axes, compare a screen's scale to three decimals, and sample a distance map at the two ends of
 * its bar.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.Constants;
using VRPlayer.DataModels;
using VRPlayer.GUIs;
using VRPlayer.i18n;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using Xunit;
using static VRPlayer.GUIs.VideoScreenProgress;

namespace VRPlayer.Tests
{
    public class PlayerViewTests
    {
        /// <summary>
        /// Computed once and shared by every test here that opens the player view; later tests read
        /// its dimensions (64x48) through the screen shape assertions.
        /// </summary>
        private static readonly string A = Player.Video("a.mp4", 20);

        [Fact]
        public void SideBySideOnA360VideoIsSavedAndShownWithTheStereoCamera()
        {
            Player p = Player.PlayView(A);
            VideoPlayController c = p.Controller;
            BaseVideoMedia video = c.CurrentVideo;
            // A freshly opened video starts mono, so the stereo camera is off before any press.
            Assert.False(c.stereoCamera.activeSelf);
            p.ShowControls();
            // The order matters: 360 sets only the projection axis and LeftRight then sets only
            // the stereo axis, which together give "panoramic_stereo_sbs".
            p.Press(p.P360);
            p.Press(p.LeftRight);
            // Renderer objects switch over later frames, so the test polls with a limit of 20
            // instead of asserting right after the press.
            World.Until(() => c.panoramicStereoRendererSBS.activeSelf && !c.panoramicRenderer.activeSelf && !c.monoRenderer.activeSelf, 20);
            Assert.Equal("panoramic_stereo_sbs", PlayerPrefs.GetString(video.RenderTypeHashCode));
            Assert.True(c.stereoCamera.activeSelf);
            Assert.True(c.videoProjectionPanel.Label360.activeSelf);
            Assert.True(c.videoStereoPanel.leftRightIcon.activeSelf);
            // The selected stereo button is drawn at full alpha and the unselected Normal button
            // at half.
            Assert.Equal((1f, 0.5f), (p.LeftRight.m_CanvasGroup.alpha, p.Normal.m_CanvasGroup.alpha));
            // The lock button is hidden while a 360 renderer is active; it comes back once the
            // video returns to 2D.
            Assert.False(c.lockButtons[0].activeSelf);

            // Pressing 2D replaces only the projection, so the left-right stereo survives and the
            // type becomes STEREO_SBS.
            p.Press(p.P2D);
            World.Until(() => c.stereoRenderer.activeSelf && !c.panoramicStereoRendererSBS.activeSelf, 20);
            Assert.Equal(VideoRenderType.STEREO_SBS, video.RenderType);
            Assert.True(c.lockButtons[0].activeSelf);
            // Normal clears the stereo axis, which brings back the mono renderer and turns the
            // stereo camera off again.
            p.Press(p.Normal);
            World.Until(() => c.monoRenderer.activeSelf && !c.stereoRenderer.activeSelf && !c.stereoCamera.activeSelf, 20);
        }

        private static VideoProjectionType Projection(string type)
        {
            // Checks 180 before 360; any type matching neither, such as "stereo_ou", maps to NONE.
            return VideoRenderType.Is180RenderType(type) ? VideoProjectionType._180 : VideoRenderType.Is360RenderType(type) ? VideoProjectionType._360 : VideoProjectionType.NONE;
        }

        private static VideoStereoType Stereo(string type)
        {
            // Reads the stereo axis from the suffix alone: "panoramic_stereo_ou" gives UpDown and
            // "mono" gives NONE.
            return type.EndsWith("_sbs") ? VideoStereoType.LeftRight : type.EndsWith("_ou") ? VideoStereoType.UpDown : VideoStereoType.NONE;
        }

        [Fact]
        public void ProjectionAndStereoEachChangeOneAxisOfTheSavedRenderType()
        {
            World.Reset();
            // The nine valid render types, every pairing of three projections with three stereo
            // modes.
            string[] all = { "mono", "stereo_sbs", "stereo_ou", "panoramic", "panoramic_stereo_sbs", "panoramic_stereo_ou", "one_eighty", "one_eighty_stereo_sbs", "one_eighty_stereo_ou" };
            foreach (string from in all)
            {
                Assert.True(VideoRenderType.IsValidValue(from));
                // i is cast to both enums, so the assertions rely on the two enums' first three
                // values lining up with Projection and Stereo.
                for (int i = 0; i < 3; i++)
                {
                    var video = new BaseVideoMedia { path = "/v.mp4", RenderType = from };
                    video.SetProjection((VideoProjectionType)i);
                    // SetProjection changes only the projection; the stereo part still matches the
                    // starting type.
                    Assert.Equal(((VideoProjectionType)i, Stereo(from)), (Projection(video.RenderType), Stereo(video.RenderType)));
                    video.SetStereo((VideoStereoType)i);
                    Assert.Equal(((VideoProjectionType)i, (VideoStereoType)i), (Projection(video.RenderType), Stereo(video.RenderType)));
                    // Each setter saves the resulting type under the video path followed by
                    // ":RenderType".
                    Assert.Equal(video.RenderType, PlayerPrefs.GetString("/v.mp4:RenderType"));
                    // Only stereo index 0 counts as non-stereo, whatever the projection.
                    Assert.Equal(i != 0, video.IsStereoRenderType);
                }
            }
            // Validation is case-sensitive and rejects both empty and null.
            Assert.False(VideoRenderType.IsValidValue("MONO") || VideoRenderType.IsValidValue("") || VideoRenderType.IsValidValue(null));

            // An invalid saved value is read back as "mono", and the next assertion shows that
            // "mono" is written back over it.
            PlayerPrefs.SetString("/w.mp4:RenderType", "3d");
            Assert.Equal("mono", new BaseVideoMedia { path = "/w.mp4" }.RenderType);
            Assert.Equal("mono", PlayerPrefs.GetString("/w.mp4:RenderType"));
            var other = new BaseVideoMedia { path = "/x.mp4", RenderType = "panoramic" };
            // Assigning an invalid type saves "mono" instead of keeping the previous "panoramic".
            other.RenderType = "sbs";
            Assert.Equal("mono", PlayerPrefs.GetString("/x.mp4:RenderType"));
        }

        private static void AssertScale(Transform screen, float x, float y)
        {
            // Only x and y are compared, to three decimals; z is ignored.
            Assert.Equal(x, screen.localScale.x, 3);
            Assert.Equal(y, screen.localScale.y, 3);
        }

        [Fact]
        public void TheScreenPanelSizesShapesAndTurnsTheScreenAndCarriesItToAnotherProjection()
        {
            Player p = Player.PlayView(A);
            VideoPlayController c = p.Controller;
            Transform screen = c.dynamic2DVideoRender.transform;
            // The control bar is the parent of the screen adjust button; it is hidden while the
            // screen menu is open.
            GameObject controls = c.screenAdjustButton.transform.parent.gameObject;
            p.ShowControls();
            p.Press(p.ScreenButton);
            Assert.True(p.ScreenUI.activeSelf && c.IsSecondMenu);
            Assert.False(controls.activeSelf);

            // A press at 0.7 along the Size bar scales the screen uniformly to 1.2.
            p.Press(p.Size, 0.7f);
            AssertScale(screen, 1.2f, 1.2f);
            p.Press(p.Wide);
            // 16:9 on the 64x48 video: the height is 0.75 of what the video's own shape gives.
            AssertScale(screen, 1.2f, 0.9f);
            Assert.True(p.Wide.selectHint.activeSelf);
            // Rotate turns the screen to 270 degrees about z.
            p.Press(p.Rotate);
            Assert.Equal(270f, screen.eulerAngles.z, 1);
            // Reset restores only the size: width returns to 1 and the Wide shape keeps height at
            // 0.75 (0.9 / 1.2). The rotation is kept, as the 180 check below shows.
            p.Press(p.SizeReset);
            AssertScale(screen, 1f, 0.75f);

            p.Press(p.ScreenBack);
            Assert.False(p.ScreenUI.activeSelf || c.IsSecondMenu);
            Assert.True(controls.activeSelf);
            // Switching to 180 carries the same 1 x 0.75 scale and 270-degree turn over to the 180
            // renderer.
            p.Press(p.P180);
            AssertScale(c.dynamic180VideoRender.transform, 1f, 0.75f);
            Assert.Equal(270f, c.dynamic180VideoRender.transform.localEulerAngles.z, 1);
        }

        [Fact]
        public void BrightnessAndDistanceBarsSetTheMaterialsTheScreenAndTheFieldOfView()
        {
            Player p = Player.PlayView(A);
            VideoPlayController c = p.Controller;
            p.ShowControls();
            p.Press(p.ScreenButton);
            // One press of the Light bar updates both the mono material's _LightParam and the
            // panoramic material's light colour.
            p.Press(p.Light, 0.8f);
            Assert.Equal(0.3f, c.monoRenderer.GetComponent<MeshRenderer>().material.GetFloat("_LightParam"), 3);
            Assert.Equal(0.3f, c.panoramicRenderer.GetComponent<MeshRenderer>().material.GetColor("_LightColor").g, 3);

            // The 2D distance runs from 8 at bar 0 to -0.4 at bar 1, so 0.25 gives 8 - 0.25 * 8.4
            // = 5.9. The value is also saved under VIDEO_RENDERER_TRANSLATE.
            p.Press(p.Distance, 0.25f);
            Assert.Equal(5.9f, c.dynamic2DVideoRender.transform.localPosition.z, 2);
            Assert.Equal(5.9f, PlayerPrefs.GetFloat("VIDEO_RENDERER_TRANSLATE"), 2);
            // Farther moves the bar to 0.35, giving 8 - 0.35 * 8.4 = 5.06.
            p.Press(p.Farther);
            Assert.Equal(5.06f, c.dynamic2DVideoRender.transform.localPosition.z, 2);
            Assert.Equal(0.35f, p.Distance.progressBarImage.fillAmount, 2);

            // The projection is set directly on the video, so the same Distance bar now drives the
            // 360 renderer and the camera's field of view.
            c.CurrentVideo.SetProjection(VideoProjectionType._360);
            p.Press(p.Distance, 0.25f);
            // 360 spans 3 to -3, so 0.25 gives 3 - 0.25 * 6 = 1.5. The field of view spans 100 to
            // 80, so 0.25 gives 95.
            Assert.Equal(1.5f, c.staitc360VideoRender.transform.localPosition.z, 2);
            Assert.Equal(95f, p.Scene.UsedCamera.GetComponent<Camera>().fieldOfView, 2);
            // The 2D screen keeps its own distance while another projection's distance changes.
            Assert.Equal(5.06f, c.dynamic2DVideoRender.transform.localPosition.z, 2);
        }

        // A map's values at the bar's two ends.
        private static (float, float) Ends(System.Func<float, float> map)
        {
            // Rounding to three decimals keeps float error from breaking the exact tuple
            // comparisons.
            return (System.MathF.Round(map(0f), 3), System.MathF.Round(map(1f), 3));
        }

        [Fact]
        public void DistanceMapsEachProjectionsRangeOntoTheBar()
        {
            // Reset comes first because the last check reads the 2D ratio with no saved distance.
            World.Reset();
            Assert.Equal((8f, -0.4f), Ends(Get2DRenderDistance));
            Assert.Equal((3f, -1.8f), Ends(Get180RenderDistance));
            Assert.Equal((3f, -3f), Ends(Get360RenderDistance));
            Assert.Equal((100f, 80f), Ends(x => GetDistance(x, MAX_FOV, MIN_FOV)));
            // Each ratio function inverts its distance map, so a round trip returns the bar value.
            Assert.Equal(0.3f, Get2DRenderRatio(Get2DRenderDistance(0.3f)), 3);
            Assert.Equal(0.3f, Get180RenderRatio(Get180RenderDistance(0.3f)), 3);
            Assert.Equal(0.3f, Get360RenderRatio(Get360RenderDistance(0.3f)), 3);
            // Unsaved, the 2D screen is at 4.2 m, where the player starts it.
            Assert.Equal(3.8f / 8.4f, Get2DRenderRatio(), 3);
            // A saved 5.9 gives a ratio of (8 - 5.9) / 8.4 = 0.25.
            PlayerPrefs.SetFloat("VIDEO_RENDERER_TRANSLATE", 5.9f);
            Assert.Equal(0.25f, Get2DRenderRatio(), 3);
        }

        [Fact]
        public void MirrorSwapAndSingleEyeChangeTheScreensAndTheRigAndResetUndoesThem()
        {
            Player p = Player.PlayView(A);
            VideoPlayController c = p.Controller;
            // The rig on the camera holder carries the eye-swap and single-eye flags checked
            // below.
            OVRCameraRig rig = p.Scene.UsedCameraHolder.GetComponent<OVRCameraRig>();
            GameObject left = c.stereoRenderer.transform.Find("Left Renderer").gameObject;
            GameObject right = c.stereoRenderer.transform.Find("Right Renderer").gameObject;
            GameObject down = c.panoramicStereoRenderer.transform.Find("Down Renderer").gameObject;
            p.ShowControls();
            p.Press(p.VRButton);
            Assert.True(p.VRUI.activeSelf && c.IsSecondMenu);

            // Mirror flips only the mono screen's x scale; the panoramic screen is unchanged.
            p.Press(p.Mirror);
            Assert.Equal(-1f, c.monoRenderer.transform.localScale.x);
            Assert.Equal(1f, c.panoramicRenderer.transform.localScale.x);
            Assert.True(p.Mirror.Select.activeSelf);
            // Swap puts the left screen on the right-eye layer and the right and down screens on
            // the left-eye layer. It also turns on the rig's eye swap and per-eye cameras.
            p.Press(p.Swap);
            Assert.Equal(((int)RENDER_LAYER.RIGHT, (int)RENDER_LAYER.LEFT, (int)RENDER_LAYER.LEFT), (left.layer, right.layer, down.layer));
            Assert.True(rig.EyesSwapped && rig.usePerEyeCameras);
            // Single eye draws the left screen on both eyes, hides the right and down screens, and
            // sets LeftOnBothEyes.
            p.Press(p.Single);
            Assert.Equal((int)RENDER_LAYER.BOTH, left.layer);
            Assert.False(right.activeSelf || down.activeSelf);
            Assert.True(rig.LeftOnBothEyes);
            // Single eye off keeps the swap; swap off keeps single eye on both eyes.
            p.Press(p.Single);
            // With single eye off, the swapped layers return and the right screen is visible
            // again.
            Assert.Equal(((int)RENDER_LAYER.RIGHT, (int)RENDER_LAYER.LEFT, true), (left.layer, right.layer, right.activeSelf));
            Assert.True(rig.usePerEyeCameras);
            p.Press(p.Single);
            // Single eye is turned on again before swap goes off, so the left screen stays on both
            // eyes and per-eye cameras stay on.
            p.Press(p.Swap);
            Assert.Equal((int)RENDER_LAYER.BOTH, left.layer);
            Assert.True(rig.usePerEyeCameras && !rig.EyesSwapped);
            // Swap goes back on so that Reset has mirror, swap and single eye to undo together.
            p.Press(p.Swap);

            // Reset restores every screen's scale, layer and visibility and clears all the rig
            // flags and the Mirror selection.
            p.Press(p.VRReset);
            Assert.Equal(1f, c.monoRenderer.transform.localScale.x);
            Assert.Equal(((int)RENDER_LAYER.LEFT, (int)RENDER_LAYER.RIGHT, (int)RENDER_LAYER.RIGHT), (left.layer, right.layer, down.layer));
            Assert.True(right.activeSelf && down.activeSelf);
            Assert.False(rig.EyesSwapped || rig.LeftOnBothEyes || rig.usePerEyeCameras || p.Mirror.Select.activeSelf);
            p.Press(p.VRBack);
            Assert.False(p.VRUI.activeSelf || c.IsSecondMenu);
        }

        [Fact]
        public void CinemaDarkAndStarsSetTheSkyboxAndTheScreen()
        {
            Player p = Player.PlayView(A);
            VideoPlayController c = p.Controller;
            ScenesController scenes = c.ScenesController;
            p.ShowControls();
            // Opening the scene panel starts on the first skybox.
            p.Press(c.topSceneButton);
            Assert.True(scenes.gameObject.activeSelf && c.topSceneButton.IsShowSceensController);
            Assert.Same(scenes.skybox[0], RenderSettings.skybox);

            // Cinema swaps the mono screen for the cinema screen and uses the second skybox. It
            // hides recenter, lock and the settings lock button.
            p.Press(p.Cinema);
            World.Until(() => c.cinemaMonoRenderer.activeSelf && !c.monoRenderer.activeSelf, 20);
            Assert.Same(scenes.skybox[1], RenderSettings.skybox);
            Assert.True(scenes.IsCinemaType && scenes.cinema.activeSelf);
            Assert.False(c.recenterButton.activeSelf || c.lockButtons[0].activeSelf || p.Setting.lockModeButton.activeSelf);
            // Dark keeps the second skybox but returns to the plain mono screen and brings
            // recenter back.
            p.Press(p.Dark);
            World.Until(() => c.monoRenderer.activeSelf && !c.cinemaMonoRenderer.activeSelf, 20);
            Assert.Same(scenes.skybox[1], RenderSettings.skybox);
            Assert.True(scenes.IsBlackType && scenes.darkSelected.activeSelf && c.recenterButton.activeSelf);
            Assert.False(scenes.cinema.activeSelf);
            p.Press(p.Cinema);
            // Stars goes back to the first skybox and clears the Dark selection.
            p.Press(p.Stars);
            Assert.Same(scenes.skybox[0], RenderSettings.skybox);
            Assert.True(scenes.starsSelected.activeSelf);
            Assert.False(scenes.darkSelected.activeSelf);

            // Home closes the scene panel and restores the top scene button, lock and recenter.
            p.Press(p.Home);
            Assert.False(scenes.gameObject.activeSelf || c.topSceneButton.IsShowSceensController);
            Assert.True(c.topSceneButton.gameObject.activeSelf && c.lockButtons[0].activeSelf && c.recenterButton.activeSelf);
        }

        [Fact]
        public void LockModeHoldsTheScreenToTheHeadUntilTheHeadBowsOrADoubleClick()
        {
            Player p = Player.PlayView(A);
            VideoPlayController c = p.Controller;
            UnLockController unlock = c.UnLockController;
            p.ShowControls();
            p.Press(p.Setting);
            // Lock parents the video container to the camera, so the screen follows the head, and
            // hides the controller UI.
            p.Press(p.Lock);
            Assert.True(unlock.IsLockMode);
            Assert.Same(p.Scene.UsedCamera.transform, c.transform.parent);
            Assert.False(p.ControllerUI.activeSelf);

            // A bow of 35 shows the unlock hint after two frames but keeps lock mode on.
            p.Head(35, 0);
            Host.RunFrames(2);
            Assert.True(unlock.unlockHint.activeSelf && unlock.IsLockMode);
            Assert.Equal(Translation.GetLanguage("SETTING_EXIT_LOCK_MODE"), unlock.unlockHint.GetComponent<Text>().text);
            // A bow of 50 leaves lock mode: the hint hides, the container is unparented and the
            // controls return.
            p.Head(50, 0);
            Host.RunFrames();
            Assert.False(unlock.IsLockMode || unlock.unlockHint.activeSelf);
            Assert.Null(c.transform.parent);
            Assert.True(p.ControllerUI.activeSelf);

            // The head is levelled before locking again, so the next lock starts from a level
            // head.
            p.Head(0, 0);
            p.Press(p.Lock);
            Assert.True(unlock.IsLockMode);
            // Two press-and-release pairs on the touchpad act as a double click, which also leaves
            // lock mode.
            for (int i = 0; i < 2; i++)
            {
                InputRig.Controller(OVRInput.Button.PrimaryTouchpad);
                InputRig.Controller();
            }
            Assert.False(unlock.IsLockMode);
        }

        [Fact]
        public void AClickTurnsTheScreenToTheGazeAndTheCountdownRecentersIt()
        {
            Player p = Player.PlayView(A);
            Transform container = p.Controller.transform;
            Text hint = container.GetComponent<VideoContainer>().repositionHintPanel;
            p.Head(0, 0);
            // Looking straight ahead fades the reposition hint out completely.
            World.Until(() => hint.color.a == 0f, 120);
            p.Head(-20, 40);
            // Turning the head away fades the hint fully in, with the tap-to-reposition text.
            World.Until(() => hint.color.a >= 1f, 200);
            Assert.Equal(Translation.GetLanguage("TAP_TO_REPOSITION"), hint.text);
            // The screen tilts up to the gaze, and the head's heading becomes its forward.
            Player.Click();
            Transform eye = p.Scene.UsedCamera.transform, screen = p.Controller.monoRenderer.transform;
            Assert.InRange(Vector3.Angle(eye.forward, screen.position - eye.position), 0f, 0.1f);
            // A pitch of -20 shows as 340 on the container's x angle.
            Assert.Equal(340f, container.eulerAngles.x, 1);
            Assert.Equal(0f, container.eulerAngles.y, 1);

            // The recenter countdown object is switched on by hand instead of through a menu.
            p.Recenter.gameObject.SetActive(true);
            p.Head(10, -30);
            // After 130 frames the countdown shows "2" and the screen has not moved yet, so it is
            // 30 to 50 degrees off the gaze.
            Host.RunFrames(130);
            Assert.Equal("2", p.Recenter.progress.text.text);
            Assert.InRange(Vector3.Angle(eye.forward, screen.position - eye.position), 30f, 50f);
            // Once the countdown hides its object, the screen has been turned back onto the gaze.
            World.Until(() => !p.Recenter.gameObject.activeSelf, 130);
            Assert.InRange(Vector3.Angle(eye.forward, screen.position - eye.position), 0f, 0.1f);
        }
    }
}
