/*
 * Drives a paged video list in which each page of items sits on one face of a six-sided ring and
 * the ring turns 60 degrees per page. At wake-up it builds six fixed sets of item positions and
 * rotations, one per ring face, and binds three list states (local, category, AirPlay) to their
 * parent Transforms. Swipes and the Wrap methods start an iTween rotation of the current list's
 * parent and then update that list's page number, angle and queue of live page canvases. The queue
 * keeps at most three pages, the current page and its neighbours, so pages are created and
 * destroyed as the ring turns. Each frame the current page is copied into the PageController and
 * the next/prev arrows on the CenterController are shown or hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;
using VRStandardAssets.Utils;

namespace VRPlayer.GUIs
{

    /// <summary>
    /// MonoBehaviour that owns the three list states and the shared ring geometry; all paging goes
    /// through CurrentListInfo, so the Switch methods must set it before any swipe or Wrap call is
    /// handled.
    /// </summary>
    public class CylinderListController : MonoBehaviour
    {
        public const float COFFEICIENT = 1.5f;

        public const float VIDEO_OFFSET_Y = 0.0f;
        public const float SCALE_OFFSET = 0.16f;

        public CenterController centerController;
        public PageController pageController;
        public MainMenuScene mainMenuScene;
        public TopController topController;
        public Transform localList;
        public Transform featuredList;
        public Transform airplayList;

        /// <summary>
        /// Page number of the first page; PrevPage stops here and PrevPageEnd adds no left-hand
        /// neighbour when it reaches it.
        /// </summary>
        private const int FIRST_PAGE = 0;
        private const int BASE_CYLINDER_SCALE_RATIO = 9;
        /// <summary>
        /// Upper bound on live pages per list: the current page plus one neighbour on each side. A
        /// fourth page pushed by a turn is evicted at once from the far end.
        /// </summary>
        private const int PAGE_DEQUE_MAX_COUNT = 3;
        /// <summary>
        /// Degrees the list parent turns per page; 360 / 60 gives the six ring faces that match the
        /// six entries of pageItemTransforms.
        /// </summary>
        private const int ROTATE_ANGLE = 60;
        /// <summary>
        /// Distance that CalculatePopupPosition pulls each item's popup point toward the vertical
        /// axis in the XZ plane.
        /// </summary>
        private const float PUPUP_DISTANCE = 0.2f;
        /// <summary>
        /// Duration in seconds of the iTween rotation started by RotateAngleAnim.
        /// </summary>
        private const float POP_ANIMATION_TIME = 0.65f;
        /// <summary>
        /// 视频封面Transform集合
        /// </summary>
        private readonly List<PageItemTransform> pageItemTransforms = new List<PageItemTransform>();
        /// <summary>
        /// Prefab cloned by CreatePage for every page canvas; Awake throws if it is not assigned.
        /// </summary>
        public PageCanvas pagePrefab;
        /// <summary>
        /// Each ListInfo keeps its own page, angle, canvases and queue, so switching lists and back
        /// resumes where that list was left.
        /// </summary>
        private readonly ListInfo localListInfo = new ListInfo("Local");
        private readonly ListInfo categoryListInfo = new ListInfo("Category");
        private readonly ListInfo airplaylistInfo = new ListInfo("AirPlay");
        /// <summary>
        /// List that swipes, paging and UpdatePageStatus act on. It is set to the local list in
        /// InitializationListInfo and replaced by the Switch methods.
        /// </summary>
        public ListInfo CurrentListInfo { get; set; }
        
        void Awake()
        {
            // Every serialized reference is checked before anything else runs; the first missing
            // one throws MissingComponentException, and the geometry and list setup below are then
            // skipped.
            if (centerController == null)
            {
                throw new MissingComponentException("CenterController not attached");
            }

            if (pageController == null)
            {
                throw new MissingComponentException("PageController not attached");
            }

            if (mainMenuScene == null)
            {
                throw new MissingComponentException("MainMenuScene not attached");
            }

            if (topController == null)
            {
                throw new MissingComponentException("topController not attached");
            }

            if (localList == null)
            {
                throw new MissingComponentException("LocaList not attached");
            }

            if (featuredList == null)
            {
                throw new MissingComponentException("FeaturedList not attached");
            }
            if (airplayList == null)
            {
                throw new MissingComponentException("AirplayList not attached");
            }

            if (pagePrefab == null)
            {
                throw new MissingComponentException("PagePrefab not attached");
            }

            // Must run before any page is created, because CreatePage takes page %
            // pageItemTransforms.Count and an empty list would make that an integer division by
            // zero.
            GeneratorPageItemTransforms();
            // Binds each ListInfo to its parent Transform and makes the local list current, so
            // CurrentListInfo is non-null from here on.
            InitializationListInfo();
        }

        void OnEnable()
        {
            // Subscriptions are added here and removed in OnDisable with the same handlers, so a
            // disabled controller gets no swipe or prepare-page callbacks. mainMenuScene and its
            // UsedVRInput must exist by this point.
            mainMenuScene.UsedVRInput.OnSwipe += HandleSwipe;
            mainMenuScene.OnPrepareNextPage += HandlePrepareNextPage;
            mainMenuScene.OnPreparePrevPage += HandlePreparePrevPage;
            mainMenuScene.OnPreparePageOut += HandlePreparePageOut;
        }

        void OnDisable()
        {
            mainMenuScene.UsedVRInput.OnSwipe -= HandleSwipe;
            mainMenuScene.OnPrepareNextPage -= HandlePrepareNextPage;
            mainMenuScene.OnPreparePrevPage -= HandlePreparePrevPage;
            mainMenuScene.OnPreparePageOut -= HandlePreparePageOut;
        }

        /// <summary>
        /// Clears the prepare-turn state set by HandlePreparePrevPage or HandlePrepareNextPage.
        /// Every canvas gets IsPrepareTurnPage reset, and the current page and its two neighbours
        /// also have both hint backgrounds hidden.
        /// </summary>
        private void HandlePreparePageOut()
        {
            foreach (PageCanvas pageCanvas in CurrentListInfo.PageCanvases)
            {
                pageCanvas.PageInfo.IsPrepareTurnPage = false;
                if (CurrentListInfo.CurrentPage == pageCanvas.PageInfo.Page)
                {
                    pageCanvas.HidePrePrevBackground();
                    pageCanvas.HidePreNextBackground();
                }

                // The neighbours are handled as well, because the hint is shown on the lowest or
                // highest live page, which is a neighbour of the current page.
                if (CurrentListInfo.CurrentPage - 1 == pageCanvas.PageInfo.Page || CurrentListInfo.CurrentPage + 1 == pageCanvas.PageInfo.Page)
                {
                    pageCanvas.HidePrePrevBackground();
                    pageCanvas.HidePreNextBackground();
                }
            }
        }

        /// <summary>
        /// Marks the lowest-numbered live page as about to turn and shows its previous-page hint.
        /// Example: live pages 3, 4, 5 give minPage 3. With no canvases minPage stays int.MaxValue
        /// and nothing is marked.
        /// </summary>
        private void HandlePreparePrevPage()
        {
            int minPage = int.MaxValue;
            foreach (PageCanvas pageCanvas in CurrentListInfo.PageCanvases)
            {
                if (minPage >= pageCanvas.PageInfo.Page)
                {
                    minPage = pageCanvas.PageInfo.Page;
                }
            }

            // Only the first canvas with the minimum page is marked, because of the break.
            foreach (PageCanvas pageCanvas in CurrentListInfo.PageCanvases)
            {
                if (minPage == pageCanvas.PageInfo.Page)
                {
                    pageCanvas.PageInfo.IsPrepareTurnPage = true;
                    pageCanvas.ShowPreparePrevBackground();
                    break;
                }
            }
        }

        /// <summary>
        /// Mirror of HandlePreparePrevPage for the highest-numbered live page. maxPage starts at 0,
        /// so a list holding only page 0 still marks page 0, and an empty list marks nothing.
        /// </summary>
        private void HandlePrepareNextPage()
        {
            int maxPage = 0;
            foreach (PageCanvas pageCanvas in CurrentListInfo.PageCanvases)
            {
                if (maxPage <= pageCanvas.PageInfo.Page)
                {
                    maxPage = pageCanvas.PageInfo.Page;
                }
            }

            foreach (PageCanvas pageCanvas in CurrentListInfo.PageCanvases)
            {
                if (maxPage == pageCanvas.PageInfo.Page)
                {
                    pageCanvas.PageInfo.IsPrepareTurnPage = true;
                    pageCanvas.ShowPrepareNextBackground();
                    break;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Keeps the PageController and the arrow visibility in step with the current list on
            // every frame, including frames in the middle of a rotation.
            UpdatePageStatus();
        }

        /// <summary>
        /// A left swipe goes to the next page and a right swipe to the previous one; NONE and any
        /// other value are ignored.
        /// </summary>
        private void HandleSwipe(VRStandardAssets.Utils.VRInput.SwipeDirection swipeDirection)
        {
            switch (swipeDirection)
            {
                case VRInput.SwipeDirection.NONE:
                    break;

                case VRInput.SwipeDirection.LEFT:
                    NextPageWrap();
                    break;

                case VRInput.SwipeDirection.RIGHT:
                    PrevPageWrap();
                    break;

                default:
                    break;
            }
        }

        public void PrevPageWrap()
        {
            // A swipe during a rotation is dropped, so one animation finishes before the next page
            // change. HandlePreparePageOut then clears any prepare-turn hint left from before the
            // turn.
            if (!CurrentListInfo.IsRotating && pageController.IsHasPrePage())
            {
                PrevPage();
                HandlePreparePageOut();
            }
        }

        /// <summary>
        /// Paging forward in a category list can ask VideoSourceManager for more data before
        /// moving. realPageCount is read once and used by both checks below.
        /// </summary>
        public void NextPageWrap()
        {
            int realPageCount = PageController.GetRealPageCount();
            // Example: with 10 real pages and CurrentPage 8, 10 - 8 = 2, so a refresh starts and
            // the page still advances.
            if (VideoSourceManager.Instance.IsCategoryType && pageController.IsHasNextPage() && realPageCount - pageController.CurrentPage <= 2)
            {
                VideoSourceManager.Instance.StartRefresh();
            }

            // Example: with 10 real pages and CurrentPage 10, 10 - 10 = 0 < 1, so the call only
            // logs and returns without turning.
            if (VideoSourceManager.Instance.IsCategoryType && pageController.IsHasNextPage() && realPageCount - pageController.CurrentPage < 1)
            {
                Debug.Log("Not more data");
                return;
            }

            // Same rotation guard as PrevPageWrap. NextPage has no end-of-list check of its own
            // and relies on IsHasNextPage here.
            if (!CurrentListInfo.IsRotating && pageController.IsHasNextPage())
            {
                NextPage();
                HandlePreparePageOut();
            }
        }

        /// <summary>
        /// The three Clear methods reset one list each through ClearListUi; the list is rebuilt the
        /// next time it is made current.
        /// </summary>
        public void ClearCategoryUi()
        {
            ClearListUi(categoryListInfo);
        }

        public void ClearLocalUi()
        {
            ClearListUi(localListInfo);
        }

        public void ClearAirPlayUi()
        {
            ClearListUi(airplaylistInfo);
        }

        /// <summary>
        /// Clears all three lists; each is rebuilt lazily by InitializationPage when it is next
        /// shown.
        /// </summary>
        public void ClearAllListUi()
        {
            ClearLocalUi();
            ClearCategoryUi();
            ClearAirPlayUi();
        }

        /// <summary>
        /// Rebuilds the current list from scratch. ClearListUi sets IsInitialized to false, so
        /// InitializationPage creates the start pages again from
        /// VideoSourceManager.Instance.LastPage.
        /// </summary>
        public void ReloadCurrentListItems()
        {
            ClearListUi(CurrentListInfo);
            InitializationPage();
        }

        /// <summary>
        /// Resets the list's rotation, page and angle, destroys every canvas it owns and empties
        /// both collections. The canvases are shared between PageCanvases and PageDeque, so the
        /// same canvas can appear in both loops.
        /// </summary>
        private void ClearListUi(ListInfo listInfo)
        {
            ResetListAngle(listInfo);
            foreach (var pageCanvas in listInfo.PageCanvases)
            {
                pageCanvas.DestroyItems();
                Destroy(pageCanvas.gameObject);
            }

            listInfo.PageCanvases.Clear();
            foreach (var pageCanvas in listInfo.PageDeque)
            {
                pageCanvas.DestroyItems();
                Destroy(pageCanvas);
            }
            listInfo.PageDeque.Clear();
            // Lowering the flag is what lets InitializationPage rebuild this list later.
            listInfo.IsInitialized = false;
        }

        private void ResetListAngle(ListInfo listInfo)
        {
            // Rotation, page and angle are reset together so that Angle keeps matching the
            // parent's actual rotation.
            listInfo.ParentTransform.localRotation = Quaternion.Euler(0, 0, 0);
            listInfo.CurrentPage = 0;
            listInfo.Angle = 0;
        }

        /// <summary>
        /// Makes the local list current, builds its pages if needed, shows only the local root and
        /// reapplies the stored angle so the ring faces the list's current page.
        /// </summary>
        public void SwitchToLocalList()
        {
            CurrentListInfo = localListInfo;
            InitializationPage();
            localList.gameObject.SetActive(true);
            featuredList.gameObject.SetActive(false);
            airplayList.gameObject.SetActive(false);
            CurrentListInfo.ParentTransform.localRotation = Quaternion.Euler(0, CurrentListInfo.Angle, 0);
            topController.ListInfo = CurrentListInfo;
        }

        /// <summary>
        /// Builds the start pages of CurrentListInfo only once per list; the flag is raised before
        /// the build, and only ClearListUi lowers it again.
        /// </summary>
        public void InitializationPage()
        {
            if (!CurrentListInfo.IsInitialized)
            {
                CurrentListInfo.IsInitialized = true;
                InitializationStartPage(CurrentListInfo);
            }
        }

        /// <summary>
        /// Same steps as SwitchToLocalList for the category list, shown under the featuredList
        /// root.
        /// </summary>
        public void SwitchToCategoryList()
        {
            CurrentListInfo = categoryListInfo;
            InitializationPage();
            topController.ListInfo = CurrentListInfo;
            localList.gameObject.SetActive(false);
            featuredList.gameObject.SetActive(true);
            airplayList.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same steps as SwitchToLocalList for the AirPlay list; the stored angle is reapplied
        /// after the root is shown.
        /// </summary>
        public void SwitchToAirplayList()
        {
            CurrentListInfo = airplaylistInfo;
            InitializationPage();
            topController.ListInfo = CurrentListInfo;
            localList.gameObject.SetActive(false);
            featuredList.gameObject.SetActive(false);
            airplayList.gameObject.SetActive(true);
            CurrentListInfo.ParentTransform.localRotation = Quaternion.Euler(0, CurrentListInfo.Angle, 0);
        }

        /// <summary>
        /// Hides all three list roots without touching any ListInfo, so a later Switch call shows
        /// the list with its pages and angle as they were.
        /// </summary>
        public void SwitchToFound()
        {
            localList.gameObject.SetActive(false);
            featuredList.gameObject.SetActive(false);
            airplayList.gameObject.SetActive(false);
        }

        public void SwitchToSetting()
        {
            localList.gameObject.SetActive(false);
            featuredList.gameObject.SetActive(false);
            airplayList.gameObject.SetActive(false);
        }

        /// <summary>
        /// iTween onupdate callback. It turns the current list's parent to the animated angle each
        /// frame. Angle values are always multiples of ROTATE_ANGLE, so both the start value and
        /// the end value clear IsPreRotating.
        /// </summary>
        private void OnAnimUpdate(int angle)
        {
            CurrentListInfo.ParentTransform.localRotation = Quaternion.Euler(0, angle, 0);
            if (angle % ROTATE_ANGLE == 0)
            {
                CurrentListInfo.IsPreRotating = false;
            }
        }

        /// <summary>
        /// iTween onstart callback. It raises both flags; IsRotating blocks PrevPageWrap and
        /// NextPageWrap until OnAnimCompleted lowers it.
        /// </summary>
        private void OnAnimStart()
        {
            CurrentListInfo.IsRotating = true;
            CurrentListInfo.IsPreRotating = true;
        }

        private void OnAnimCompleted()
        {
            CurrentListInfo.IsRotating = false;
        }

        /// <summary>
        /// iTween calls the handlers by the string names given, so renaming OnAnimUpdate,
        /// OnAnimStart or OnAnimCompleted breaks the animation callbacks. easeOutBack overshoots
        /// the end value before settling on it.
        /// </summary>
        private void RotateAngleAnim(int startV, int endV)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", startV, "to", endV, "easetype", iTween.EaseType.easeOutBack,
                "time", POP_ANIMATION_TIME,
                "onupdate", "OnAnimUpdate",
                "onstart", "OnAnimStart",
                "oncomplete", "OnAnimCompleted"));
        }

        /// <summary>
        /// 更新page状态
        /// </summary>
        private void UpdatePageStatus()
        {
            // The null checks let this run safely on frames before a list is current.
            if (CurrentListInfo != null && pageController != null && centerController != null)
            {
                if (VideoSourceManager.Instance.IsLocalType || VideoSourceManager.Instance.IsAirPlayType || VideoSourceManager.Instance.IsCategoryType)
                {
                    // The page is copied only for the local, AirPlay and category source types;
                    // for other types the PageController keeps its own page.
                    pageController.CurrentPage = CurrentListInfo.CurrentPage;
                }


                // Arrow visibility always follows the PageController, whatever the source type.
                centerController.NextPage.SetActive(pageController.IsHasNextPage());
                centerController.PrePage.SetActive(pageController.IsHasPrePage());
            }
        }

        /// <summary>
        /// Does nothing on page 0. Otherwise it animates from the stored angle to angle + 60, then
        /// updates the list state to the target page at once.
        /// </summary>
        private void PrevPage()
        {
            if (CurrentListInfo.CurrentPage == FIRST_PAGE)
            {
                return;
            }
            // RotateAngleAnim must get the old angle before PrevPageEnd changes it, so the
            // animation starts from where the ring actually is.
            RotateAngleAnim(CurrentListInfo.Angle, CurrentListInfo.Angle + ROTATE_ANGLE);
            // StartCoroutine runs the body at once until its first yield; this body only ever
            // yields break, so all of its bookkeeping finishes inside this call.
            StartCoroutine(PrevPageEnd());
        }

        private void NextPage()
        {
            // Same ordering as PrevPage: the animation takes the old angle, then NextPageEnd moves
            // Angle and CurrentPage to the target right away.
            RotateAngleAnim(CurrentListInfo.Angle, CurrentListInfo.Angle - ROTATE_ANGLE);
            NextPageEnd();
        }

        /// <summary>
        /// Moves the list one page back and keeps the queue to the current page and its neighbours.
        /// Example: at page 5 with queue [4,5,6], the page becomes 4, page 3 is pushed to the front
        /// giving [3,4,5,6], and page 6 is removed from the back.
        /// </summary>
        IEnumerator PrevPageEnd()
        {
            var listInfo = CurrentListInfo;

            listInfo.Angle += ROTATE_ANGLE;
            listInfo.CurrentPage--;

            PageCanvas dequePage = null;
            // On page 0 there is no left neighbour to add. Instead the right-most page is dropped,
            // e.g. [0,1,2] becomes [0,1].
            if (listInfo.CurrentPage != FIRST_PAGE)
            {
                OfferFirst(listInfo.PageDeque, CreateLeftPage(listInfo));
            }
            else
            {
                dequePage = PollLast(listInfo.PageDeque);
                if (dequePage != null)
                {
                    dequePage.DestroyItems();
                    Destroy(dequePage.gameObject);
                    // The canvas is removed from PageCanvases too, so the prepare handlers never
                    // see a destroyed page.
                    listInfo.PageCanvases.Remove(dequePage);
                }
            }

            // A queue of three or fewer pages is already within the limit, so nothing more is
            // evicted.
            if (listInfo.PageDeque.Count <= PAGE_DEQUE_MAX_COUNT)
            {
                yield break;
            }

            //清除队列中新页面引起的溢出<first page can cause list is full>
            dequePage = PollLast(listInfo.PageDeque);
            if (dequePage != null)
            {
                dequePage.DestroyItems();
                Destroy(dequePage.gameObject);
                listInfo.PageCanvases.Remove(dequePage);
            }
        }

        /// <summary>
        /// Moves the list one page forward. Example: at page 4 with queue [3,4,5], the page becomes
        /// 5, page 6 is enqueued giving [3,4,5,6], and page 3 is dequeued and destroyed. Starting
        /// from page 0 with [0,1], the queue grows to [0,1,2] and nothing is evicted.
        /// </summary>
        void NextPageEnd()
        {
            var listInfo = CurrentListInfo;

            listInfo.Angle -= ROTATE_ANGLE;
            listInfo.CurrentPage++;
            listInfo.PageDeque.Enqueue(CreateRightPage(listInfo));


            if (listInfo.PageDeque.Count <= PAGE_DEQUE_MAX_COUNT)
            {
                return;
            }

            //清除队列中新页面引起的溢出
            var dequePage = listInfo.PageDeque.Dequeue();
            dequePage.DestroyItems();
            Destroy(dequePage.gameObject);
            listInfo.PageCanvases.Remove(dequePage);
        }

        /// <summary>
        /// 创建右侧page
        /// </summary>
        /// <returns></returns>
        private PageCanvas CreateRightPage(ListInfo listInfo)
        {
            // Builds the page after the current one on the ring face page % 6. Example: at page 5
            // the new page 6 uses face 0, the same face as page 0.
            return CreatePage(listInfo, listInfo.CurrentPage + 1, (listInfo.CurrentPage + 1) % pageItemTransforms.Count);
        }

        /// <summary>
        /// 创建左侧page
        /// </summary>
        /// <returns></returns>
        private PageCanvas CreateLeftPage(ListInfo listInfo)
        {
            // Builds the page before the current one. It is only called while CurrentPage is at
            // least 1, so the index stays non-negative. Example: page 7 gives page 6 on face 0.
            return CreatePage(listInfo, listInfo.CurrentPage - 1, (listInfo.CurrentPage - 1) % pageItemTransforms.Count);
        }

        /// <summary>
        /// Instantiates one page canvas for the given page number and ring face, parents it under
        /// the list's Transform and records it in PageCanvases. The caller decides where it goes in
        /// PageDeque.
        /// </summary>
        private PageCanvas CreatePage(ListInfo listInfo, int newPage, int pageTransformIndex)
        {
            var pageInfo = new PageInfo();
            pageInfo.ListInfo = listInfo;
            pageInfo.Page = newPage;
            pageInfo.Name = "Page " + pageInfo.Page;
            // The page takes its item positions from the shared face set; pages six apart use the
            // same set and are never live at the same time.
            pageInfo.ItemTransform = pageItemTransforms[pageTransformIndex];

            var pageCanvas = Instantiate(pagePrefab);
            pageCanvas.PageInfo = pageInfo;
            pageCanvas.gameObject.transform.SetParent(listInfo.ParentTransform);
            pageCanvas.gameObject.transform.name = ("Page " + pageInfo.Page);
            // Local rotation is reset to identity so the page turns only with its parent; the face
            // is set by the item positions and rotations instead.
            pageCanvas.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            pageCanvas.gameObject.SetActive(true);

            listInfo.PageCanvases.Add(pageCanvas);

            return pageCanvas;
        }

        /// <summary>
        /// Builds the first visible pages of a list around VideoSourceManager.Instance.LastPage and
        /// turns the parent to match. It is only called with CurrentListInfo, so listInfo and
        /// CurrentListInfo are the same object here.
        /// </summary>
        private void InitializationStartPage(ListInfo listInfo)
        {

            // Example: LastPage 4 gives -240; LastPage 7 gives -420 % 360 = -60, which matches
            // page 7 sitting on face 7 % 6 = 1.
            CurrentListInfo.Angle = (-1 * ROTATE_ANGLE * VideoSourceManager.Instance.LastPage) % 360;
            listInfo.CurrentPage = VideoSourceManager.Instance.LastPage;//激活起始页
            CurrentListInfo.ParentTransform.localRotation = Quaternion.Euler(0, CurrentListInfo.Angle, 0);
            // On the first page only the page and its right neighbour are created, e.g. [0,1].
            if (listInfo.CurrentPage == FIRST_PAGE)
            {
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage, listInfo.CurrentPage % pageItemTransforms.Count));
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage + 1, (listInfo.CurrentPage + 1) % pageItemTransforms.Count));
            }
            else if (listInfo.CurrentPage == PageController.GetRealPageCount() - 1)//from last page
            {
                // On the last page only the left neighbour and the page are created, e.g. for 10
                // real pages and LastPage 9 the queue is [8,9].
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage - 1, (listInfo.CurrentPage - 1) % pageItemTransforms.Count));
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage, listInfo.CurrentPage % pageItemTransforms.Count));
            }
            else
            {
                // Otherwise three pages are queued in ascending order, e.g. LastPage 4 gives
                // [3,4,5]. PrevPageEnd and NextPageEnd rely on this ascending order when they
                // evict from the ends.
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage - 1, (listInfo.CurrentPage - 1) % pageItemTransforms.Count));
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage, listInfo.CurrentPage % pageItemTransforms.Count));
                listInfo.PageDeque.Enqueue(CreatePage(listInfo, listInfo.CurrentPage + 1, (listInfo.CurrentPage + 1) % pageItemTransforms.Count));
            }

            // Updates the PageController page and the arrows right away instead of waiting for the
            // next Update.
            UpdatePageStatus();
        }

        /// <summary>
        /// 生成page transform集合
        /// </summary>
        private void GeneratorPageItemTransforms()
        {
            // The order sets each face index: 0 center, 1 right, 2 back right, 3 back center, 4
            // back left, 5 left. Page p uses index p % 6, and the parent turns -60 degrees per
            // page to bring that face around.
            pageItemTransforms.Add(GeneratorCenterPageItemTransforms());
            pageItemTransforms.Add(GeneratorRightPageItemTransforms());
            pageItemTransforms.Add(GeneratorBackRightPageItemTransforms());
            pageItemTransforms.Add(GeneratorBackCenterPageItemTransforms());
            pageItemTransforms.Add(GeneratorBackLeftPageItemTransforms());
            pageItemTransforms.Add(GeneratorLeftPageItemTransforms());
        }

        /// <summary>
        /// center display
        /// </summary>
        /// <returns></returns>
        private PageItemTransform GeneratorCenterPageItemTransforms()
        {
            // Face 0 holds twelve items in three rows of four, with rows at three y values. Index
            // = row * 4 + column, and x rises from column 0 to column 3. The three lists must stay
            // the same length and in the same order, because one index reads all three.
            var itemPositions = new List<Vector3>();
            var rotationItems = new List<Quaternion>();
            var popupPositionItems = new List<Vector3>();
            Vector3 itemPosition;

            itemPosition = new Vector3(-1.6905006f, 0.85500216f, 4.1100006f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            // The four column rotations of this face are 337.4, 352.4, 7.5 and 22.6 degrees; each
            // later face adds 60 to them, one ROTATE_ANGLE per face.
            rotationItems.Add(Quaternion.Euler(0, 337.4f, 0));

            itemPosition = new Vector3(-0.55799884f, 0.85500216f, 4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 352.4f, 0));

            itemPosition = new Vector3(0.6119993f, 0.85500216f, 4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 7.5f, 0));

            itemPosition = new Vector3(1.7520021f, 0.85500216f, 4.1100006f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 22.6f, 0));

            itemPosition = new Vector3(-1.6905006f, 0.16950087f, 4.1100006f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 337.4f, 0));

            itemPosition = new Vector3(-0.55799884f, 0.16950087f, 4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 352.4f, 0));

            itemPosition = new Vector3(0.6119993f, 0.16950087f, 4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 7.5f, 0));

            itemPosition = new Vector3(1.7520021f, 0.16950087f, 4.1100006f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 22.6f, 0));

            itemPosition = new Vector3(-1.6905006f, -0.52199703f, 4.1100006f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 337.4f, 0));

            itemPosition = new Vector3(-0.55799884f, -0.52199703f, 4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 352.4f, 0));

            itemPosition = new Vector3(0.6119993f, -0.52199703f, 4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 7.5f, 0));

            itemPosition = new Vector3(1.7520021f, -0.52199703f, 4.1100006f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 22.6f, 0));

            // The three parallel lists are handed over as one PageItemTransform for CreatePage to
            // attach to a page.
            return new PageItemTransform
            {
                PositionItems = itemPositions,
                RotationItems = rotationItems,
                PopupPositionItems = popupPositionItems
            };
        }

        /// <summary>
        /// 右侧枚举
        /// </summary>
        /// <returns></returns>
        private PageItemTransform GeneratorRightPageItemTransforms()
        {
            // Face 1, same layout as face 0: three rows of four, with column rotations 37.4, 52.4,
            // 67.5 and 82.6 degrees.
            var itemPositions = new List<Vector3>();
            var rotationItems = new List<Quaternion>();
            var popupPositionItems = new List<Vector3>();
            Vector3 itemPosition;

            itemPosition = new Vector3(2.7141066f, 0.855011f, 3.519026f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 37.4f, 0));

            itemPosition = new Vector3(3.54017f, 0.855011f, 2.6882362f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 52.4f, 0));

            itemPosition = new Vector3(4.1251707f, 0.855011f, 1.6749783f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 67.5f, 0));

            itemPosition = new Vector3(4.435352f, 0.855011f, 0.53773546f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 82.6f, 0));

            itemPosition = new Vector3(2.7141066f, 0.16949844f, 3.519026f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 37.4f, 0));

            itemPosition = new Vector3(3.54017f, 0.16949844f, 2.6882362f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 52.4f, 0));

            itemPosition = new Vector3(4.1251707f, 0.16949844f, 1.6749783f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 67.5f, 0));

            itemPosition = new Vector3(4.435352f, 0.16949844f, 0.53773546f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 82.6f, 0));

            itemPosition = new Vector3(2.7141066f, -0.521988f, 3.519026f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 37.4f, 0));

            itemPosition = new Vector3(3.54017f, -0.521988f, 2.6882362f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 52.4f, 0));

            itemPosition = new Vector3(4.1251707f, -0.521988f, 1.6749783f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 67.5f, 0));

            itemPosition = new Vector3(4.435352f, -0.521988f, 0.53773546f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 82.6f, 0));

            return new PageItemTransform
            {
                PositionItems = itemPositions,
                RotationItems = rotationItems,
                PopupPositionItems = popupPositionItems
            };
        }

        /// <summary>
        /// 右背侧枚举
        /// </summary>
        /// <returns></returns>
        private PageItemTransform GeneratorBackRightPageItemTransforms()
        {
            // Face 2, same layout: column rotations about 97.4, 112.4, 127.5 and 142.6 degrees.
            var itemPositions = new List<Vector3>();
            var rotationItems = new List<Quaternion>();
            var popupPositionItems = new List<Vector3>();
            Vector3 itemPosition;
            itemPosition = new Vector3(4.404616f, 0.855011f, -0.590964f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 97.39999f, 0));

            itemPosition = new Vector3(4.0981708f, 0.855011f, -1.7217559f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 112.4f, 0));

            itemPosition = new Vector3(3.513158f, 0.855011f, -2.7350469f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 127.4999f, 0));

            itemPosition = new Vector3(2.683376f, 0.855011f, -3.5722547f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 142.6f, 0));

            itemPosition = new Vector3(4.404616f, 0.16949844f, -0.590964f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 97.39999f, 0));

            itemPosition = new Vector3(4.0981708f, 0.16949844f, -1.7217559f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 112.4f, 0));

            itemPosition = new Vector3(3.513158f, 0.16949844f, -2.7350469f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 127.4999f, 0));

            itemPosition = new Vector3(2.683376f, 0.16949844f, -3.5722547f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 142.6f, 0));

            itemPosition = new Vector3(4.404616f, -0.521988f, -0.590964f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 97.39999f, 0));

            itemPosition = new Vector3(4.0981708f, -0.521988f, -1.7217559f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 112.4f, 0));

            itemPosition = new Vector3(3.513158f, -0.521988f, -2.7350469f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 127.4999f, 0));

            itemPosition = new Vector3(2.683376f, -0.521988f, -3.5722547f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 142.6f, 0));

            return new PageItemTransform
            {
                PositionItems = itemPositions,
                RotationItems = rotationItems,
                PopupPositionItems = popupPositionItems
            };
        }

        /// <summary>
        /// 背后中间枚举
        /// </summary>
        /// <returns></returns>
        private PageItemTransform GeneratorBackCenterPageItemTransforms()
        {
            // Face 3, same layout: column rotations 157.4, 172.4, 187.5 and 202.6 degrees.
            var itemPositions = new List<Vector3>();
            var rotationItems = new List<Quaternion>();
            var popupPositionItems = new List<Vector3>();
            Vector3 itemPosition;
            itemPosition = new Vector3(1.6905086f, 0.855011f, -4.1099987f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 157.4f, 0));

            itemPosition = new Vector3(0.557992f, 0.855011f, -4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 172.4f, 0));

            itemPosition = new Vector3(-0.6120319f, 0.855011f, -4.410008f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 187.5f, 0));

            itemPosition = new Vector3(-1.7519903f, 0.855011f, -4.109999f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 202.6f, 0));

            itemPosition = new Vector3(1.6905086f, 0.16949844f, -4.1099987f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 157.4f, 0));

            itemPosition = new Vector3(0.557992f, 0.16949844f, -4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 172.4f, 0));

            itemPosition = new Vector3(-0.6120319f, 0.16949844f, -4.410008f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 187.5f, 0));

            itemPosition = new Vector3(-1.7519903f, 0.16949844f, -4.109999f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 202.6f, 0));

            itemPosition = new Vector3(1.6905086f, -0.521988f, -4.1099987f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 157.4f, 0));

            itemPosition = new Vector3(0.557992f, -0.521988f, -4.410001f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 172.4f, 0));

            itemPosition = new Vector3(-0.6120319f, -0.521988f, -4.410008f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 187.5f, 0));

            itemPosition = new Vector3(-1.7519903f, -0.521988f, -4.109999f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 202.6f, 0));

            return new PageItemTransform
            {
                PositionItems = itemPositions,
                RotationItems = rotationItems,
                PopupPositionItems = popupPositionItems
            };
        }

        /// <summary>
        /// 左背侧枚举
        /// </summary>
        /// <returns></returns>
        private PageItemTransform GeneratorBackLeftPageItemTransforms()
        {
            // Face 4, same layout: column rotations 217.4, 232.4, 247.5 and 262.6 degrees.
            var itemPositions = new List<Vector3>();
            var rotationItems = new List<Quaternion>();
            var popupPositionItems = new List<Vector3>();
            Vector3 itemPosition;
            itemPosition = new Vector3(-2.7141101f, 0.855011f, -3.5190315f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 217.4f, 0));

            itemPosition = new Vector3(-3.5401778f, 0.855011f, -2.6882424f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 232.4f, 0));

            itemPosition = new Vector3(-4.125188f, 0.855011f, -1.6749692f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 247.5f, 0));

            itemPosition = new Vector3(-4.4353657f, 0.855011f, -0.5377409f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 262.6f, 0));

            itemPosition = new Vector3(-2.7141101f, 0.16949844f, -3.5190315f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 217.4f, 0));

            itemPosition = new Vector3(-3.5401778f, 0.16949844f, -2.6882424f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 232.4f, 0));

            itemPosition = new Vector3(-4.125188f, 0.16949844f, -1.6749692f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 247.5f, 0));

            itemPosition = new Vector3(-4.4353657f, 0.16949844f, -0.5377409f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 262.6f, 0));

            itemPosition = new Vector3(-2.7141101f, -0.521988f, -3.5190315f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 217.4f, 0));

            itemPosition = new Vector3(-3.5401778f, -0.521988f, -2.6882424f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 232.4f, 0));

            itemPosition = new Vector3(-4.125188f, -0.521988f, -1.6749692f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 247.5f, 0));

            itemPosition = new Vector3(-4.4353657f, -0.521988f, -0.5377409f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 262.6f, 0));

            return new PageItemTransform
            {
                PositionItems = itemPositions,
                RotationItems = rotationItems,
                PopupPositionItems = popupPositionItems
            };
        }

        /// <summary>
        /// 左侧枚举
        /// </summary>
        /// <returns></returns>
        private PageItemTransform GeneratorLeftPageItemTransforms()
        {
            // Face 5, same layout: column rotations 277.4, 292.4, 307.5 and 322.6 degrees, which
            // brings the next face back round to face 0.
            var itemPositions = new List<Vector3>();
            var rotationItems = new List<Quaternion>();
            var popupPositionItems = new List<Vector3>();
            Vector3 itemPosition;
            itemPosition = new Vector3(-4.404627f, 0.855011f, 0.59097314f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 277.4f, 0));

            itemPosition = new Vector3(-4.0981708f, 0.855011f, 1.7217638f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 292.4f, 0));

            itemPosition = new Vector3(-3.513168f, 0.855011f, 2.7350216f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 307.5f, 0));

            itemPosition = new Vector3(-2.6833806f, 0.855011f, 3.572264f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 322.6f, 0));

            itemPosition = new Vector3(-4.404627f, 0.16949844f, 0.59097314f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 277.4f, 0));

            itemPosition = new Vector3(-4.0981708f, 0.16949844f, 1.7217638f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 292.4f, 0));

            itemPosition = new Vector3(-3.513168f, 0.16949844f, 2.7350216f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 307.5f, 0));

            itemPosition = new Vector3(-2.6833806f, 0.16949844f, 3.572264f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 322.6f, 0));

            itemPosition = new Vector3(-4.404627f, -0.521988f, 0.59097314f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 277.4f, 0));

            itemPosition = new Vector3(-4.0981708f, -0.521988f, 1.7217638f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 292.4f, 0));

            itemPosition = new Vector3(-3.513168f, -0.521988f, 2.7350216f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 307.5f, 0));

            itemPosition = new Vector3(-2.6833806f, -0.521988f, 3.572264f);
            itemPositions.Add(itemPosition);
            popupPositionItems.Add(CalculatePopupPosition(itemPosition));
            rotationItems.Add(Quaternion.Euler(0, 322.6f, 0));

            return new PageItemTransform
            {
                PositionItems = itemPositions,
                RotationItems = rotationItems,
                PopupPositionItems = popupPositionItems
            };
        }

        /// <summary>
        /// 放在队首
        /// </summary>
        /// <param name="pageCanvasDeque"></param>
        /// <param name="page"></param>
        private void OfferFirst(Queue<PageCanvas> pageCanvasDeque, PageCanvas page)
        {
            // Queue has no push-to-front, so the queue is rebuilt: the new page goes into a
            // temporary queue first, then the old entries follow in order, and all of them are
            // copied back. Example: [4,5,6] with page 3 becomes [3,4,5,6].
            var list = new Queue<PageCanvas>();

            list.Enqueue(page);

            while (pageCanvasDeque.Count > 0)
            {
                list.Enqueue(pageCanvasDeque.Dequeue());
            }

            pageCanvasDeque.Clear();

            while (list.Count > 0)
            {
                pageCanvasDeque.Enqueue(list.Dequeue());
            }

            list.Clear();
        }

        /// <summary>
        /// get last page of queue
        /// </summary>
        /// <param name="pageCanvasDeque"></param>
        private PageCanvas PollLast(Queue<PageCanvas> pageCanvasDeque)
        {
            // Removes and returns the tail of the queue by moving every element except the last
            // one into a temporary queue and copying them back in order. Example: [0,1,2] returns
            // page 2 and leaves [0,1]. On an empty queue last is -1, the loop never runs and null
            // is returned.
            var list = new Queue<PageCanvas>();
            var i = 0;
            var last = pageCanvasDeque.Count - 1;
            PageCanvas p = null;
            while (pageCanvasDeque.Count > 0)
            {
                if (i < last)
                {
                    list.Enqueue(pageCanvasDeque.Dequeue());
                }
                else
                {
                    p = pageCanvasDeque.Dequeue();
                }
                i++;
            }

            pageCanvasDeque.Clear();

            while (list.Count > 0)
            {
                pageCanvasDeque.Enqueue(list.Dequeue());
            }

            list.Clear();

            return p;
        }

        /// <summary>
        /// Ties each list state to this controller and to its own parent Transform; a Transform's
        /// rotation reflects only that list's Angle.
        /// </summary>
        private void InitializationListInfo()
        {
            localListInfo.CylinderListController = this;
            localListInfo.ParentTransform = localList;
            categoryListInfo.CylinderListController = this;
            categoryListInfo.ParentTransform = featuredList;
            airplaylistInfo.CylinderListController = this;
            airplaylistInfo.ParentTransform = airplayList;
            CurrentListInfo = localListInfo;
        }

        /// <summary>
        /// Moves a point PUPUP_DISTANCE toward the vertical axis along its horizontal radius and
        /// keeps its height. Example: (0.612, y, 4.410) has horizontal length about 4.452, so it
        /// becomes about (0.5845, y, 4.2119). A point with x and z both zero would divide by zero.
        /// </summary>
        private Vector3 CalculatePopupPosition(Vector3 item)
        {
            return new Vector3
            {
                x = item.x - item.x / Mathf.Sqrt(item.x * item.x + item.z * item.z) * PUPUP_DISTANCE,
                z = item.z - item.z / Mathf.Sqrt(item.x * item.x + item.z * item.z) * PUPUP_DISTANCE,
                y = item.y
            };
        }
    }
}
