/*
 * Stand-in for the headset SDK's scripts (OVRInput, OVRPlugin, OVRCameraRig, OVRGearVrController,
 * OVRLaserPointer). There is no headset: OVRInput reads the controller state that the host sets
 * with OVRInput.SetState before a frame; a press or release shows as Down/Up in the next frame.
 */
using System;
using UnityEngine;

public static class OVRInput
{
    [Flags]
    public enum Controller
    {
        LTrackedRemote = 0x01000000,
        RTrackedRemote = 0x02000000,
        Touchpad = 0x08000000
    }

    [Flags]
    public enum Button
    {
        None = 0,
        PrimaryIndexTrigger = 0x00002000,
        PrimaryTouchpad = 0x00000400,
        Back = 0x00200000,
        Up = 0x00010000,
        Down = 0x00020000,
        Left = 0x00040000,
        Right = 0x00080000
    }

    [Flags]
    public enum RawButton
    {
        Back = 0x00200000
    }

    [Flags]
    public enum Touch
    {
        None = 0,
        PrimaryTouchpad = 0x00000400
    }

    public enum Axis2D
    {
        PrimaryTouchpad
    }

    /// <summary>What the host sets: the controller's buttons, touch, touchpad and motion.</summary>
    public class State
    {
        public Button buttons;
        public Touch touches;
        public Vector2 touchpad;
        public Controller connected;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    private static State s_Current = new State();
    private static State s_Previous = new State();
    private static int s_Frame = -1;

    public static void SetState(State state)
    {
        Advance();
        s_Previous = s_Current;
        s_Current = state;
        s_Frame = Time.frameCount + 1;
    }

    // A state set for frame N is new only in frame N; afterwards it is also the previous state.
    private static void Advance()
    {
        if (Time.frameCount > s_Frame)
        {
            s_Previous = s_Current;
            s_Frame = Time.frameCount;
        }
    }

    public static bool Get(Button button)
    {
        Advance();
        return (s_Current.buttons & button) != 0;
    }

    public static bool GetDown(Button button)
    {
        Advance();
        return (s_Current.buttons & button) != 0 && (s_Previous.buttons & button) == 0;
    }

    public static bool GetUp(Button button)
    {
        Advance();
        return (s_Current.buttons & button) == 0 && (s_Previous.buttons & button) != 0;
    }

    public static bool GetUp(RawButton button)
    {
        return GetUp((Button)button);
    }

    public static bool GetDown(Touch touch)
    {
        Advance();
        return (s_Current.touches & touch) != 0 && (s_Previous.touches & touch) == 0;
    }

    public static bool GetUp(Touch touch)
    {
        Advance();
        return (s_Current.touches & touch) == 0 && (s_Previous.touches & touch) != 0;
    }

    public static Vector2 Get(Axis2D axis)
    {
        Advance();
        return s_Current.touchpad;
    }

    public static bool IsControllerConnected(Controller controller)
    {
        return (s_Current.connected & controller) != 0;
    }

    public static Controller GetActiveController()
    {
        if ((s_Current.connected & Controller.RTrackedRemote) != 0)
        {
            return Controller.RTrackedRemote;
        }
        return (s_Current.connected & Controller.LTrackedRemote) != 0 ? Controller.LTrackedRemote : Controller.Touchpad;
    }

    public static Quaternion GetLocalControllerRotation(Controller controller)
    {
        return IsControllerConnected(controller) ? s_Current.rotation : Quaternion.identity;
    }

    public static Vector3 GetLocalControllerVelocity(Controller controller)
    {
        return IsControllerConnected(controller) ? s_Current.velocity : Vector3.zero;
    }

    public static Vector3 GetLocalControllerAngularVelocity(Controller controller)
    {
        return IsControllerConnected(controller) ? s_Current.angularVelocity : Vector3.zero;
    }
}

public static class OVRPlugin
{
    /// <summary>
    /// Only stores the value; the SDK's property asks the headset for a CPU clock level.
    /// </summary>
    public static int cpuLevel { get; set; }

    public static int gpuLevel { get; set; }
}

public class OVRCameraRig : MonoBehaviour
{
    public bool usePerEyeCameras;

    // Which eye each eye camera shows: true when the left eye's view is on both eyes.
    public bool LeftOnBothEyes { get; private set; }

    public bool EyesSwapped { get; private set; }

    public void ChangeToLeft(bool toLeft)
    {
        LeftOnBothEyes = toLeft;
    }

    public void ChangeLeftAndRight(bool swap)
    {
        EyesSwapped = swap;
    }
}

public class OVRGearVrController : MonoBehaviour
{
    public OVRInput.Controller m_controller;
}

public class OVRLaserPointer : MonoBehaviour
{
    public float maxLaserDistance = 10f;
    public float maxReticleDistance = 10f;
}
