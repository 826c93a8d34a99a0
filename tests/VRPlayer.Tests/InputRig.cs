using System;
using UnityEngine;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;

namespace VRPlayer.Tests
{
    /// <summary>Builders for the gaze and controller input path: the scene, gaze targets, controller states.</summary>
    public static class InputRig
    {
        /// <summary>
        /// Releases the controller (nothing held, nothing connected) and builds the MainMenu scene on
        /// an empty media folder, so that no tile of the curved list stands in the gaze.
        /// </summary>
        public static MainMenuScene Scene()
        {
            MainMenuBuilder.Media();
            Controller(new OVRInput.State());
            return MainMenuBuilder.Build().Scene;
        }

        /// <summary>A gaze target at the position: a 1 m box collider with a VRInteractiveItem; setup adds more before it wakes.</summary>
        public static VRInteractiveItem Target(string name, Vector3 position, Action<GameObject> setup = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            var item = go.AddComponent<VRInteractiveItem>();
            setup?.Invoke(go);
            go.SetActive(true);
            return item;
        }

        /// <summary>Turns the head (the camera, CenterEyeAnchor) to look along the direction.</summary>
        public static void Look(BaseScene scene, Vector3 direction)
        {
            scene.UsedCamera.transform.rotation = Quaternion.LookRotation(direction);
        }

        /// <summary>Sets the controller state the headset reports and runs one frame.</summary>
        public static void Controller(OVRInput.State state)
        {
            OVRInput.SetState(state);
            Host.RunFrames();
        }

        public static void Controller(OVRInput.Button buttons = OVRInput.Button.None, OVRInput.Touch touches = OVRInput.Touch.None, float padX = 0f)
        {
            Controller(new OVRInput.State { buttons = buttons, touches = touches, touchpad = new Vector2(padX, 0f) });
        }
    }
}
