using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// UI helpers shared by several views.
    /// </summary>
    public static class CommonUIFunction
    {
        public static readonly Color ColorGreen = new Color(0.18f, 0.62f, 0.13f);

        /// <summary>
        /// Destroys the rows a panel made, their subscriptions first, and empties the list.
        /// </summary>
        public static void ClearElements<T>(List<T> elements) where T : Component, IDisposable
        {
            foreach (var elem in elements)
            {
                elem.Dispose();
                GameObject.Destroy(elem.gameObject);
            }
            elements.Clear();
        }

        private const string FeedbackMail = "feedback@example.com";

        /// <summary>
        /// Sizes a character head to its sprite and moves it so the sprite pivot lands on the
        /// parent anchor, then yOffset units up.
        /// </summary>
        public static void AdjustTraderHeadImage(Image image, float yOffset)
        {
            AdjustToPivot(image, yOffset);
        }

        /// <summary>
        /// As the head, lowered by a further 12 units.
        /// </summary>
        public static void AdjustTraderBodyImage(Image image, float yOffset)
        {
            AdjustToPivot(image, yOffset - 12);
        }

        private static void AdjustToPivot(Image image, float yOffset)
        {
            if (image.sprite != null)
            {
                image.SetNativeSize();
                image.rectTransform.anchoredPosition = new Vector2(image.sprite.textureRect.width / 2 - image.sprite.pivot.x, image.sprite.textureRect.height / 2 - image.sprite.pivot.y + yOffset);
            }
        }

        /// <summary>
        /// The mail link that opens a feedback message.
        /// </summary>
        public static string GetFeedbackText()
        {
            return "mailto:" + FeedbackMail + "?subject=" + Uri.EscapeDataString("IXNETEC Feedback");
        }
    }
}
