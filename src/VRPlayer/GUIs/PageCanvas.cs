/*
 * Builds and fills one page of up to 12 menu items placed by PageInfo.ItemTransform. On each
 * frame, Update creates missing item objects for this page's slice of VideoSourceManager's data
 * and queues their data indices. It fills those items only while this page is the list's current
 * page. It also enables item colliders and fires OnItemEnable or OnItemDisable as the page becomes
 * active or inactive, and hides or restores backgrounds on the same change. DestroyItems resets
 * the page so the next Update rebuilds it from slot 0, and the Show/Hide methods pass
 * previous-page and next-page background cues to fixed slots.
 */
using VRPlayer.DataModels;
using VRPlayer.MedaiPlayer;
using System.Collections.Generic;
using UnityEngine;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// 资源列表 每一页的列表
    /// </summary>
    public class PageCanvas : MonoBehaviour
    {
        /// <summary>
        /// 影片Item预制件
        /// </summary>
        public MainMenuVideoItem videoItemPrefab;

        /// <summary>
        /// 文件夹预制件
        /// </summary>
        public MainMenuFolderItem folderItemPrefab;

        /// <summary>
        /// 初始化之后获取的页面信息
        /// </summary>
        public PageInfo PageInfo { get; set; }

        /// <summary>
        /// 影片列表Item实例
        /// </summary>
        private readonly List<MainMenuBaseItem> mainMenuItems = new List<MainMenuBaseItem>();

        /// <summary>
        /// 需要更新的列表
        /// </summary>
        private Queue<int> pendingUpdateItems = new Queue<int>();

        /// <summary>
        /// 影片海报页的影片数量
        /// </summary>
        public static readonly int MAX_VIDEO_ITEM_COUNT = 12;

        /// <summary>
        /// 影片Item按照是否存在进行初始化
        /// </summary>
        private void Update()
        {
            // Nothing happens until PageInfo is assigned, since the page number and slot positions
            // come from it.
            if (PageInfo == null)
            {
                return;
            }

            int dataItemCount = VideoSourceManager.Instance.CurrentItemCount;

            // Creation resumes after the last existing slot, so slots already built are not
            // revisited here; after DestroyItems the count is 0 and the whole page is rebuilt.
            int innerItemIndex = mainMenuItems.Count;   //Item实际排序索引
            // The data index runs from Page*12 + slot and stops at the page end or at the total
            // item count; e.g. page 2 with 30 items covers indices 24 to 29, giving 6 slots.
            for (int outerDataIndex = PageInfo.Page * MAX_VIDEO_ITEM_COUNT + innerItemIndex;
                 innerItemIndex < MAX_VIDEO_ITEM_COUNT && outerDataIndex < PageInfo.Page * MAX_VIDEO_ITEM_COUNT + MAX_VIDEO_ITEM_COUNT && outerDataIndex < dataItemCount;
                outerDataIndex++, innerItemIndex++)
            {
                if (GetMainMenuItemAtIndex(innerItemIndex) == null)
                {
                    InstantiateItemAtIndex(innerItemIndex);
                    // Only the data index is queued here; content is filled later, so a page that
                    // is not current can hold items that have no content yet.
                    pendingUpdateItems.Enqueue(outerDataIndex);
                }
            }

            bool isActivePage = PageInfo.Page == PageInfo.ListInfo.CurrentPage;
            // The queue drains only on the current page, so other pages get their content once
            // they become current.
            while (isActivePage && pendingUpdateItems.Count > 0)
            {
                int outerDataIndex = pendingUpdateItems.Dequeue();
                // Each queued index is Page*12 + slot with the slot below 12, so the remainder
                // recovers the slot; e.g. 29 % 12 = 5.
                innerItemIndex = outerDataIndex % MAX_VIDEO_ITEM_COUNT;

                UpdateItemWithContentAtIndex(innerItemIndex, outerDataIndex);
            }

            foreach (MainMenuBaseItem item in mainMenuItems)
            {
                if (item.BoxCollider != null)
                {
                    // Items accept clicks only on the current page, and not while the list is
                    // pre-rotating.
                    bool isEnable = isActivePage && !PageInfo.ListInfo.IsPreRotating;
                    item.BoxCollider.enabled = isEnable;
                    // The IsItemEnable/IsItemDisable pair makes OnItemEnable and OnItemDisable
                    // fire once per change instead of every frame.
                    if (isEnable)
                    {
                        if (!item.IsItemEnable)
                        {
                            item.IsItemDisable = false;
                            item.IsItemEnable = true;
                            item.OnItemEnable();
                        }
                    }
                    else
                    {
                        if (!item.IsItemDisable)
                        {
                            item.IsItemDisable = true;
                            item.IsItemEnable = false;
                            item.OnItemDisable();
                        }
                    }
                }
            }

            // hideItems records the last applied state, so HideBackground and ShowBackground run
            // only when the page switches between inactive and active; with no items the flag
            // stays as it was.
            if (isActivePage == false && hideItems == false)
            {
                for (int i = 0; i < mainMenuItems.Count; i++)
                {
                    mainMenuItems[i].HideBackground();
                    hideItems = true;
                }
            }
            else if (isActivePage == true && hideItems == true)
            {
                for (int i = 0; i < mainMenuItems.Count; i++)
                {
                    mainMenuItems[i].ShowBackground();
                    hideItems = false;
                }
            }
        }

        /// <summary>
        /// 准备显示上页的封面
        /// </summary>
        public void ShowPreparePrevBackground()
        {
            for (int i = 0; i < mainMenuItems.Count; i++)
            {
                // Only slots 3, 7 and 11 (index % 4 == 3) receive the previous-page cue.
                if (i == 3 || i == 7 || i == 11)
                {
                    mainMenuItems[i].PrepareShowPrevBackground();
                }
            }
        }

        /// <summary>
        /// 准备隐藏上页的封面
        /// </summary>
        public void HidePrePrevBackground()
        {
            for (var i = 0; i < mainMenuItems.Count; i++)
            {
                if (i == 3 || i == 7 || i == 11)
                {
                    mainMenuItems[i].PrepareHidePrevBackground();
                }
            }
        }

        /// <summary>
        /// 显示下页准备的封面
        /// </summary>
        public void ShowPrepareNextBackground()
        {
            for (var i = 0; i < mainMenuItems.Count; i++)
            {
                // Only slots 0, 4 and 8 (index % 4 == 0) receive the next-page cue.
                if (i == 0 || i == 4 || i == 8)
                {
                    mainMenuItems[i].PrepareShowNextBackground();
                }
            }
        }

        /// <summary>
        /// 隐藏下页封面
        /// </summary>
        public void HidePreNextBackground()
        {
            for (var i = 0; i < mainMenuItems.Count; i++)
            {
                if (i == 0 || i == 4 || i == 8)
                {
                    mainMenuItems[i].PrepareHideNextBackground();
                }
            }
        }

        /// <summary>
        /// 销毁影片列表Item
        /// </summary>
        public void DestroyItems()
        {
            foreach (MainMenuBaseItem item in mainMenuItems)
            {
                if (item is MainMenuVideoItem)
                {
                    MainMenuVideoItem videoItem = (MainMenuVideoItem)item;
                    // Video items stop their thumbnail updates before their objects are destroyed.
                    videoItem.StopUpdateThumbnail();
                }
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            // Clearing both collections makes the next Update start again at slot 0 and queue
            // every index of the page again.
            mainMenuItems.Clear();
            pendingUpdateItems.Clear();
        }

        /// <summary>
        /// 根据索引，实例化一个0-MAX_VIDEO_ITEM_COUNT范围内的影片海报
        /// </summary>
        /// <param name="index"></param>
        private void InstantiateItemAtIndex(int index)
        {
            // Pads the list with null entries so the slot index is valid before it is assigned.
            while (index >= mainMenuItems.Count)
            {
                mainMenuItems.Add(null);
            }

            if (mainMenuItems[index] == null)
            {
                MainMenuBaseItem newItem = null;
                // Folder items are used when folders are not shown flat and no folder is open; in
                // every other case video items are used.
                if (!VideoSourceManager.Instance.IsFlatStyle && VideoSourceManager.Instance.CurrentFolder == null)
                {
                    if (folderItemPrefab == null)
                    {
                        throw new MissingComponentException("Folder Item Prefab not attached!");
                    }
                    newItem = Instantiate<MainMenuFolderItem>(folderItemPrefab);
                    newItem.gameObject.transform.SetParent(gameObject.transform);
                }
                else
                {
                    if (videoItemPrefab == null)
                    {
                        throw new MissingComponentException("Video Item Prefab not attached!");
                    }
                    newItem = Instantiate<MainMenuVideoItem>(videoItemPrefab);
                    newItem.gameObject.transform.SetParent(gameObject.transform);
                }

                // Position and rotation come from per-slot arrays, which need an entry for every
                // slot used, up to 12.
                newItem.gameObject.transform.localPosition = PageInfo.ItemTransform.PositionItems[index];
                newItem.gameObject.transform.localRotation = PageInfo.ItemTransform.RotationItems[index];

                // The scale is 1.5 times the prefab scale plus 0.16 on each axis; a prefab scale
                // of 1 gives 1.66.
                Vector3 orignalScale = 1.5f * newItem.gameObject.transform.localScale;
                Vector3 targetScale = new Vector3(orignalScale.x + 0.16f, orignalScale.y + 0.16f, orignalScale.z + 0.16f);
                newItem.gameObject.transform.localScale = targetScale;

                // The prefab must carry an ItemPopupScript, which receives the final x scale as
                // its base scale before it is enabled.
                ItemPopupScript script = newItem.gameObject.GetComponent<ItemPopupScript>();
                script.originScale = newItem.gameObject.transform.localScale.x;
                script.enabled = true;

                // The starting transform is also stored on the item as its origin values.
                newItem.OriginLocalPosition = PageInfo.ItemTransform.PositionItems[index];
                newItem.OriginLocalRotation = PageInfo.ItemTransform.RotationItems[index];
                newItem.OriginLocalScale = targetScale;

                newItem.gameObject.SetActive(true);
                mainMenuItems[index] = newItem;
            }
        }

        /// <summary>
        /// 根据Item索引和数据索引更新影片Item
        /// </summary>
        /// <param name="innerItemIndex">Item索引</param>
        /// <param name="outerDataIndex">数据索引</param>
        private void UpdateItemWithContentAtIndex(int innerItemIndex, int outerDataIndex)
        {
            MainMenuBaseItem item = GetMainMenuItemAtIndex(innerItemIndex);
            if (item is MainMenuFolderItem)
            {
                MainMenuFolderItem folderItem = (MainMenuFolderItem)item;

                // If the data source returns nothing for this index, the item object is destroyed
                // instead of being shown.
                VideoFolder videoFolder = GetFolderAtIndex(outerDataIndex);
                if (videoFolder == null)
                {
                    Destroy(folderItem.gameObject);
                    return;
                }
                // The popup position is taken from the same slot index as the item's placement.
                folderItem.PopupPosition = PageInfo.ItemTransform.PopupPositionItems[innerItemIndex];
                folderItem.SetVideoFolder(videoFolder);
            }
            else
            {
                MainMenuVideoItem videoItem = (MainMenuVideoItem)item;

                BaseVideoMedia videoMedia = GetVideoAtIndex(outerDataIndex);
                if (videoMedia == null)
                {
                    Destroy(videoItem.gameObject);
                    return;
                }
                videoItem.SetMediaVideo(videoMedia);
                videoItem.PopupPosition = PageInfo.ItemTransform.PopupPositionItems[innerItemIndex];
                // The video item also keeps its overall data index, not its slot.
                videoItem.SetMediaVideoIndex(outerDataIndex);
            }
        }

        /// <summary>
        /// 根据索引，获取文件夹实体
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        VideoFolder GetFolderAtIndex(int index)
        {
            return VideoSourceManager.Instance.GetVideoFolder(index);
        }

        /// <summary>
        /// 根据索引，获取视频实体
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        BaseVideoMedia GetVideoAtIndex(int index)
        {
            return VideoSourceManager.Instance.GetVideoMediaByIndex(index);
        }

        /// <summary>
        /// 根据索引，获取影片Item
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        MainMenuBaseItem GetMainMenuItemAtIndex(int index)
        {
            // Slots past the end of the list read as null, which Update treats as not yet created.
            return index >= mainMenuItems.Count ? null : mainMenuItems[index];
        }

        /// <summary>
        /// 背景是否是暗的
        /// </summary>
        private bool hideItems = false;
    }
}
