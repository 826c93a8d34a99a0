/*
 * After BaseScene's Awake, attaches gaze input, a gaze raycaster and a circular progress component
 * to the scene camera and wires them together. The progress component's three page hints are
 * raised again as this scene's own events. The hint-point switches call their base versions, then
 * point the progress at either the gaze image or the page ring and show the matching arrows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace VRPlayer.Scenes
{
    /// <summary>
    /// 带注视交互的场景：在相机上挂输入、射线、准星和圆环进度，并转发翻页提示事件
    /// </summary>
    public abstract class VRInteractionScene : BaseScene
    {
        protected VRInput usedVRInput;
        protected VREyeRaycaster usedVREyeRaycaster;
        protected CircularProgress usedCircularProgress;

        public event Action OnPrepareNextPage;
        public event Action OnPreparePrevPage;
        public event Action OnPreparePageOut;

        public VRInput UsedVRInput
        {
            get { return usedVRInput; }
        }

        public VREyeRaycaster UsedVREyeRaycaster
        {
            get { return usedVREyeRaycaster; }
        }

        public CircularProgress UsedCircularProgress
        {
            get { return usedCircularProgress; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Input is created first because the raycaster below takes it as m_VrInput.
            usedVRInput = usedCamera.AddComponent<VRInput>();

            // The progress starts on the normal gaze image and transform; SetPageStatus later
            // swaps both.
            usedCircularProgress = usedCameraUI.AddComponent<CircularProgress>();
            usedCircularProgress.m_Image = guiProgress.GetComponent<Image>();
            usedCircularProgress.m_Transform = guiProgress.transform;
            usedCircularProgress.m_Camera = usedCamera.transform;
            // Each hint goes through a private handler, so subscribers attach to the scene rather
            // than to the progress component.
            usedCircularProgress.OnPreNextPage += HandlePreNextPage;
            usedCircularProgress.OnPrePrevPage += HandlePrePrevPage;
            usedCircularProgress.OnPrePageOut += HandlePrePageOut;

            usedVREyeRaycaster = usedCamera.AddComponent<VREyeRaycaster>();
            usedVREyeRaycaster.m_Camera = usedCamera.transform;
            usedVREyeRaycaster.m_VrInput = usedVRInput;
            // Reticle is looked up, not added, so the raycaster gets null unless the camera
            // already carries one.
            usedVREyeRaycaster.m_Reticle = usedCamera.GetComponent<Reticle>();
            usedVREyeRaycaster.m_CircularProgress = usedCircularProgress;
            usedVREyeRaycaster.VrInteractionScene = this;
        }

        /// <summary>
        /// The null check is needed because raising an event that has no subscribers throws
        /// NullReferenceException.
        /// </summary>
        private void HandlePreNextPage()
        {
            if (OnPrepareNextPage != null)
            {
                OnPrepareNextPage();
            }
        }

        private void HandlePrePrevPage()
        {
            if (OnPreparePrevPage != null)
            {
                OnPreparePrevPage();
            }
        }

        private void HandlePrePageOut()
        {
            if (OnPreparePageOut != null)
            {
                OnPreparePageOut();
            }
        }

        /// <summary>
        /// Normal state: every arrow is hidden, and the progress is back on guiProgress and its
        /// transform.
        /// </summary>
        public override void SwitchNormalHintPoint()
        {
            base.SwitchNormalHintPoint();
            SetPageStatus(false, false, guiProgress);
        }

        /// <summary>
        /// Next page: the next arrows show, the previous arrows hide, and the progress draws on the
        /// ring image inside ringProgressUI.
        /// </summary>
        public override void SwitchNextPageHintPoint()
        {
            base.SwitchNextPageHintPoint();
            SetPageStatus(true, true, ringProgress);
        }

        public override void SwitchPrevPageHintPoint()
        {
            base.SwitchPrevPageHintPoint();
            SetPageStatus(true, false, ringProgress);
        }

        /// <summary>
        /// 翻页提示时圆环进度改用翻页圆环，并显示对应方向的箭头
        /// </summary>
        private void SetPageStatus(bool isPage, bool isNext, GameObject progress)
        {
            foreach (GameObject arrow in ringNextPageArrow)
            {
                arrow.SetActive(isPage && isNext);
            }
            // Example: with isPage true and isNext false, every previous-page arrow shows and each
            // next-page arrow hides.
            foreach (GameObject arrow in ringPrevPageArrow)
            {
                arrow.SetActive(isPage && !isNext);
            }
            // The reticle is optional; its page flag is set only when the camera has one.
            Reticle reticle = usedCamera.GetComponent<Reticle>();
            if (reticle != null)
            {
                reticle.IsPageStatus = isPage;
            }
            usedCircularProgress.IsPageStatus = isPage;
            usedCircularProgress.IsPreNextPage = isNext;
            usedCircularProgress.m_Image = progress.GetComponent<Image>();
            // The image comes from the argument but the transform comes from isPage, so callers
            // must pass the ring image exactly when isPage is true.
            usedCircularProgress.m_Transform = isPage ? ringProgressUI.transform : guiProgress.transform;
        }
    }
}
