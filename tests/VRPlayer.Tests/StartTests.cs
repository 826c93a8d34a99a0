/*
 * Starts the Loading scene and checks what it shows and when it hands over to MainMenu. The title
 * object shown depends on the VRPLAYER_LANGUAGE environment variable, and the saved browse style
 * is applied before the switch. The scene stays on Loading for at least 60 frames and switches to
 * MainMenu after 2.4 to 3.5 s of Time.time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRPlayer.MedaiPlayer;
using Xunit;

namespace VRPlayer.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingFadesIntoMainMenuWithSavedStyleAndTitleByLanguage()
        {
            World.Reset("Loading");
            PlayerPrefs.SetString("BROWSE_STYLE_PREF_KEY", "FolderStyle");
            Environment.SetEnvironmentVariable("VRPLAYER_LANGUAGE", "Chinese");
            var scene = World.StartLoading();
            float start = Time.time;
            Assert.True(scene.moonplayerChinaTitle.activeSelf);
            Assert.False(scene.moonplayerTitle.activeSelf);

            // After 60 frames the scene is still Loading, yet the saved FolderStyle is already
            // applied.
            Host.RunFrames(60);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.Equal(VideoBrowseStyle.FolderStyle, VideoSourceManager.Instance.VideoBrowseStyle);

            World.Until(() => SceneManager.GetActiveScene().name == "MainMenu", 240);
            Assert.InRange(Time.time - start, 2.4f, 3.5f);
            Assert.NotNull(VideoSourceManager.Instance.LocalDataService);
        }

        [Fact]
        public void EnglishShowsTheOtherTitle()
        {
            // No language is set here, so the default English title is expected.
            World.Reset("Loading");
            var scene = World.StartLoading();
            Assert.True(scene.moonplayerTitle.activeSelf);
            Assert.False(scene.moonplayerChinaTitle.activeSelf);
        }
    }
}
