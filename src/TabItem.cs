/*
 * Shows one category tab: it dims or brightens its label on focus changes, raises OnClickTab with
 * its stored category when the VRInteractiveItem on the same object is clicked, and sizes its
 * layout width and BoxCollider to fit the label text.
 */
using System;
using VRPlayer.DataModels;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class TabItem : MonoBehaviour
{
    public Text hint;

    private LayoutElement hintLayoutElement;
    private LayoutElement tabLayoutElement;
    private BoxCollider collider;
    private VRInteractiveItem vrInteractiveItem;

    private TabCategory catetory;

    public event Action<TabCategory> OnClickTab;

    /// <summary>
    /// Dimmed label colour, white at 40% opacity, used for any tab that is not focused.
    /// </summary>
    private readonly Color transparentColor = new Color(1f, 1f, 1f, 0.4f);

    public void LoseFocus()
    {
        hint.color = transparentColor;
    }

    public void Focus()
    {
        hint.color = Color.white;
    }

    private void Awake()
    {
        if (hint == null)
        {
            throw new MissingComponentException("Hint not attached!");
        }
        hintLayoutElement = hint.GetComponent<LayoutElement>();
        tabLayoutElement = GetComponent<LayoutElement>();
        collider = GetComponent<BoxCollider>();
        // Every tab starts dimmed until Focus is called on it.
        LoseFocus();
    }

    private void OnEnable()
    {
        vrInteractiveItem = GetComponent<VRInteractiveItem>();
        vrInteractiveItem.OnClick += HandleClick;
    }

    private void OnDisable()
    {
        vrInteractiveItem.OnClick -= HandleClick;
    }

    private void HandleClick()
    {
        if (OnClickTab != null)
        {
            OnClickTab(catetory);
        }
    }

    public void SetCategory(TabCategory category)
    {
        catetory = category;
        hint.text = category.category_name;
        //设置分类名字长度
        RectTransform hintRectTransform = hint.transform as RectTransform;
        // The width is the label's preferred width times the label's x scale, then times the tab's
        // own x scale; e.g. preferred 100 at label scale 0.5 gives 50, and a tab scale of 2 makes
        // the tab's minimum 100.
        hintLayoutElement.minWidth =
            LayoutUtility.GetPreferredWidth(hintRectTransform) * hint.gameObject.transform.localScale.x;
        tabLayoutElement.minWidth = hintLayoutElement.minWidth * transform.localScale.x;
    }

    private void Update()
    {
        var rectTransform = transform as RectTransform;
        // The collider is resized every frame so the click area follows the layout-driven rect,
        // with its depth fixed at 1.
        collider.size = new Vector3(rectTransform.rect.width, rectTransform.rect.height, 1);
    }
}
