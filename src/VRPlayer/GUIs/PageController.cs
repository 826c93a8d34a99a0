/*
 * Shows the list position as "current/total" text and answers whether earlier or later pages
 * exist. In category mode the total comes from the current category's PageCount; otherwise it is
 * the item count split into pages of PageCanvas.MAX_VIDEO_ITEM_COUNT.
 */
using VRPlayer.MedaiPlayer;
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.GUIs
{
    /// <summary>
    /// 分页文本
    /// </summary>
    public class PageController : MonoBehaviour
    {
        /// <summary>
        /// 当前页
        /// </summary>
        private int currentPage;

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                // The stored page is one more than the value set, so it reads as 1-based for
                // display and for the bounds checks, while LastPage keeps the 0-based value;
                // setting 0 reads back as 1.
                currentPage = value + 1;
                VideoSourceManager.Instance.LastPage = value;
            }
        }

        /// <summary>
        /// 分页的文本框
        /// </summary>
        public Text pageText;

        void Start()
        {
            if (pageText == null)
            {
                throw new MissingComponentException("PageText not attached!");
            }
        }

        void Update()
        {
            if (pageText != null)
            {
                if (GetPageCount() == 0)
                {
                    // With no pages the text shows 0/0 instead of the current page.
                    pageText.text = 0 + "/" + 0;
                }
                else
                {
                    pageText.text = CurrentPage + "/" + GetPageCount();
                }
            }
        }

        /// <summary>
        /// 影片海报页数
        /// </summary>
        /// <returns></returns>
        private static int GetPageCount()
        {
            if (VideoSourceManager.Instance.IsCategoryType
                 && VideoSourceManager.Instance.SampleDataService.CurrentCategory != null)
            {
                return VideoSourceManager.Instance.SampleDataService.CurrentCategory.PageCount;
            }
            // Rounds up, so 25 items give 25 / 12 ≈ 2.08, which is 3 pages, and 0 items give 0.
            return (int)System.Math.Ceiling(System.Convert.ToDecimal((float)VideoSourceManager.Instance.CurrentItemCount / PageCanvas.MAX_VIDEO_ITEM_COUNT));
        }

        /// <summary>
        /// 获取全部列表页数
        /// </summary>
        /// <returns></returns>
        public static int GetRealPageCount()
        {
            // Ignores category mode and counts pages from the item count alone.
            return (int)System.Math.Ceiling(System.Convert.ToDecimal((float)VideoSourceManager.Instance.CurrentItemCount / PageCanvas.MAX_VIDEO_ITEM_COUNT));
        }

        /// <summary>
        /// 是否有下页
        /// </summary>
        /// <returns></returns>
        public bool IsHasNextPage()
        {
            return (CurrentPage < GetPageCount());
        }

        /// <summary>
        /// 是否有上页
        /// </summary>
        /// <returns></returns>
        public bool IsHasPrePage()
        {
            // Pages are 1-based here, so any page above 1 has a page before it.
            return (1 < CurrentPage);
        }
    }
}
