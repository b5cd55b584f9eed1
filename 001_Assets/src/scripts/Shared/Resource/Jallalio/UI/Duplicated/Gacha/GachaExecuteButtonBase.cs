/*
 * Base for gacha execute buttons. A subclass stores its per-button value in Detail, calls
 * SetResource to show the cost's icon, note and amount, and calls SetGrayout to toggle the
 * overlays. OnClick reports the Detail held at click time. Icon loads are tracked in one field so
 * that a new SetResource cancels the previous load.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    /** ガチャ実行ボタンクラス. */
    public abstract class GachaExecuteButtonBase<T> : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] protected ButtonEx btn;
        [SerializeField] RawImage imgIcon;
        [SerializeField] protected Text txtNotes;
        [SerializeField] protected Text txtAmount;
        [SerializeField] GameObject[] grayout;
        IDisposable iconLoadDisposable;

        public T Detail { get; protected set; }

        /** クリック時に使用した情報を発行する. */
        public IObservable<T> OnClick
        {
            // Detail is read when each click fires, not when OnClick is read, so a subscriber gets
            // whatever Detail holds at that moment.
            get { return btn.OnClickAsObservable().Select(_ => Detail); }
        }

        /** 表示状態を更新する. */
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        protected void SetResource(ResourcePair resourcePair)
        {
            // The icon stays invisible until the new texture arrives; disposing the earlier load
            // first keeps a slower previous request from overwriting it.
            imgIcon.color = Color.clear;
            iconLoadDisposable.DisposeSafe();
            iconLoadDisposable =
                ResourceLoader.LoadTexture(
                    resourcePair.resource_type,
                    resourcePair.resource_id,
                    gameObject,
                    CurrencyIconType.x64)
                .Subscribe(tex => {
                    imgIcon.texture = tex;
                    imgIcon.color = Color.white;
                });

            // Only crystal with resource id 1 gets the payment note; every other cost hides the
            // note and clears its text.
            if (resourcePair.resource_type == ResourceType.Crystal &&
                resourcePair.resource_id == 1) {
                txtNotes.gameObject.SetActive(true);
                txtNotes.text = WordManager.GetWord("gacha_is_payment");
            } else {
                txtNotes.gameObject.SetActive(false);
                txtNotes.text = string.Empty;
            }
            txtAmount.text = resourcePair.AmountToString;
        }

        protected void SetGrayout(bool isGrayout)
        {
            grayout.ForEach(g => g.SetActive(isGrayout));
        }
    }
}
