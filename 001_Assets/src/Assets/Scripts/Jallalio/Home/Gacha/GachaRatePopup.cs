/*
 * Fills a popup with the draw rates for one gacha. Create instantiates the prefab under a parent.
 * SetData then rebuilds the rows under rateParent from a GachaRateModel, choosing the normal or
 * the step-up layout by its GachaType. It also scrolls the list to the top and subscribes the
 * close event to closing the newest popup. The subscription lives in a CompositeDisposable, which
 * is released on close, on destroy and at the start of the next SetData.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.Gacha.UI;
using Jallalio.Master;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Gacha
{
    public class GachaRatePopup : Jallalio.UI.PopupBase, IDisposable
    {
        [SerializeField] private Text txtCaution;
        [SerializeField] private Transform rateParent;
        [SerializeField] private ScrollRect scroll;

        /// <summary>
        /// Kept because the normal layout reads the draw count of each fixed-draw row from this
        /// model's details.
        /// </summary>
        private IGachaModel gachaModel;
        /// <summary>
        /// Recreated on every SetData, so subscriptions from earlier calls are released and never
        /// pile up.
        /// </summary>
        private CompositeDisposable disposables;

        public static GachaRatePopup Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaRatePopup");
            var go = Instantiate(prefab);
            var popup = go.GetComponent<GachaRatePopup>();
            // Passing false keeps the prefab's local position and scale relative to the new parent
            // rather than its world placement.
            popup.transform.SetParent(parent, false);
            return popup;
        }

        /// <summary>
        /// ROOTタップでPopup閉じる
        /// </summary>
        public System.IObservable<UniRx.Unit> OnClickClose { get { return OnRaiseCloseEvent; } }

        /// <summary>
        /// Only Normal and StepUp are handled. Any other type throws before the close subscription
        /// is added, so such a popup has no close handler.
        /// </summary>
        public void SetData(IGachaModel gachaModel, GachaRateModel rateModel)
        {
            // Releases the previous call's close subscription before a new one is made. Otherwise
            // one tap would call CloseLatest twice.
            Dispose();
            disposables = new CompositeDisposable();
            this.gachaModel = gachaModel;
            if (rateModel.GachaType == Jallalio.Home.Gacha.GachaType.Normal)
            {
                SetNormalGacha(this.gachaModel.Name, rateModel.GachaId, rateModel.Normal);
            }
            else if (rateModel.GachaType == Jallalio.Home.Gacha.GachaType.StepUp)
            {
                SetStepupGacha(this.gachaModel.Name, rateModel.GachaId, rateModel.Stepup);
            }
            else
            {
                throw new System.NotImplementedException();
            }
            // (0, 1) is the top-left of the ScrollRect's normalized range, so the first rate group
            // is in view.
            scroll.SetNormalizedPositionDelay(new Vector2(0, 1), 1);// 表示が崩れるので1フレーム待つ
            // Added to disposables so the handler stops on OnClose, on OnDestroy or on the next
            // SetData.
            OnClickClose.Subscribe(_ =>
            {
                Jallalio.UI.PopupManager.CloseLatest();
            })
                .AddTo(disposables);
        }

        protected override void OnClose()
        {
            base.OnClose();
            Dispose();
        }

        /// <summary>
        /// Builds one group for the overall rarity table, then one group per fixed draw, all as
        /// children of rateParent in that order.
        /// </summary>
        private void SetNormalGacha(string gachaName, int gachaId, GachaRateModel.NormalGacha normalGacha)
        {
            SetCommon(gachaId);
            foreach (Transform t in rateParent)
            {
                // Object.Destroy takes effect at the end of the frame, so destroying children
                // while iterating the transform does not disturb the loop.
                Destroy(t.gameObject);
            }

            // Sorts by the numeric rarity value, highest first; rarities 3, 4, 5 are shown as 5,
            // 4, 3.
            var rarities = normalGacha.RarityGroups.Values.OrderByDescending(r => (int)r.Rarity).ToArray();
            var normalGroup = GachaRateGroup.Create(rateParent);
            normalGroup.SetNormal(gachaName, rarities);

            // Fixed draws are listed by DetailId in descending order. The dictionary's own order
            // is not relied on.
            var fixedGroups = normalGacha.FixedGroups.Values.OrderByDescending(f => f.DetailId).ToArray();
            for (var i = 0; i < fixedGroups.Length; i++)
            {
                var fixedDraw = fixedGroups[i];
                var fixedRarities = fixedDraw.RarityGroups.Values.OrderByDescending(r => (int)r.Rarity).ToArray();
                var fixedGroup = GachaRateGroup.Create(rateParent);

                var normalGacha2 = gachaModel as NormalGachaModel;
                // The draw count comes from the gacha model's detail with the same DetailId. First
                // throws InvalidOperationException if no detail matches.
                var detail = normalGacha2.Details.First(d => d.DetailId == fixedDraw.DetailId);
                fixedGroup.SetNormalFixed(detail.DrawCount, fixedRarities);
            }
        }

        /// <summary>
        /// Each step gets its rarity group, followed directly by that step's fixed-draw groups. For
        /// steps 1 and 2, with one fixed draw on step 2, the order is step 1, step 2, step 2 fixed.
        /// </summary>
        private void SetStepupGacha(string gachaName, int gachaId, GachaRateModel.StepupGacha stepupGacha)
        {
            SetCommon(gachaId);
            foreach (Transform t in rateParent)
            {
                Destroy(t.gameObject);
            }

            // Steps are ordered by their key, ascending, so step 1 is shown first whatever the
            // dictionary order.
            var stepups = stepupGacha.StepupGroups.OrderBy(s => s.Key).ToArray();
            for (var i = 0; i < stepups.Length; i++)
            {
                var v = stepups[i];
                var stepupRarities = v.Value.RarityGroups.Values.OrderByDescending(r => (int)r.Rarity).ToArray();
                var stepupGroup = GachaRateGroup.Create(rateParent);
                stepupGroup.SetStepup(gachaName, v.Key, stepupRarities);

                var fixedGroups = v.Value.FixedGroups.Values.OrderByDescending(f => f.DetailId).ToArray();
                for (var j = 0; j < fixedGroups.Length; j++)
                {
                    var fixedDraw = fixedGroups[j];
                    var fixedRarities = fixedDraw.RarityGroups.Values.OrderByDescending(r => (int)r.Rarity).ToArray();
                    var fixedGroup = GachaRateGroup.Create(rateParent);
                    fixedGroup.SetStepupFixed(v.Key, fixedRarities);
                }
            }
        }

        /// <summary>
        /// Sets only the caution text, looked up from the word table.
        /// </summary>
        private void SetCommon(int gachaId)
        {
            txtCaution.text = WordManager.GetWord("gacha_caution");
        }

        /// <summary>
        /// Runs from SetData, OnClose and OnDestroy, so it can be called more than once on the same
        /// composite.
        /// </summary>
        public void Dispose()
        {
            disposables.DisposeSafe();
        }

        /// <summary>
        /// Releases subscriptions even when the object is destroyed without going through OnClose.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }
    }
}
