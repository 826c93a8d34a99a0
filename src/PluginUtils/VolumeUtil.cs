/*
 * Reads and sets media volume by calling static methods of an Android Java class, passing the
 * current Unity activity as the context argument. A nested static holder looks up the activity and
 * the Java class together, and is reached only through the Agent and Context properties. Both
 * objects are then kept for the rest of the process. This only works on an Android player, where
 * AndroidJavaClass has a JVM to bind to.
 */
using UnityEngine;

using System.Runtime.InteropServices;

namespace PluginUtils
{
    	public class VolumeUtil
    	{
            [DllImport("__Internal", EntryPoint = "_GetSystemVolume")]
            private static extern float _GetSystemVolume();

            [DllImport("__Internal", EntryPoint = "_SetSystemVolume")]
            private static extern float _SetSystemVolume(float value);

    		public VolumeUtil() { }
            
            /// <summary>
            /// The static constructor runs on first access to either field, so the JNI lookups
            /// happen lazily and only once. If a lookup throws there, later accesses fail with
            /// TypeInitializationException.
            /// </summary>
            private static class SingletonHolder
            {
                public static AndroidJavaObject instanceContext;
                public static AndroidJavaClass instance;

                static SingletonHolder()
                {
                    // The UnityPlayer class handle is disposed after reading currentActivity,
                    // while the activity reference itself is kept.
                    using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        instanceContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    }
                    instance = new AndroidJavaClass("com.vallanor.moonplayer.utils.VolumeUtil");
                }
            }
            
            protected static AndroidJavaClass Agent
            {
                get
                {
                    return SingletonHolder.instance;
                }
            }

            protected static AndroidJavaObject Context
            {
                get
                {
                    return SingletonHolder.instanceContext;
                }
            }

    		/// <summary>
    		/// The value goes to the Java method unchanged, together with the activity context. No
    		/// range check happens on this side.
    		/// </summary>
    		public static void setStreamVolume(int volumeValue)
    		{
    			Agent.CallStatic("setStreamVolume",Context,volumeValue);
    		}

    		public static int getStreamMaxVolume()
    		{
    			return Agent.CallStatic<int>("getStreamMaxVolume", Context);
    		}

    		public static int getStreamVolume()
    		{
    			return Agent.CallStatic<int>("getStreamVolume", Context);
    		}
    	}
}
