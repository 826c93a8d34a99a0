/*
 * Wraps an asynchronous hash task held by a Java utility class. The constructor fetches the static
 * AsyncHashV1ResultTask object and starts it. Each property then forwards one poll to that Java
 * object.
 */
using UnityEngine;

namespace VRPlayer.Plugins
{
    // 异步计算Hash的接口
    public class AndroidComputeHashResult : IComputeHashResult
    {
        /// <summary>
        /// Assigned only in the constructor; every property call goes through it.
        /// </summary>
        private readonly AndroidJavaObject m_javaHashResult;

        public AndroidComputeHashResult(string path)
        {
            // 通过java类得到HashV1ResultUtil中的异步Hash任务并启动
            var hashResultUtil = new AndroidJavaClass("com.vallanor.moonplayer.dataservice.HashV1ResultUtil");
            if (hashResultUtil != null)
            {
                m_javaHashResult = hashResultUtil.GetStatic<AndroidJavaObject>("AsyncHashV1ResultTask");
                // The task starts as soon as this wrapper is constructed; nothing starts it later.
                m_javaHashResult.Call("start");
            }
        }

        /// <summary>
        /// Each property is a fresh JNI call, so it reports the Java task's state at the moment it
        /// is read rather than a cached value.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return m_javaHashResult.Call<bool>("isFinished");
            }
        }

        public bool HasError
        {
            get
            {
                return m_javaHashResult.Call<bool>("hasError");
            }
        }

        public string Hash
        {
            get
            {
                return m_javaHashResult.Call<string>("getHash");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return m_javaHashResult.Call<string>("getErrorMessage");
            }

        }

        public long Size
        {
            get
            {
                return m_javaHashResult.Call<long>("getSize");
            }
        }
    }

}
