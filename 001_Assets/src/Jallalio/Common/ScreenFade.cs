/*
 * Drives a full-screen fade overlay by tweening one Image with DOTween, either by color (black or
 * white) or by horizontal fill. FadeOut and FadeIn activate the object and dispatch on FadeType to
 * a variant. Each fade-out leaves the screen covered and the object active, and each fade-in
 * uncovers the screen and deactivates the object once its tween completes. FadeOutAndIn chains the
 * two and runs the caller's callback while the screen is covered. Overlay exposes one lazily
 * created shared instance under the canvas manager's overlay parent, and Create builds further
 * instances from a prefab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio
{
    public class ScreenFade : MonoBehaviour
    {
        /// <summary>
        /// Seconds per half when no duration is given; the short FadeOutAndIn takes 0.2 out plus
        /// 0.2 in, 0.4 in total.
        /// </summary>
        private const float DefaultTime = 0.2f;
        /// <summary>
        /// Every variant rewrites this image's type, color and fill settings before tweening, so
        /// nothing carries over from the previous fade.
        /// </summary>
        [SerializeField] private Image fadeImage;

        public enum FadeType
        {
            Default,
            LeftToRight,
            RightToLeft,
            White
        }

        /// <summary>
        /// Static, so one instance is shared by all callers of Overlay; Unity's == reports a
        /// destroyed object as null, so the getter rebuilds it if it was destroyed.
        /// </summary>
        private static ScreenFade overlay = null;

        public static ScreenFade Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<ScreenFade>("Prefabs/UI/Common/ScreenFade");
            var instance = Instantiate(prefab, parent);
            // Starts inactive so nothing is drawn until FadeOut or FadeIn activates it.
            instance.gameObject.SetActive(false);

            return instance;
        }

        public static ScreenFade Overlay
        {
            get
            {
                // Created on first access and then reused.
                if (overlay == null)
                {
                    overlay = Create(CanvasManager.Instance.OverlayPageParent);
                }

                return overlay;
            }
        }

        public void FadeOutAndIn(TweenCallback onFadeOut, TweenCallback onFadeIn = null)
        {
            FadeOutAndIn(DefaultTime, DefaultTime, FadeType.Default, onFadeOut, onFadeIn);
        }

        public void FadeOutAndIn(float outTime, float inTime, FadeType fadeType,
            TweenCallback onFadeOut, TweenCallback onFadeIn)
        {
            // onFadeOut runs only after the fade-out tween completes, while the screen is fully
            // covered; the fade-in starts after it returns.
            FadeOut(outTime, fadeType,
                () =>
                {
                    onFadeOut?.Invoke();
                    FadeIn(inTime, fadeType, onFadeIn);
                }
            );
        }

        private void FadeOutDefault(float time, TweenCallback onFinished)
        {
            // Simple type ignores any fill left by a wipe variant, and starting from clear makes
            // the tween run from transparent to black.
            fadeImage.type = Image.Type.Simple;
            fadeImage.color = Color.clear;
            DOTween.To(
                () => fadeImage.color,
                color => fadeImage.color = color,
                Color.black,
                time
            ).onComplete = () =>
            {
                onFinished?.Invoke();
            };
        }

        public void FadeOutLeftToRight(float time, TweenCallback onFinished)
        {
            fadeImage.color = Color.black;
            // Wipe in: the fill grows from the left edge, from 0 to 1, until the screen is
            // covered.
            fadeImage.type = Image.Type.Filled;
            fadeImage.fillMethod = Image.FillMethod.Horizontal;
            fadeImage.fillOrigin = (int)Image.OriginHorizontal.Left;
            fadeImage.fillAmount = 0;
            fadeImage.DOFillAmount(1, time).onComplete = () =>
            {
                onFinished?.Invoke();
            };
        }

        public void FadeOutRightToLeft(float time, TweenCallback onFinished)
        {
            fadeImage.color = Color.black;
            fadeImage.type = Image.Type.Filled;
            fadeImage.fillMethod = Image.FillMethod.Horizontal;
            // Right origin makes the covered area grow from the right edge.
            fadeImage.fillOrigin = (int)Image.OriginHorizontal.Right;
            fadeImage.fillAmount = 0;
            fadeImage.DOFillAmount(1, time).onComplete = () =>
            {
                onFinished?.Invoke();
            };
        }

        public void FadeOutWhite(float time, TweenCallback onFinished)
        {
            fadeImage.type = Image.Type.Simple;
            fadeImage.color = Color.clear;
            DOTween.To(
                () => fadeImage.color,
                color => fadeImage.color = color,
                Color.white,
                time
            ).onComplete = () =>
            {
                onFinished?.Invoke();
            };
        }

        private void FadeInDefault(float time, TweenCallback onFinished)
        {
            fadeImage.type = Image.Type.Simple;
            fadeImage.color = Color.black;
            DOTween.To(
                    () => fadeImage.color,
                    color => fadeImage.color = color,
                    Color.clear,
                    time
                )
                .onComplete = () =>
                {
                    // Deactivated before the callback so the overlay stops drawing once it is
                    // fully transparent.
                    gameObject.SetActive(false);
                    onFinished?.Invoke();
                };
        }

        public void FadeInLeftToRight(float time, TweenCallback onFinished)
        {
            fadeImage.color = Color.black;
            fadeImage.type = Image.Type.Filled;
            fadeImage.fillMethod = Image.FillMethod.Horizontal;
            // With a right origin, shrinking the fill from 1 to 0 keeps the right side covered
            // longest, so the uncovered area spreads from left to right.
            fadeImage.fillOrigin = (int)Image.OriginHorizontal.Right;
            fadeImage.fillAmount = 1;
            fadeImage.DOFillAmount(0, time).onComplete = () =>
            {
                gameObject.SetActive(false);
                onFinished?.Invoke();
            };
        }

        public void FadeInRightToLeft(float time, TweenCallback onFinished)
        {
            fadeImage.color = Color.black;
            fadeImage.type = Image.Type.Filled;
            fadeImage.fillMethod = Image.FillMethod.Horizontal;
            // Left origin keeps the left side covered longest, so the uncovered area spreads from
            // right to left.
            fadeImage.fillOrigin = (int)Image.OriginHorizontal.Left;
            fadeImage.fillAmount = 1;
            fadeImage.DOFillAmount(0, time).onComplete = () =>
            {
                gameObject.SetActive(false);
                onFinished?.Invoke();
            };
        }

        public void FadeInWhite(float time, TweenCallback onFinished)
        {
            fadeImage.type = Image.Type.Simple;
            fadeImage.color = Color.white;
            DOTween.To(
                    () => fadeImage.color,
                    color => fadeImage.color = color,
                    Color.clear,
                    time
                )
                .onComplete = () =>
                {
                    gameObject.SetActive(false);
                    onFinished?.Invoke();
                };
        }

        /// <summary>
        /// Short form: a 0.2-second fade to black.
        /// </summary>
        public void FadeOut(TweenCallback onFinished)
        {
            FadeOut(DefaultTime, FadeType.Default, onFinished);
        }

        public void FadeOut(float time, FadeType fadeType, TweenCallback onFinished = null)
        {
            // The object must be active for the image to render while the tween runs.
            gameObject.SetActive(true);
            // No default branch: a value outside the four listed starts no tween, and onFinished
            // never runs.
            switch (fadeType)
            {
                case FadeType.Default:
                    FadeOutDefault(time, onFinished);
                    break;
                case FadeType.LeftToRight:
                    FadeOutLeftToRight(time, onFinished);
                    break;
                case FadeType.RightToLeft:
                    FadeOutRightToLeft(time, onFinished);
                    break;
                case FadeType.White:
                    FadeOutWhite(time, onFinished);
                    break;
            }
        }

        public void FadeIn(TweenCallback onFinished)
        {
            FadeIn(DefaultTime, FadeType.Default, onFinished);
        }

        public void FadeIn(float time, FadeType fadeType, TweenCallback onFinished)
        {
            // Activating here lets FadeIn run without a prior FadeOut, because each fade-in
            // variant first sets the fully covered state itself.
            gameObject.SetActive(true);
            switch (fadeType)
            {
                case FadeType.Default:
                    FadeInDefault(time, onFinished);
                    break;
                case FadeType.LeftToRight:
                    FadeInLeftToRight(time, onFinished);
                    break;
                case FadeType.RightToLeft:
                    FadeInRightToLeft(time, onFinished);
                    break;
                case FadeType.White:
                    FadeInWhite(time, onFinished);
                    break;
            }
        }
    }
}
