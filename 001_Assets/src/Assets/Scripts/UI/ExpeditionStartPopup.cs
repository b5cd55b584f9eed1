/*
 * Popup that previews an expedition before it starts. It forwards mission data and the two chosen
 * units to its ExpeditionContent, and exposes start and cancel as click streams.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using Jallalio.Model;
using Jallalio.UI;
using DG.Tweening;

namespace Jallalio.Home.Expedition.UI
{
    public class ExpeditionStartPopup : PopupBase
    {
        [SerializeField]
        private ExpeditionContent content;
        [SerializeField]
        private ButtonEx btnStart;
        [SerializeField]
        private ButtonEx btnCancel;

        public static ExpeditionStartPopup Create()
        {
            string path = "Prefabs/UI/Expedition/ExpeditionStartPopup";
            var popup = UICreator.CreatePopup<ExpeditionStartPopup>(path);
            return popup;
        }

        public IObservable<Unit> OnStart
        {
            get { return btnStart.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnCancel
        {
            // Closing the popup through the base close event counts as a cancel, so listeners need
            // only this stream.
            get { return Observable.Merge(btnCancel.OnClickAsObservable(), OnRaiseCloseEvent); }
        }

        public void SetView(UserSpyModel model)
        {
            content.SetView(model);
        }

        public void SetUnit1(int unitId, int rarity, int style, int lv)
        {
            content.SetUnit1(unitId, rarity, style, lv);
        }
        public void SetUnit2(int unitId, int rarity, int style, int lv)
        {
            content.SetUnit2(unitId, rarity, style, lv);
        }

        /// <summary>
        /// Call this after both SetUnit1 and SetUnit2; the content ignores the request until both
        /// icons exist.
        /// </summary>
        public void SetUnitSelectNumber()
        {
            content.SetUnitSelectNumber();
        }
    }
}
