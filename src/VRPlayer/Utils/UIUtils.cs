/*
 * Alpha helpers for UI Image, RawImage and Text components. The Set methods leave colour untouched
 * when the alpha is already within ALPHA_EPS of the target, which avoids a needless colour
 * assignment each frame. The Change methods add a delta to the current alpha with no clamping, so
 * repeated calls accumulate; this is what lets frame-by-frame fades step toward a value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VRPlayer.Utils
{
    public class UIUtils
    {
        /// <summary>
        /// Tolerance for treating two float alphas as equal, since exact float comparison would
        /// rarely match after repeated deltas.
        /// </summary>
        private const float ALPHA_EPS = 0.00001f;


        public static void SetImageAlpha(Image image, float alpha)
        {
            if (Math.Abs(image.color.a - alpha) < ALPHA_EPS)
            {
                return;
            }

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }

        /// <summary>
        /// Only alpha moves; red, green and blue are copied from the current colour. For example,
        /// alpha 0.5 with delta -0.1 gives 0.4.
        /// </summary>
        public static void ChangeImageAlpha(Image image, float delta)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + delta);
        }


        public static void SetRawImageAlpha(RawImage image, float alpha)
        {
            if (Math.Abs(image.color.a - alpha) < ALPHA_EPS)
            {
                return;
            }

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }

        public static void ChangeRawImageAlpha(RawImage image, float delta)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + delta);
        }


        public static void SetTextAlpha(Text text, float alpha)
        {
            if (Math.Abs(text.color.a - alpha) < ALPHA_EPS)
            {
                return;
            }

            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }

        public static void ChangeTextAlpha(Text text, float delta)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a + delta);
        }

    }
}
