/*
 * Fixed identifiers for the client's VR SDK and device type, plus one-line scene switches. Each
 * loader calls SceneManager.LoadScene by name, which replaces the current scene, so each name must
 * match a scene included in the build.
 */
using VRPlayer.Constants;

namespace VRPlayer.Utils
{
    public class ClientDeviceUtils
    {
        public static string GetVRSDKType()
        {
            return VRSDKType.OVR;
        }

        public static string GetDeviceType()
        {
            return ClientDeviceType.ANDROID;
        }
    }

    public class SceneUtils  
    {
        public static void NoviceHelpScene() 
        {       
        	UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.NOVICE_HELP);
        }
        
        public static void LoadLoading()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.LOADING);
        }
        
        public static void LoadMainMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.MAIN_MENU);
        }
        
        public static void LoadVideoPlayer() 
        {       
        	UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.VIDEO_PLAYER);
        }
    }
}
