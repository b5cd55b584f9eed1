/*
 * One header cell showing a currency or ticket icon, an optional note and a live amount. Create
 * instantiates the prefab under a parent, then one of SetGold, SetCrystal or SetTicket configures
 * it. Each of these disposes the subscriptions of the previous call and starts a new
 * CompositeDisposable, so only the latest mode writes to the texts. OnDestroy disposes whatever is
 * left.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Home.Gacha.Model;

namespace Jallalio.Home.Gacha.UI
{
    /** 通貨ゴールド、クリスタル、ガチャチケットを表示する  */
    public class GachaHeaderElement : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] RawImage rawImage;
        [SerializeField] Text txtNotes;
        [SerializeField] Text txtAmount;
        CompositeDisposable disposables;

        /** プレハブから生成する */
        public static GachaHeaderElement Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaHeaderElement");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaHeaderElement>();
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent instead of preserving its world placement.
            ret.transform.SetParent(parent, false);
            return ret;
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetGold()
        {
            // Dropping the earlier subscriptions here keeps a previous mode's amount stream from
            // overwriting this one's text.
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            // notes
            txtNotes.text = string.Empty;

            // thumbnail
            rawImage.color = Color.clear;
            // The icon is hidden with a clear colour until the texture arrives; gold and crystal
            // both load resource id 0.
            ResourceLoader.LoadTexture(ResourceType.Gold, 0, gameObject, CurrencyIconType.x64)
                .Subscribe(tex => {
                    rawImage.texture = tex;
                    rawImage.color = Color.white;
                })
                .AddTo(disposables);

            // amount
            LocalUser.Instance.Gold
                .Subscribe(gold => {
                    txtAmount.text = gold.FormatGold();
                })
                .AddTo(disposables);
        }

        public void SetCrystal(bool isPaid)
        {
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            // thumbnail
            rawImage.color = Color.clear;
            ResourceLoader.LoadTexture(ResourceType.Crystal, 0, gameObject, CurrencyIconType.x64)
                .Subscribe(tex => {
                    rawImage.texture = tex;
                    rawImage.color = Color.white;
                })
                .AddTo(disposables);

            // amount
            if (isPaid) {
                // The paid flag selects both the note word and which crystal balance, paid or
                // free, feeds the amount.
                txtNotes.text = WordManager.GetWord("gacha_is_payment");
                LocalUser.Instance.CrystalPay
                    .Subscribe(crystal => {
                        txtAmount.text = crystal.ToString();
                    })
                    .AddTo(disposables);
            } else {
                txtNotes.text = WordManager.GetWord("gacha_is_free");
                LocalUser.Instance.CrystalFree
                    .Subscribe(crystal => {
                        txtAmount.text = crystal.ToString();
                    })
                    .AddTo(disposables);
            }

        }

        public void SetTicket(int itemId)
        {
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            // thumbnail
            rawImage.color = Color.clear;
            ResourceLoader.LoadTexture(ResourceType.Item, itemId, gameObject, CurrencyIconType.x64)
                .Subscribe(tex => {
                    rawImage.texture = tex;
                    rawImage.color = Color.white;
                })
                .AddTo(disposables);

            // notes
            txtNotes.text = string.Empty;

            // amount
            Observable.EveryUpdate().Select(_ => Unit.Default).StartWith(Unit.Default)
                .Subscribe(_ => {
                    // The ticket count is polled once per frame rather than pushed; StartWith
                    // makes the first read happen at subscription, so the text is filled before
                    // the next frame.
                    var item = LocalUser.Instance.FindItem(itemId);
                    // A ticket not found among the user's items shows as 0.
                    if (item == null) {
                        txtAmount.text = "0";
                    } else {
                        txtAmount.text = item.amount.ToString();
                    }
                })
                .AddTo(disposables);
        }

        void OnDestroy()
        {
            // Releases the streams of the last Set call when the element is destroyed, for example
            // when GachaHeader clears its row.
            disposables.DisposeSafe();
        }
    }
}
