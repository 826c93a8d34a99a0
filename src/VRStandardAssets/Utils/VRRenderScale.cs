/*
 * At scene start, raises the VR eye-texture render scale to 1.2 and turns on 2x MSAA.
 */
using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
	public class VRRenderScale : MonoBehaviour {
		
		// Use this for initialization
		void Start() {
			VRSettings.renderScale = 1.2f;
	        QualitySettings.antiAliasing = 2; /* 配合1.2倍的图像尺寸 开启2倍抗锯齿 提高清晰度 */
	    }
	}
}
