/*
 * An empty behaviour that only records its creation time in startTime.
 */
using UnityEngine;

namespace VRPlayer.Example {
	public class PluginPerformanceTest : MonoBehaviour {
		System.DateTime startTime = System.DateTime.Now;

        void Start () {
		
		}

		void Update () {
		}
    }
}
