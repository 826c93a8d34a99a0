/*
 * Builds the shared VR rig for each scene that derives from BaseScene. Awake loads the camera rig
 * and camera UI prefabs from Resources. CreateCommonComponent then wires in the ring progress UI,
 * hand controllers, laser ranges, screen fade and gaze reticle, after which Awake throws if the
 * camera, holder or fade is still null. Several steps branch on the concrete scene type: a
 * LoadingScene stops before the reticle is added, and a VideoPlayScene also gets a stereo camera
 * and links to its video controller. Derived scenes override the virtual Unity callbacks and call
 * base.Awake first, after which UsedCamera, UsedCameraHolder and UsedCameraFade are ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.GUIs;
using VRPlayer.MedaiPlayer;
using VRPlayer.Utils;
using VRStandardAssets.Utils;

namespace VRPlayer.Scenes
{
    public abstract class BaseScene : MonoBehaviour
    {
        /// <summary>
        /// All three objects and the fade are set in CreateCommonComponent and stay null until base
        /// Awake has run.
        /// </summary>
        protected GameObject usedCameraHolder;
        protected GameObject usedCamera;
        protected GameObject usedCameraUI;
        protected VRCameraFade usedCameraFade;

        private const string PREFABS_OVR_CAMERA_RIG = "OVR/Prefabs/OVRCameraRig";
        private const string PREFABS_GEARVR_CONTROLLER = "OVR/Prefabs/GearVrController";
        private const string PREFABS_GEARVR_LASER_CONTROLLER = "Prefabs/OVR/GearVRLaserController";
        /// <summary>
        /// Hand anchors are found under the rig's TrackingSpace, and each gets a controller model
        /// and a laser controller parented to it.
        /// </summary>
        protected Transform leftHandAnchor, rightHandAnchor;

        private const string PREFABS_RECENTER_UI_CONTROLLER = "Prefabs/Recenter UI Controller";
        private const string PREFABS_RING_PROGRESS = "Prefabs/Ring Progress";
        private const string TAG_VIDEO_CONTROLLER = "VideoController";

        private const string PREFABS_VRCAMERAUI = "Prefabs/VRCameraUI";
        private const string PREFABS_STEREO_CAMERA = "Prefabs/StereoCamera";

        /// <summary>
        /// The ring UI starts inactive and is toggled by the Switch*HintPoint methods; ringReticel
        /// and ringProgress are its children named Reticel and Progress.
        /// </summary>
        protected GameObject ringProgressUI;
        protected GameObject ringReticel;
        protected GameObject ringProgress;
        protected GameObject guiReticle;
        protected GameObject guiProgress;
        protected GameObject hintPanel;

        /// <summary>
        /// These lists are filled by exact name match from the ring UI's descendants, and every
        /// match is added, so duplicate names give several entries.
        /// </summary>
        protected List<GameObject> ringPrevPageArrow = new List<GameObject>();
        protected List<GameObject> ringNextPageArrow = new List<GameObject>();

        private const string PREFABS_DEBUG_CANVAS = "Prefabs/Debug Canvas";

        protected BaseScene()
        {
        }

        public GameObject UsedCamera
        {
            get { return usedCamera; }
        }

        public GameObject UsedCameraHolder
        {
            get { return usedCameraHolder; }
        }

        public VRCameraFade UsedCameraFade
        {
            get { return usedCameraFade; }
        }

        protected virtual void OnApplicationPause(bool bPause)
        {
            if (bPause)
            {
            }
        }

        protected virtual void Awake()
        {

            // Forces landscape and sets the OVR CPU and GPU levels to 0 before the rig is built.
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            CreateDebugCanvas();
		
			OVRPlugin.cpuLevel = 0;
			OVRPlugin.gpuLevel = 0;
			
            CreateOvrComponent();
            // These checks run before any subclass code that follows base.Awake, so a missing
            // camera, holder or fade stops the scene here instead of surfacing later as a null
            // reference.
            if (usedCameraFade == null)
            {
                throw new MissingComponentException("OVR CameraFade not attached!");
            }
            if (usedCamera == null)
            {
                throw new MissingComponentException("OVR Camera not attached!");
            }
            if (usedCameraHolder == null)
            {
                throw new MissingComponentException("OVR CameraHolder not attached!");
            }
        }

        protected virtual void Start()
        {
        }

        private void CreateOvrComponent()
        {
            // Both prefabs are instantiated at the scene root and reparented later in
            // CreateCommonComponent.
            GameObject ovrCameraRigPrefab = Resources.Load(PREFABS_OVR_CAMERA_RIG, typeof(GameObject)) as GameObject;
            GameObject cameraHolder = Instantiate(ovrCameraRigPrefab);

            GameObject ovrCameraUIPrefab = Resources.Load(PREFABS_VRCAMERAUI, typeof(GameObject)) as GameObject;
            GameObject cameraUI = Instantiate(ovrCameraUIPrefab);

            CreateCommonComponent(cameraHolder, cameraUI);
        }
        private void CreateCommonComponent(GameObject cameraHolder, GameObject cameraUI)
        {
            usedCameraHolder = cameraHolder;
            usedCameraUI = cameraUI;

            // The ring UI is created inactive so the normal gaze reticle shows first; the next and
            // prev page hint switches turn it on.
            GameObject ringProgressUIPrefab = Resources.Load(PREFABS_RING_PROGRESS, typeof(GameObject)) as GameObject;
            ringProgressUI = Instantiate(ringProgressUIPrefab);
            ringProgressUI.SetActive(false);

            // Page arrow
            foreach (Transform child in ringProgressUI.GetComponentsInChildren<Transform>())
            {
                if(child.name == "Next Page Arrow")
                {
                    ringNextPageArrow.Add(child.gameObject);
                }
                else if(child.name == "Prev Page Arrow")
                {
                    ringPrevPageArrow.Add(child.gameObject);
                }
            }

            ringReticel = ringProgressUI.transform.Find("Reticel").gameObject;

            ringProgress = ringProgressUI.transform.Find("Progress").gameObject;

            guiReticle = usedCameraUI.transform.Find("GUIReticle").gameObject;

            guiProgress = usedCameraUI.transform.Find("GUIProgress").gameObject;

            hintPanel = usedCameraUI.transform.Find("HintPanel").gameObject;

            // CenterEyeAnchor is the object later exposed as usedCamera and given the fade and
            // reticle components.
            Transform cameraTransform = usedCameraHolder.transform.Find("TrackingSpace/CenterEyeAnchor");

            leftHandAnchor = usedCameraHolder.transform.Find("TrackingSpace/LeftHandAnchor");
            rightHandAnchor = usedCameraHolder.transform.Find("TrackingSpace/RightHandAnchor");

            // Each hand gets two instances, a laser controller and a plain controller model, and
            // both are bound to that hand's tracked remote through m_controller.
            GameObject leftControllerPrefab = Resources.Load(PREFABS_GEARVR_LASER_CONTROLLER, typeof(GameObject)) as GameObject;
            GameObject leftController = Instantiate(leftControllerPrefab);

            GameObject leftAnchorControllerPrefab = Resources.Load(PREFABS_GEARVR_CONTROLLER, typeof(GameObject)) as GameObject;
            GameObject leftAnchorController = Instantiate(leftAnchorControllerPrefab);

            GameObject rightControllerPrefab = Resources.Load(PREFABS_GEARVR_LASER_CONTROLLER, typeof(GameObject)) as GameObject;
            GameObject rightController = Instantiate(rightControllerPrefab);

            GameObject rightAnchorControllerPrefab = Resources.Load(PREFABS_GEARVR_CONTROLLER, typeof(GameObject)) as GameObject;
            GameObject rightAnchorController = Instantiate(rightAnchorControllerPrefab);

            leftAnchorController.transform.SetParent(leftHandAnchor);
            leftAnchorController.GetComponent<OVRGearVrController>().m_controller = OVRInput.Controller.LTrackedRemote;

            rightAnchorController.transform.SetParent(rightHandAnchor);
            rightAnchorController.GetComponent<OVRGearVrController>().m_controller = OVRInput.Controller.RTrackedRemote;

            leftController.transform.SetParent(leftHandAnchor);
            leftController.GetComponent<OVRGearVrController>().m_controller = OVRInput.Controller.LTrackedRemote;

            rightController.transform.SetParent(rightHandAnchor);
            rightController.GetComponent<OVRGearVrController>().m_controller = OVRInput.Controller.RTrackedRemote;

            // These path lookups only find the lasers because the laser controllers were parented
            // under the hand anchors just above, and because Unity gives instantiated objects the
            // "(Clone)" suffix, so these lines must stay after those SetParent calls.
            Transform cameraRightLaser = usedCameraHolder.transform.Find("TrackingSpace/RightHandAnchor/GearVRLaserController(Clone)/GearVrLaser");
            Transform cameraLeftLaser = usedCameraHolder.transform.Find("TrackingSpace/LeftHandAnchor/GearVRLaserController(Clone)/GearVrLaser");

            // Main menu and novice help scenes get 3.5 for both laser and reticle distance, and
            // every other scene gets 5.9.
            SetHandShankRayDistance(cameraRightLaser);
            SetHandShankRayDistance(cameraLeftLaser);

            if (cameraTransform == null)
            {
                throw new MissingComponentException("Main Camera not found!");
            }

            // Both UIs follow the eye camera. Setting position afterwards uses world coordinates,
            // which places the camera UI at 0.32 along world z and the rig at the origin.
            ringProgressUI.transform.SetParent(cameraTransform);
            usedCameraUI.transform.SetParent(cameraTransform);

            usedCameraUI.transform.position = new Vector3(0, 0, getVRCameraUIDistance());
            usedCameraHolder.transform.position = new Vector3(0, 0, getCameraDistance());

            // The fade sits on the eye camera, lasts 1 second and fades in both on scene load and
            // on start; its image is the FadePanel under the camera UI.
            usedCameraFade = cameraTransform.gameObject.AddComponent<VRCameraFade>();
            usedCameraFade.m_FadeDuration = 1.0f;
            usedCameraFade.m_FadeInOnSceneLoad = true;
            usedCameraFade.m_FadeInOnStart = true;
            usedCameraFade.m_FadeImage = usedCameraUI.transform.FindChild("FadePanel").gameObject.GetComponent<Image>();

            usedCamera = cameraTransform.gameObject;

            // The loading scene skips the reticle and the video wiring, but usedCamera and the
            // fade are already set, so Awake's checks still pass.
            if (this is LoadingScene)
            {
                return;
            }
            
            // The gaze reticle is drawn with the GUIReticle image, follows the eye camera and sits
            // at a default distance of 10.
            Reticle reticle = cameraTransform.gameObject.AddComponent<VRStandardAssets.Utils.Reticle>();
            reticle.Image = guiReticle.gameObject.GetComponent<Image>();
            reticle.ReticleTransform = guiReticle.transform;
            reticle.Camera = cameraTransform;
            reticle.DefaultDistance = 10f;

            // The video scene expects an object tagged VideoController that carries both
            // VideoContainer and VideoPlayController; it receives the reticle, the hint text and a
            // new stereo camera.
            if (this is VideoPlayScene)
            {
                GameObject videoControllerObject = GameObject.FindWithTag(TAG_VIDEO_CONTROLLER);
                VideoContainer videoContainer = videoControllerObject.GetComponent<VideoContainer>();

                VideoPlayController videoPlayController = videoControllerObject.GetComponent<VideoPlayController>();

                videoPlayController.ReticleImage = guiReticle;

                if(hintPanel != null)
                {
                    videoContainer.repositionHintPanel = hintPanel.GetComponent<Text>();
                }

                // The loop stops at the first transform named TrackingSpace, so only one stereo
                // camera is created.
                foreach (Transform child in usedCameraHolder.GetComponentsInChildren<Transform>())
                {
                    if (child.name == "TrackingSpace")
                    {
                        GameObject stereoCameraPrefab = Resources.Load(PREFABS_STEREO_CAMERA, typeof(GameObject)) as GameObject;
                        GameObject stereoCameraObj = GameObject.Instantiate(stereoCameraPrefab);
                        stereoCameraObj.transform.SetParent(child);

                        videoPlayController.stereoCamera = stereoCameraObj;

                        break;
                    }
                }
            }
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void Update()
        {
        }

        private void CreateDebugCanvas()
        {
            GameObject ui;
        }

        private float getVRCameraUIDistance()
        {
            return 0.32f;
        }

        private float getCameraDistance()
        {
            return 0f;
        }

        private float getDebugCanvasDistance()
        {
            float distance = 8f;
            if(this is VideoPlayScene)
            {
                distance = 6f;
            }
            return distance;
        }

        private void SetHandShankRayDistance(Transform obj)
        {
            // Expects an OVRLaserPointer on the given laser object, and gives maxLaserDistance and
            // maxReticleDistance the same value.
            OVRLaserPointer ovrLaserPointer = obj.gameObject.GetComponent<OVRLaserPointer>();

            if (this is MainMenuScene || this is NoviceHelpScene)
            {
                ovrLaserPointer.maxLaserDistance = 3.5f;
                ovrLaserPointer.maxReticleDistance = 3.5f;
            } else
            {
                ovrLaserPointer.maxLaserDistance = 5.9f;
                ovrLaserPointer.maxReticleDistance = 5.9f;
            }
        }

        /// <summary>
        /// Normal mode shows the gaze reticle and its progress and hides the ring UI.
        /// </summary>
        public virtual void SwitchNormalHintPoint()
        {
            guiReticle.SetActive(true);
            guiProgress.SetActive(true);
            ringProgressUI.SetActive(false);
        }

        /// <summary>
        /// Both page-hint modes hide the gaze reticle and show the ring UI; next and prev behave
        /// differently only if a subclass overrides one of them.
        /// </summary>
        public virtual void SwitchNextPageHintPoint()
        {
            guiReticle.SetActive(false);
            guiProgress.SetActive(false);
            ringProgressUI.SetActive(true);
        }

        public virtual void SwitchPrevPageHintPoint()
        {
            guiReticle.SetActive(false);
            guiProgress.SetActive(false);
            ringProgressUI.SetActive(true);
        }
    }
}
