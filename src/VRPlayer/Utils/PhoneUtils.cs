/*
 * Fixed identifiers for the client's VR SDK and device type, plus one-line scene switches. Each
 * loader calls SceneManager.LoadScene by name, which replaces the current scene, so each name must
 * match a scene included in the build.
 */
namespace VRPlayer.Utils
{
    public class ClientDeviceUtils
    {
        public static string GetVRSDKType()
        {
            return "ovr";
        }

        public static string GetDeviceType()
        {
            return "android";
        }
    }

    public class SceneUtils  
    {
        public static void NoviceHelpScene() 
        {       
        	UnityEngine.SceneManagement.SceneManager.LoadScene("NoviceHelp");
        }
        
        public static void LoadLoading()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }
        
        public static void LoadMainMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
        
        public static void LoadVideoPlayer() 
        {       
        	UnityEngine.SceneManagement.SceneManager.LoadScene("VideoPlayer");
        }
    }
}
