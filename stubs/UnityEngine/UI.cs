/*
 * Stand-in for Unity's UI: Text, Image, RawImage, Canvas, CanvasGroup, LayoutElement and the
 * event-system names the scripts import. They hold their values; nothing is drawn.
 */
using System;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;

        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;

        /// <summary>
        /// An estimate with no font: half the font size per character, so "abc" at size 14 gives 3
        /// × 14 × 0.5 = 21, whereas Unity measures the glyphs.
        /// </summary>
        public float preferredWidth
        {
            get { return (text ?? "").Length * fontSize * 0.5f; }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth = -1;
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text != null ? text.preferredWidth : rect.sizeDelta.x;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
