/*
 * ButtonEx extends Unity's Button with click sounds, a short click cooldown, long-press support, a
 * pluggable press effect and extra graphics tinted by DOTween. Each pointer event is passed on to
 * an assigned LongPressHandler and ButtonTransitionHandlerBase. Down and up also start a color
 * sequence over targetGraphics when the transition is ColorTint. A click runs only while
 * isOnClickEnable is true; accepting one closes that gate and starts the Check coroutine, which
 * reopens it after allowClickTime of unscaled time. A long press released on the button also
 * closes the gate for a frame, so it doesn't end as a click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class ButtonEx : Button
    {
        /// <summary>
        /// Extra graphics that this button recolors in ColorTint mode; each entry carries its own
        /// ColorBlock, and null entries or entries without a graphic are skipped wherever the array
        /// is used.
        /// </summary>
        [SerializeField]
        public ButtonExTargetGraphic[] targetGraphics;

        [SerializeField]
        private ButtonTransitionHandlerBase transitionHandler;

        [SerializeField]
        private SE seType = SE.Default;

        [SerializeField]
        private SE disableSEType = SE.Disabled;

        /// <summary>
        /// Seconds the click gate stays closed after an accepted click, counted in unscaled time; a
        /// value of 0 still blocks input until the next frame (see Check).
        /// </summary>
        [SerializeField, Range(0.0f, 3.0f)]
        private float allowClickTime = 0.2f;

        [SerializeField]
        private LongPressHandler longPressHandler;

        /// <summary>
        /// Click gate read by the click, down and up handlers; it is false while a cooldown
        /// coroutine is running.
        /// </summary>
        private bool isOnClickEnable = true;
        /// <summary>
        /// Remaining cooldown in seconds, set by InactivateForFixedTime and counted down by Check.
        /// </summary>
        private float clickPastTime;

        public bool playDisableSE = true;
        /// <summary>
        /// The running color tween for targetGraphics; it is killed before each new one so press
        /// and release tweens never fight over the same color.
        /// </summary>
        private Sequence animSequence;

        /// <summary>
        /// Returns a fresh block on each access; it provides the starting colors for each new
        /// target-graphic entry.
        /// </summary>
        public static ColorBlock defaultColorBlock => new ColorBlock()
        {
            normalColor = Color.white,
            highlightedColor = Color.white,
            pressedColor = Color.gray,
            disabledColor = new Color(255f, 255f, 255f, 0.7529412f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };

        /// <summary>
        /// setter用
        /// </summary>
        public ButtonTransitionHandlerBase TransitionHandler {
            set { transitionHandler = value; }
        }

        /// <summary>
        /// Fetches or adds the component on first access and caches it. The pointer handlers read
        /// the field directly, so a handler that is neither assigned in the inspector nor requested
        /// here receives no events.
        /// </summary>
        public LongPressHandler LongPressHandler {
            get {
                if (longPressHandler == null) {
                    longPressHandler = gameObject.GetOrAddComponent<LongPressHandler>();
                }

                return longPressHandler;
            }
        }

        public void SetSEId(SE se = SE.Default)
        {
            this.seType = se;
        }

        public void SetAllowClickTime(float time)
        {
            this.allowClickTime = time;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            this.isOnClickEnable = true;

            if (this.transitionHandler == null) {
                // ※キャッシュもしない
                this.gameObject.GetComponent<ButtonTransitionHandlerBase>();
            }
        }

        /// <summary>
        /// Order matters: the gate check silently drops clicks during cooldown, and a
        /// non-interactable button only plays the disabled sound when playDisableSE is set.
        /// Otherwise the cooldown starts before the sound and base.OnPointerClick, so onClick
        /// listeners already see the gate closed.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!isOnClickEnable) {
                // Click禁止中は無操作
                return;
            }

            if (!base.interactable) {
                if (playDisableSE) SoundManager.Instance.PlaySE(disableSEType);
                return;
            }

            this.InactivateForFixedTime(allowClickTime);

            // Mute plays nothing, Default plays SE.Click, and any other value is played as is.
            switch (this.seType)
            {
                case SE.Mute:
                    break;
                case SE.Default:
                    SoundManager.Instance.PlaySE(SE.Click);
                    break;
                default:
                    SoundManager.Instance.PlaySE(this.seType);
                    break;
            }

            base.OnPointerClick(eventData);

        }

        /// <summary>
        /// Besides returning the state, each call repaints targetGraphics in ColorTint mode:
        /// normalColor when interactable, otherwise disabledColor multiplied by colorMultiplier.
        /// </summary>
        public override bool IsInteractable()
        {
            var isInteractable = base.IsInteractable();

            if (!targetGraphics.IsNullOrNotAny() && transition == Transition.ColorTint) {
                targetGraphics
                    .Where(target => target != null && target.graphic != null)
                    .ForEach(target => target.graphic.color = isInteractable ? target.colors.normalColor : target.colors.disabledColor * target.colors.colorMultiplier);
            }

            return isInteractable;
        }

        /// <summary>
        /// Returns before any base handling while disabled or cooling down, so neither the base
        /// button, the long-press timer, the transition handler nor the tint reacts.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!interactable) return;
            if (!isOnClickEnable) {
                // Click禁止中は無操作
                return;
            }

            base.OnPointerDown(eventData);

            if (longPressHandler != null)
            {
                longPressHandler.OnPointerDown();
            }

            if (transitionHandler != null) {
                transitionHandler.OnPointerDown(eventData);
            }

            // The tweens are joined into one sequence so all targets fade together;
            // SetUpdate(true) keeps them running when Time.timeScale is 0.
            if(!targetGraphics.IsNullOrNotAny()) {
                if(animSequence != null) animSequence.Kill();
                animSequence = DOTween.Sequence();
                if(this.transition == Transition.ColorTint) {
                    targetGraphics
                        .Where(target => target != null && target.graphic != null)
                        .ForEach(target => {
                            animSequence.Join(target.graphic.DOColor(target.colors.pressedColor, target.colors.fadeDuration)).SetUpdate(true);
                        });
                    animSequence.Play();
                }
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (!interactable) return;
            if (!isOnClickEnable) {
                // Click禁止中は無操作
                return;
            }

            base.OnPointerUp(eventData);

            if (longPressHandler != null)
            {
                var enabledLongPress = longPressHandler.OnPointerUp();

                // With a time of 0 the gate still stays closed until Check's first yield returns a
                // frame later, which swallows the click that follows this pointer-up.
                if (enabledLongPress)
                {
                    //実行後Click出来ない様に時間稼ぎ
                    InactivateForFixedTime(0f);
                }
            }

            if (transitionHandler != null) {
                transitionHandler.OnPointerUp(eventData);
            }

            if(!targetGraphics.IsNullOrNotAny()) {
                if(animSequence != null) animSequence.Kill();
                animSequence = DOTween.Sequence();
                if(this.transition == Transition.ColorTint) {
                    targetGraphics
                        .Where(target => target != null && target.graphic != null)
                        .ForEach(target => {
                            animSequence.Join(target.graphic.DOColor(target.colors.normalColor, target.colors.fadeDuration)).SetUpdate(true);
                        });
                    animSequence.Play();
                }
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            if (longPressHandler != null)
            {
                longPressHandler.OnPointerEnter();
            }
            if (transitionHandler != null) {
                transitionHandler.OnPointerEnter(eventData);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            if (longPressHandler != null)
            {
                longPressHandler.OnPointerExit();
            }
            if (transitionHandler != null) {
                transitionHandler.OnPointerExit(eventData);
            }
        }

        private void InactivateForFixedTime(float time)
        {
            isOnClickEnable = false;

            clickPastTime = time;

            StartCoroutine(Check());
        }

        /// <summary>
        /// Waits one frame first, then subtracts unscaled frame time each frame until the count
        /// reaches 0 or below. For example, 0.2 s at 60 fps reopens the gate about 12 frames after
        /// that first frame. Unscaled time keeps the cooldown running while the game is paused.
        /// </summary>
        private System.Collections.IEnumerator Check()
        {
            yield return null;

            while (clickPastTime > 0f)
            {
                clickPastTime -= Time.unscaledDeltaTime;
                yield return null;
            }

            isOnClickEnable = true;

            yield break;
        }

        /// <summary>
        /// Serializable so entries appear in the inspector; the constructor seeds colors with
        /// defaultColorBlock.
        /// </summary>
        [Serializable]
        public class ButtonExTargetGraphic
        {
            public Graphic graphic;
            public ColorBlock colors;

            public ButtonExTargetGraphic()
            {
                colors = defaultColorBlock;
            }
        }
    }
}
