/*
 * Shows a page of hot video links. Start works out how many rows fit in the list and asks the API
 * service for that many. OnHotLinkResult replaces the rows. The more button requests the next page
 * using the stored result's next value and shows a loading indicator, which is hidden 0.3 s after
 * any response arrives. The on-screen labels are filled from translations in Awake.
 */
using UnityEngine;
using System.Collections;
using VRStandardAssets.Utils;
using VRPlayer.Scenes;
using VRPlayer.MedaiPlayer;
using System.Collections.Generic;
using VRPlayer.DataModels;
using UnityEngine.UI;
using VRPlayer.i18n;
using PluginUtils;

namespace VRPlayer.GUIs
{
  public class HotLinkController : MonoBehaviour
  {
    public Text hotLinkText;
    public Text listTopText;
    public Text listMoreText;
    public RectTransform hotLinkList;
    public VRInteractiveItem hotLinkMoreBtn;
    public HotLinkItem hotLinkItemPrefab;
    public GameObject loading;

    private int listSize;
    private float itemHeight;
    private float listHeight;
    private float startPositionY;
    private List<HotLinkItem> hotLinkItems = new List<HotLinkItem>();
    private HotLinkResult hotLinkResult;

    void Awake(){
      if (loading == null)
        throw new MissingComponentException("loading not attached!");
      if(hotLinkText == null)
        throw new MissingComponentException("Hot Link Text not attached!");
      if (listTopText == null)
        throw new MissingComponentException("ListTopText Text not attached!");
      if (listMoreText == null)
        throw new MissingComponentException("ListMoreText Text not attached!");
      if (hotLinkList == null)
        throw new MissingComponentException("HotLinkList Text not attached!");
      if (hotLinkMoreBtn == null)
        throw new MissingComponentException("HotLinkMoreBtn Text not attached!");
      if(hotLinkItemPrefab == null)
        throw new MissingComponentException("HotLinkItemPrefab Text not attached!");

      hotLinkText.text = Translation.GetLanguage("HOT_LINK_URLS");
      listTopText.text = Translation.GetLanguage("HOT_LINK_HINT");
      listMoreText.text = Translation.GetLanguage("HOT_LINK_SWITCH");
    }

    void Start()
    {
      listHeight = hotLinkList.rect.height;
      itemHeight = ((RectTransform)hotLinkItemPrefab.transform).rect.height;
      // The row count is truncated, e.g. a 650-unit list with 100-unit rows gives 6 rows.
      listSize = (int)(listHeight / itemHeight);
      // The prefab's own local y is the first row's position; each further row is placed one
      // itemHeight lower.
      startPositionY = hotLinkItemPrefab.transform.localPosition.y;
      VideoSourceManager.Instance.ApiService.GetHotVideoLinks(listSize, OnHotLinkResult);
    }

    private HotLinkResult _GetTestDat()
    {
      HotLinkResult  result = new HotLinkResult  ();
      result.results = new List<HotLink>();
      for (int i = 0; i < 6; i++)
      {
        HotLink hotLink = new HotLink();
        hotLink.title = "test " + i;
        hotLink.url = "https://ws1.sinaimg.cn/large/610dc034ly1fgbbp94y9zj20u011idkf.jpg";
        hotLink.icon = "http://img.gank.io/fec249d4-7e1a-4c3b-9568-8776424be05b";
        result.results.Add(hotLink);
      }
      return result;
    }


    void OnEnable(){
      hotLinkMoreBtn.OnClick += HandleMoreButton;
    }

    void OnDisable(){
      hotLinkMoreBtn.OnClick -= HandleMoreButton;
    }


    void HandleMoreButton()
    {
      Umeng.Event("unity_hot_link_switch");
      // Without a stored result there is no next-page token, so the click only sends the analytics
      // event.
      if (hotLinkResult == null)
      {
        return;
      }
      VideoSourceManager.Instance.ApiService.HotSwitch(hotLinkResult.next, OnHotLinkResult);
      loading.SetActive(true);
    }

    /// <summary>
    /// The loading hide is scheduled even for a null result. A null result keeps the old rows and
    /// the old hotLinkResult, while an empty result clears the rows but is still stored.
    /// </summary>
    void OnHotLinkResult(HotLinkResult result)
    {
      if(hotLinkItemPrefab == null){
        return;
      }
      StartCoroutine(DelayHideLoading());
      if(result == null){
        return;
      }
      hotLinkResult = result;
      foreach (HotLinkItem item in hotLinkItems)
      {
        Destroy(item.gameObject);
      }
      hotLinkItems.Clear();
      if (hotLinkResult.results == null || hotLinkResult.results.Count == 0)
      {
        Debug.Log("HotLinks is null or empty");
        return;
      }
      List<HotLink> hotLinks = hotLinkResult.results;
      // At most listSize rows are shown, e.g. 6 rows for 10 links, with rows at startY, startY-100
      // and so on for 100-unit rows.
      for (int i = 0; i < listSize && i < hotLinks.Count; i++)
      {
        HotLink hotLink = hotLinks[i];
        HotLinkItem item = Instantiate(hotLinkItemPrefab);
        // SetParent keeps the world transform, so local position, rotation and scale are reset
        // right after.
        item.gameObject.transform.SetParent(hotLinkList.gameObject.transform);
        item.gameObject.SetActive(true);
        item.gameObject.transform.localPosition = new Vector3(0, startPositionY - itemHeight * i, 0);
        item.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        item.gameObject.transform.localScale = new Vector3(1, 1, 1);
        // The row index is reported to analytics when the row is clicked.
        item.Position = i;
        item.UpdateUI(hotLink);
        hotLinkItems.Add(item);
      }
    }
    IEnumerator DelayHideLoading()
    {
      yield return new WaitForSeconds(0.3f);
      loading.SetActive(false);
    }
  }
}
