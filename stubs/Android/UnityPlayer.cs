/*
 * Stand-in for the Android side's activity holder (com.unity3d.player.UnityPlayer): the current
 * activity that the scripts hand to the other Java classes as their context.
 */
namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
    }
}
