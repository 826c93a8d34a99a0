/*
 * One hot-link row: it shows the title, the URL and an icon loaded in the background. With gaze
 * input, hovering the row shows the play button, and clicking that button opens a dialog and asks
 * the API to parse the URL. When the handle controller is in use, Update switches modes: the play
 * button is hidden, the reticle shows and clicking the row itself starts the parse. On success it
 * builds a SampleVideoMedia, stores it as VideoSourceManager.ParseVideo, fades the camera out and
 * then loads the player scene; on error it hides the dialog and shows a toast.
 */
using UnityEngine;
using System.Collections;
using VRStandardAssets.Utils;
using VRPlayer.Scenes;
using VRPlayer.MedaiPlayer;
using VRPlayer.DataModels;
using VRPlayer.Utils;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using VRPlayer.i18n;
using PluginUtils;

namespace VRPlayer.GUIs
{
  public class HotLinkItem : MonoBehaviour
  {

    public GameObject openDialog;
    public Text title;
    public Text url;
    public Image image;
    public GameObject play;
    public MainMenuScene scene;
    private VRInteractiveItem item;
    private VRInteractiveItem playItem;
    private HotLink hotLink;
    /// <summary>
    /// Records whether the handle-mode hooks are attached, so Update adds or removes
    /// HandleItemClick only when the mode changes, not on every frame.
    /// </summary>
    private bool isProcess;

    public int Position { get; set; }

    void Awake()
    {
      if (openDialog == null)
        throw new MissingComponentException("OpenDialog not attached!");
      if (title == null)
        throw new MissingComponentException("Title not attached!");
      if (url == null)
        throw new MissingComponentException("Url not attached!");
      if (image == null)
        throw new MissingComponentException("Image not attached!");
      if (play == null)
        throw new MissingComponentException("Play not attached!");
      if (scene == null)
        throw new MissingComponentException("Scene not attached!");
      item = GetComponent<VRInteractiveItem>();
      playItem = play.GetComponent<VRInteractiveItem>();
      // The popup script also treats the play button as an interactive item, presumably so
      // hovering it counts as hovering the row.
      var itemPopupScript = GetComponent<ItemPopupScript>();
      itemPopupScript.VrInteractiveItem2 = playItem;
    }

    void OnEnable()
    {
      playItem.OnClick += HandlePlayerClick;
      playItem.OnOut += HandlePlayOut;
      item.OnOver += HandleOver;
      item.OnOut += HandleOut;
    }

    void Update()
    {
      if (HandleController.Instance.IsUseHandle && !isProcess)
      {
        isProcess = true;
        HandleCanBeUsed();
      }
      else if (!HandleController.Instance.IsUseHandle && isProcess)
      {
        isProcess = false;
        HandleNotBeUsed();
      }
    }

    void HandleCanBeUsed()
    {
      item.SetDisableShowReticle(false);
      play.SetActive(false);
      item.OnClick += HandleItemClick;
    }

    void HandleNotBeUsed()
    {
      item.SetDisableShowReticle(true);
      item.OnClick -= HandleItemClick;
    }

    void OnDisable()
    {
      playItem.OnClick -= HandlePlayerClick;
      playItem.OnOut -= HandlePlayOut;
      item.OnOver -= HandleOver;
      item.OnOut -= HandleOut;
    }

    void HandleItemClick()
    {
      HandlePlayerClick();
    }

    void HandlePlayerClick()
    {
      // An active dialog means a parse request is already running, so repeat clicks are ignored
      // until it closes.
      if (hotLink == null || openDialog.activeSelf)
        return;

      openDialog.SetActive(true);
      VideoSourceManager.Instance.ApiService.RequestParseUrl(hotLink.url, OnParseComplete, OnParseError);

      var umeneMap = new Dictionary<string, string>();
      // Concatenating with string.Empty turns the int index into a string for the event map.
      umeneMap.Add("position", Position + string.Empty);
      Umeng.Event("unity_hot_link_position", umeneMap);

      // The URL is logged under a different event depending on whether the locale is Chinese.
      if (LocaleLuaguageUtils.isCN())
      {
        umeneMap = new Dictionary<string, string>();
        umeneMap.Add("china_urls", hotLink.url);
        Umeng.Event("unity_hot_link_china", umeneMap);
      }
      else
      {
        umeneMap = new Dictionary<string, string>();
        umeneMap.Add("other_urls", hotLink.url);
        Umeng.Event("unity_hot_link_no_china", umeneMap);
      }
    }

    private void OnParseError(string error)
    {
      var umeneMap = new Dictionary<string, string>();
      umeneMap.Add("message", error);
      Umeng.Event("unity_hot_parse_error", umeneMap);
 
      if (openDialog != null)
        openDialog.SetActive(false);

      if (ToastUtils.Instance != null)
        ToastUtils.Instance.ShowToast(Translation.GetLanguage("HOT_LINK_PARSE_ERROR"));
    }

    /// <summary>
    /// Each check returns without closing the dialog. Only the first parsed URL becomes Path, and
    /// if the list is empty, Path stays unset.
    /// </summary>
    private void OnParseComplete(OutsideChainResult outsideChain)
    {
      if (hotLink == null)
        return;

      if (VideoSourceManager.Instance == null)
        return;

      if (outsideChain == null)
        return;

      SampleVideoMedia smv = new SampleVideoMedia();
      smv.Id = Guid.NewGuid().ToString();
      smv.Name = hotLink.title;
      smv.OriginUrl = outsideChain.result.origin_url;
      if (outsideChain.result.urls != null && outsideChain.result.urls.Count > 0)
      {
        smv.Path = outsideChain.result.urls[0];
      }
      VideoSourceManager.Instance.ParseVideo = smv;

      if (openDialog != null)
        openDialog.SetActive(false);

      // The handler is attached before FadeOut starts, so the scene loads when the fade completes.
      scene.UsedCameraFade.OnFadeComplete += delegate { SceneUtils.LoadVideoPlayer(); };
      scene.UsedCameraFade.FadeOut(1.0f);
    }

    void HandleOver()
    {
      if (HandleController.Instance.IsUseHandle)
        return;
      
      play.SetActive(true);
    }

    /// <summary>
    /// The play button overlaps the row, so leaving one while still over the other keeps the button
    /// visible; it hides only when the gaze has left both.
    /// </summary>
    void HandleOut()
    {
      if (playItem.IsOver)
        return;
      play.SetActive(false);
    }

    void HandlePlayOut()
    {
      if (item.IsOver)
        return;
      play.SetActive(false);
    }

    /// <summary>
    /// An empty title keeps whatever text the prefab already shows.
    /// </summary>
    public void UpdateUI(HotLink hotLink)
    {
      this.hotLink = hotLink;
      if (!string.IsNullOrEmpty(hotLink.title))
      {
        title.text = hotLink.title;
      }
      url.text = hotLink.url;
      StartCoroutine(LoadImage(hotLink.icon));
    }

    /// <summary>
    /// Waits for the end of the frame, polls the request once per frame and stops without any
    /// change on error. The sprite spans the whole texture with a centered pivot at 100 pixels per
    /// unit.
    /// </summary>
    private IEnumerator LoadImage(string imageUrl)
    {
      if (string.IsNullOrEmpty(imageUrl))
        yield break;

      yield return new WaitForEndOfFrame();

      WWW www = new WWW(imageUrl);

      while (!www.isDone)
        yield return null;

      if (!string.IsNullOrEmpty(www.error))
        yield break;

      Texture2D tex2 = www.texture;

      yield return tex2;

      yield return new WaitForEndOfFrame();

      image.sprite = Sprite.Create(
        tex2,
        new Rect(0, 0, tex2.width, tex2.height),
        new Vector2(0.5f, 0.5f),
        100);
    }
  }
}
