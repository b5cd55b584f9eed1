/*
 * Shows the detail panel for one selected board square: its image or reward icon, name,
 * description, release condition, the materials needed to release it, and a release button.
 * SetView rebuilds all of this from a BoardSquareDetailDTO. For resource reward squares it also
 * runs a tween that fades the square image out and the reward icon in. Fade scales the whole panel
 * in or out. Both methods share one sequence field and kill a sequence that is still playing
 * before starting their own.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jallalio.Master;
using UniRx; using Unit = UniRx.Unit;

namespace Jallalio.Home.Board.UI {
    public class BoardSquareDetailView : MonoBehaviour {
        private const float BTN_VALID_ALPHA = 1f;
        private const float BTN_INVALID_ALPHA = 0.5f;
        /// <summary>
        /// Scale units per second used by Fade; a full change from 0 to 1 takes 0.2 seconds.
        /// </summary>
        private const float FADE_SPEED = 5f;
        private const float TWEEN_DELAY = 0.45f;
        private const float TWEEN_DURATION = 0.65f;

        [SerializeField]
        RectTransform rectTransform;

        [SerializeField]
        BoardSquareImage squareImage;

        [SerializeField]
        Transform resourceParent;

        [SerializeField]
        Text txtName;

        [SerializeField]
        Text txtDescription;

        [SerializeField]
        Text txtCondition;

        [SerializeField]
        ButtonEx btn;

        [SerializeField]
        CanvasGroup btnCanvasGroup;

        [SerializeField]
        GameObject[] goHideReleased;

        [SerializeField]
        GameObject goReleased;

        [SerializeField]
        BoardMaterialContentUI[] materialContents;

        public bool IsShow {
            get; private set;
        }

        /// <summary>
        /// Returns only the material slots that SetView switched on.
        /// </summary>
        public IEnumerable<BoardMaterialContentUI> MaterialContents {
            get {
                return this.materialContents.Where(content => content.gameObject.activeSelf);
            }
        }

        public IObservable<Unit> OnRelease {
            get { return btn.OnClickAsObservable(); }
        }

        /// <summary>
        /// Merges the click streams of every slot, including slots that are currently hidden.
        /// </summary>
        public IObservable<BoardMaterialContentUI> OnClickMaterial {
            get {
                return Observable.Merge(materialContents.Select(content => content.OnClick));
            }
        }

        private Jallalio.UI.ResourceIcon resourceIcon;
        private Image imgSquare;
        private CanvasGroup canvasGroup;
        private Sequence sequence;
        private IDisposable switchItemDisposable;

        public void SetView(int categoryValue, bool isTransition, bool isCondition, bool isOpen, BoardSquareDetailDTO dto) {

            if(sequence != null && sequence.IsPlaying())
                sequence.Kill();

            var type = (BoardSquareType)dto.square_type;
            squareImage.type.Value = dto.square_type;

            // Reward squares look up a reward master entry by the square's type value and build a
            // fresh icon from it, destroying any earlier icon first.
            if(dto.square_type == (int)BoardSquareType.ResourceReward) {
                var reward = Master.BoardSquareReward.Get(dto.square_type_value);

                if (resourceIcon != null) {
                    Destroy(resourceIcon.gameObject);
                }
                resourceIcon = Jallalio.UI.ResourceIcon.Create((ResourceType)reward.resource_type, reward.resource_id, reward.resource_value_id, reward.amount, resourceParent);
                resourceIcon.GetComponent<RectTransform>().FixParent();

                squareImage.gameObject.SetActive(true);
                resourceParent.gameObject.SetActive(true);

                if (imgSquare == null) {
                    imgSquare = squareImage.GetComponent<Image>();
                }
                // The square image is reset to opaque white and the icon to alpha 0, so each
                // showing starts from the same state even if an earlier tween was cut short.
                imgSquare.color = Color.white;

                canvasGroup = resourceIcon.gameObject.GetOrAddComponent<CanvasGroup>();
                canvasGroup.alpha = 0f;

                // After a 0.45 second delay, the square image alpha goes to 0 over 0.65 seconds,
                // then the icon alpha goes to 1 over another 0.65 seconds, about 1.75 seconds in
                // all.
                sequence = DOTween.Sequence().OnStart(() => { })
                   .Append(DOTween.ToAlpha(() => imgSquare.color, (color) => imgSquare.color = color, 0f, TWEEN_DURATION))
                   .Append(DOTween.To(() => canvasGroup.alpha, (alpha) => canvasGroup.alpha = alpha, 1f, TWEEN_DURATION))
                   .OnComplete(() => { });
                   
                sequence.Play().SetDelay(TWEEN_DELAY);
            }
            else {
                switchItemDisposable?.Dispose();
                switchItemDisposable = null;

                squareImage.gameObject.SetActive(true);
                resourceParent.gameObject.SetActive(false);

                // Restores full color in case a reward tween left the shared square image
                // transparent.
                if (imgSquare != null) {
                    imgSquare.color = Color.white;
                }
            }

            txtName.text = type.GetName(dto.square_type_value);
            txtDescription.text = dto.description;

            var conditionValue1 = dto.conditionValue1;
            var conditionValue2 = dto.conditionValue2;

            // For a friendly condition the pair record holds two character IDs, and the sentence
            // names the partner. With a pair of 3 and 7 and categoryValue 3 the ID shown is 7; any
            // categoryValue other than character_id_1 yields character_id_1.
            if(dto.conditionType == BoardConditionType.Friendly) {
                var chara = CharacterFriendly.Get(conditionValue1);
                conditionValue1 = chara.character_id_1 == categoryValue ? chara.character_id_2 : chara.character_id_1;
            }

            txtCondition.text = dto.conditionType.ConditionSentence(conditionValue1, conditionValue2);

            //アイテムを初期非表示へ
            materialContents.ForEach(content => {
                content.gameObject.SetActive(false);
            });
            // An open square shows the released marker and hides the release button and the
            // goHideReleased objects.
            goReleased.SetActive(isOpen);
            goHideReleased.ForEach(go => go.SetActive(!isOpen));
            btn.gameObject.SetActive(!isOpen);
            txtCondition.color = isCondition ? ColorExtensions.Emerald : ColorExtensions.Red;

            // Each consume entry fills the slot at its own index, so the entry count must not
            // exceed the length of materialContents. Item and gold entries use different setters,
            // and any other type leaves its slot active but unfilled.
            dto.consumeData.ForEachWithIncr((i, target) => {
                var content = materialContents[i];
                content.gameObject.SetActive(true);
                switch ((ResourceType)target.resource_type) {
                    case ResourceType.Item:
                        content.SetView(target.box_id, target.resource_id, target.need, target.possession);
                        break;
                    case ResourceType.Gold:
                        content.SetGold(target.box_id, target.need, target.possession);
                        break;
                    default:
                        Debug.LogError("想定外");
                        break;
                }
            });

            // Covers go on for every slot when the square is unreachable, its condition is unmet
            // or it is already open; otherwise this method leaves the cover state unchanged.
            if (!isTransition || !isCondition || isOpen) {
                materialContents.ForEach(content => {
                    content.SwitchCover(true);
                });
            }
        }

        /// <summary>
        /// Sets both the canvas group, with alpha 1 when enabled and 0.5 when disabled, and the
        /// button's own interactable flag.
        /// </summary>
        public void InteractableToButton(bool b) {
            btnCanvasGroup.SetInteractable(b, BTN_VALID_ALPHA, BTN_INVALID_ALPHA);
            btn.interactable = b;
        }

        public void Open() {
        }

        public void Show() {
            IsShow = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the panel at once, then runs onComplete synchronously.
        /// </summary>
        public void Hide(Action onComplete) {
            IsShow = false;
            gameObject.SetActive(false);
            onComplete?.Invoke();
        }

        public void Fade(bool isIn, Action onStart, Action onComplete) {
            // Duration grows with the distance left to scale, read from the x scale only: going
            // from 0.5 to 0 takes 0.5 / 5 = 0.1 seconds.
            float nowScale = rectTransform.localScale.x;
            float to = isIn ? 1f : 0f;
            float time = (Mathf.Abs(to - nowScale)) / FADE_SPEED;

            if(sequence != null && sequence.IsPlaying())
                sequence.Kill();

            sequence = DOTween.Sequence();
            sequence.OnStart(() =>
            {
                onStart?.Invoke();
            })
            .Append(rectTransform.DOScale(to, time));

            sequence.OnComplete(() => {
                onComplete?.Invoke();
            });

            sequence.Play();
        }

    }
}
