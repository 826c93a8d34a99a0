/*
 * Resolves one T lazily: the cached instance, else one found in the scene, else a new object named
 * after T that survives scene loads.
 */
using UnityEngine;

namespace VRPlayer
{
    /// <summary>
    /// 单例组件：首次访问时创建承载它的 GameObject，并在切换场景时保留
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed instance as null, so the lookup runs
                // again after destruction.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject singleton = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(singleton);
                        instance = singleton.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
