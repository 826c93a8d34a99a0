/*
 * Creates one TabItem per category once categories are loaded, keeps the clicked tab highlighted,
 * and handles a new selection. On a new selection it stores the tab on the sample data service,
 * requests the tab's first page and resets the cylinder list. Tabs are built in Start when
 * categories and a current tab already exist, or when the service reports a successful load, in
 * which case the first category is selected. FixedUpdate then bends the row of tabs onto an arc
 * and rotates each one by its angle along it.
 */
using System;
using System.Collections.Generic;
using VRPlayer.DataModels;
using VRPlayer.MedaiPlayer;
using UnityEngine;

namespace VRPlayer.GUIs
{
    public class TabsController : MonoBehaviour
    {
        public CylinderListController cylinderListController;

        public TabItem TabItemPrefab;

        private TabCategory currentTab;
        private readonly Dictionary<TabCategory, TabItem> tabs = new Dictionary<TabCategory, TabItem>();
        
        //外切圆半径
        private float radius = 2.95f;
        //Z坐标原点偏移量
        private float originOffset = 1.2f;

        private void Awake()
        {
            if (TabItemPrefab == null)
            {
                throw new MissingComponentException("TopTabPrefab not attached");
            }
            if (cylinderListController == null)
            {
                throw new MissingComponentException("cylinderListController not attached");
            }
        }

        private void OnEnable()
        {
            // Subscribed only while enabled; OnDisable checks the manager and the service for null
            // before removing the handler.
            VideoSourceManager.Instance.SampleDataService.OnMsgLoadSampleSuccess += HandleLoadSampleSuccess;
        }

        private void OnDisable()
        {
            if (VideoSourceManager.Instance != null && VideoSourceManager.Instance.SampleDataService != null)
                VideoSourceManager.Instance.SampleDataService.OnMsgLoadSampleSuccess -= HandleLoadSampleSuccess;
        }

        private void Start()
        {
            TabCategories categories = VideoSourceManager.Instance.SampleDataService.TabCategories;
            if (categories != null)
            {
                // Tabs are built here only when a current tab is already set, and that tab is then
                // selected again.
                if (VideoSourceManager.Instance.SampleDataService.CurrentTabCatetory != null)
                {
                    if (!GeneratorTabs(categories.results))
                    {
                        // GeneratorTabs returns false after processing a non-empty list, so false
                        // means there are tabs to select.
                        HandleClickTab(VideoSourceManager.Instance.SampleDataService.CurrentTabCatetory);
                    }
                }
            }
            
        }

        private void HandleLoadSampleSuccess(List<TabCategory> featuredCategories)
        {
            // True means the list was null or empty; otherwise the first category becomes the
            // default selection.
            if (GeneratorTabs(featuredCategories))
            {
                return;
            }

            //默认情况下精选是开启的
            HandleClickTab(featuredCategories[0]);
        }

        private bool GeneratorTabs(List<TabCategory> featuredCategories)
        {
            if (featuredCategories == null || featuredCategories.Count == 0)
            {
                return true;
            }
            foreach (TabCategory category in featuredCategories)
            {
                // Categories already present are skipped, matched by TabCategory equality as the
                // dictionary key, so repeated loads add only new tabs.
                if (tabs.ContainsKey(category))
                {
                    continue;
                }
                TabItem tabItem = Instantiate(TabItemPrefab);
                tabItem.gameObject.transform.SetParent(transform);
                tabItem.gameObject.SetActive(true);
                tabItem.SetCategory(category);
                // Each tab reports its clicks back to HandleClickTab with its own category.
                tabItem.OnClickTab += HandleClickTab;
                tabs.Add(category, tabItem);
            }
            return false;
        }

        private void HandleClickTab(TabCategory category)
        {
            if (category == null)
            {
                return;
            }
            // Highlighting runs before the same-tab check, so clicking the current tab refreshes
            // the focus without reloading.
            foreach (TabCategory tabCategory in tabs.Keys)
            {
                if (tabCategory.Equals(category))
                {
                    tabs[tabCategory].Focus();
                }
                else
                {
                    tabs[tabCategory].LoseFocus();
                }
            }
            if (currentTab != null && currentTab.Equals(category))
            {
                return;
            }
            if (tabs.ContainsKey(category))
            {
                tabs[category].Focus();
            }
            currentTab = category;
            // A newly chosen tab is stored on the service before its first page is requested and
            // before the cylinder list is cleared and reinitialised.
            VideoSourceManager.Instance.SampleDataService.CurrentTabCatetory = category;
            VideoSourceManager.Instance.SampleDataService.RequestFirstPageDataWrapper();
            cylinderListController.ClearCategoryUi();
            cylinderListController.InitializationPage();
            PluginUtils.Umeng.Event("unity_tabs", new Dictionary<string, string>() { { "tab_name", category.category_name } });
            return;
        }

        private void FixedUpdate()
        {
            int index = 0;
            var tabs = this.tabs.Values;
            foreach(var tab in tabs)
            {
                var x = tab.gameObject.transform.localPosition.x;
                // Keeps the layout's x and places the tab on a circle of radius 2.95 whose centre
                // sits 1.2 behind the origin; x = 0 gives z = 1.75, and x must stay within ±radius
                // for the root to be real.
                var z = Mathf.Sqrt(radius * radius - x * x) - originOffset;
                tab.gameObject.transform.localPosition = new Vector3(x, 0, z);

                // The chord runs from the tab to the circle's point at x = 0, and twice asin(chord
                // / 2r) is the angle between the two at the centre, so x = 0 gives an angle of 0.
                var chord = Mathf.Sqrt((Mathf.Abs(x * x) + (radius - (z + originOffset)) * (radius - (z + originOffset))));

                var halfAngle = Mathf.Asin((chord / 2) / radius);
                // Tabs in the first half of the enumeration, with an index below Count / 2, turn
                // the opposite way; with 5 tabs, indices 0 and 1 get the negative sign.
                var angelY = halfAngle* 2f * Mathf.Rad2Deg * ((index < tabs.Count / 2) ? -1 : 1) ;
                tab.gameObject.transform.localRotation = Quaternion.Euler(0, angelY, 0);
                index++;
            }
        }
    }
}
