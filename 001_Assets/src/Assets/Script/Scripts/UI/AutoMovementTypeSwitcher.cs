/*
 * Each frame, compares the ScrollRect's own rect with its content rect on the enabled axes. It
 * picks one movement type when the content is larger and can scroll, and another when it fits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class AutoMovementTypeSwitcher : MonoBehaviour
    {
        ScrollRect scrollRect;

        RectTransform rtScroll;
        RectTransform rtContent;

        [SerializeField]
        ScrollRect.MovementType onScrollPossible = ScrollRect.MovementType.Elastic;
        [SerializeField]
        ScrollRect.MovementType onScrollImpossible = ScrollRect.MovementType.Clamped;

        public void Awake()
        {
            this.scrollRect = GetComponent<ScrollRect>();
            this.rtScroll = scrollRect.GetComponent<RectTransform>();
            this.rtContent = scrollRect.content.GetComponent<RectTransform>();
        }

        public void LateUpdate()
        {
            // Example: vertical only, scroll rect 400 high and content 300 high gives 400 < 300 as
            // false, so onScrollImpossible (Clamped by default) applies.
            var w1 = this.rtScroll.rect.width;
            var h1 = this.rtScroll.rect.height;

            var w2 = this.rtContent.rect.width;
            var h2 = this.rtContent.rect.height;

            var scrollPossible = false;

            // With both axes enabled, being larger on either axis counts as scrollable. With
            // neither axis enabled, the flag stays false.
            if (scrollRect.horizontal && scrollRect.vertical)
            {
                scrollPossible = w1 < w2 || h1 < h2;
            }
            else if (scrollRect.horizontal)
            {
                scrollPossible = w1 < w2;
            }
            else if (scrollRect.vertical)
            {
                scrollPossible = h1 < h2;
            }

            this.scrollRect.movementType = scrollPossible ? onScrollPossible : onScrollImpossible;
        }
    }
}
