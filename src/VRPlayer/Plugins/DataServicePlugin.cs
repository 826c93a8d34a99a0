/*
 * Singleton bridge to the Java DataServiceMedium object, which is created once with the current
 * Unity activity as its context. Every public method forwards to the Java method of the same name.
 * If the Java object couldn't be created, each call does nothing, or returns false.
 */
using UnityEngine;
using VRPlayer.DataModels;

namespace VRPlayer.Plugins
{
    public class DataServicePlugin : IDataServiceMedium
    {
        // 反射的Activity实例
        private AndroidJavaObject mActivityContext;
        // 本地数据服务实例
        private AndroidJavaObject mDataServiceMediumPlugin;

        // Unity第三方插件使用静态内部类，实现线程安全的单例，并延时加载
        private static class SingletonHolder
        {
            /// <summary>
            /// The static constructor runs on the first read of Instance, so the Java object is
            /// created lazily, and the CLR guarantees the initializer runs only once.
            /// </summary>
            public static DataServicePlugin instance;

            static SingletonHolder()
            {
                instance = new DataServicePlugin();
            }
        }

        public static DataServicePlugin Instance
        {
            get
            {
                return SingletonHolder.instance;
            }
        }

        private DataServicePlugin()
        {
            // UnityPlayer.currentActivity is the standard way for Unity to reach the running
            // Android activity.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                mActivityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // The activity is passed as the Java constructor's argument; if this object is
                // missing, every method below silently does nothing.
                mDataServiceMediumPlugin = new AndroidJavaObject("com.vallanor.moonplayer.dataservice.DataServiceMedium", mActivityContext);
            }
        }

        // 通过一秒轮询开始刷新
        public void StartRefresh()
        {
            // Forwards one JNI call per invocation; calling this repeatedly is handled entirely by
            // the Java side.
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("startRefresh");
            }
        }

        // 终止一秒轮询
        public void StopRefresh()
        {
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("stopRefresh");
            }
        }

        // 开启扫描服务，单次
        public void StartService()
        {
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("startService");
            }
        }

        // 暂停扫描服务
        public void StopService()
        {
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("stopService");
            }
        }

        // Android6.0运行时权限保底处理，预先绑定服务（继续初始化扫描服务，掉用扫描逻辑）
        public void BindService()
        {
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("bindService");
            }
        }

        // Android6.0权限不被允许的时候unbind扫描服务
        public void UnbindService()
        {
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("unbindService");
            }
        }

        // 判断是否服务正在扫描
        public bool IsSearching()
        {
            // Returns false when the plugin is missing as well, so callers can't tell "not
            // searching" from "no plugin".
            if (mDataServiceMediumPlugin != null)
            {
                return mDataServiceMediumPlugin.Call<bool>("isSearching");
            }

            return false;
        }

        // 轮询获取扫描服务得到的视频文件
        public void GetVideosByCallback()
        {
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("getVideosByCallback");
            }
        }

        // 将java回调传入扫描服务DataServiceMedium
        public void SetDataServiceMediumCallback(AndroidDataServiceMediumCallback callback)
        {
            // The C# proxy is passed as a Java object implementing IDataServiceMediumCallback, so
            // the Java side calls its lowercase methods directly.
            if (mDataServiceMediumPlugin != null)
            {
                mDataServiceMediumPlugin.Call("setDataServiceMediumCallback", callback);
            }
        }
    }
}
