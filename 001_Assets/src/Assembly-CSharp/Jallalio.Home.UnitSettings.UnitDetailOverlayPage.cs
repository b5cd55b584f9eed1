/*
 * Shows a unit's detail as a view-only overlay. Open tears down any earlier session, then builds a
 * fresh model, view and header and wires tab switching, the back button, the card view and taps on
 * the spine unit into one CompositeDisposable. It then fills the view with every action button
 * disabled. Close disposes that composite, hides the view and destroys the header. The optional
 * onClose callback runs after Close when the back button is used.
 */
using System;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UnitSettings
{
    public class UnitDetailOverlayPage : OverlayPageBase, IDisposable
    {
        public void Open(int unitID, DetailType detailType, Action onClose = null)
        {
            this.OnOpen();
            // This must run before the composite and model are replaced, so subscriptions and the
            // model from an earlier Open are released rather than leaked.
            this.Dispose();
            this.disposable = new CompositeDisposable();
            this.model = new UnitDetailModel(unitID);
            this.view = UnitDetailView.Create(CanvasManager.Instance.OverlayPageParent);
            this.header = OverlayHeader.Create();
            // Placing the header one sibling after the view draws it on top of the view.
            this.header.SetSiblingIndex(this.view.transform.GetSiblingIndex() + 1);
            this.header.SetActiveTitle(true);
            this.header.SetTitle(WordManager.GetWord("page_title_unit_detail"));
            Observable.Merge<DetailType>(new IObservable<DetailType>[]
            {
                this.view.OnStatus,
                this.view.OnSkill,
                this.view.OnEquip,
                this.view.OnProfile
            }).Subscribe(delegate(DetailType type)
            {
                this.model.CurrentDetailType = type;
                this.view.ChangeContent(type);
            }).AddTo(this.disposable);
            // The close is deferred by one Update frame after the back click; onClose runs only
            // after Close has finished.
            this.header.OnClickBack.DelayFrameSubscription(1, FrameCountType.Update).Subscribe(delegate (Unit _)
            {
                this.Close();
                if (onClose != null)
                {
                    onClose();
                }
            }).AddTo(this.disposable);
            this.UpdateView(detailType);
            // Marks this unit's detail as opened on the device, for example unit 12 stores 1 under
            // "Jallalio_UnitDetail_12". It writes only the first time.
            string key = string.Format("Jallalio_UnitDetail_{0}", unitID);
            if (PlayerPrefs.GetInt(key, 0) == 0)
            {
                PlayerPrefs.SetInt(key, 1);
                PlayerPrefs.Save();
            }
            this.view.OnCard.Subscribe(delegate (Unit _)
            {
                this.OpenCardView();
            }).AddTo(this.disposable);
            // A tap on the spine unit in either the status tab or the profile tab toggles its
            // animation.
            Observable.Merge<MenuSpineUnit>(new IObservable<MenuSpineUnit>[]
            {
                this.view.StatusView.OnSpineUnit,
                this.view.ProfileView.OnSpineUnit
            }).Subscribe(delegate (MenuSpineUnit unit)
            {
                unit.SwitchAnimation();
            }).AddTo(this.disposable);
        }

        public void Close()
        {
            this.OnClose();
            // Disposing here also ends the back-button subscription. The view is only deactivated,
            // and the header is destroyed and nulled so a repeated Close skips it.
            this.Dispose();
            if (this.view != null)
            {
                this.view.gameObject.SetActive(false);
            }
            if (this.header != null)
            {
                UnityEngine.Object.Destroy(this.header.gameObject);
                this.header = null;
            }
        }

        private void OpenCardView()
        {
            // The card page is created lazily and reused on later opens.
            if (this.cardPage == null)
            {
                this.cardPage = new UnitCardPage();
            }
            this.cardPage.Open(this.model.UnitID, (Rarity)this.model.UserUnit.Unit.rarity);
        }

        /// <summary>
        /// Fills every tab, then turns off the board, level-up, equip-change, detail and
        /// dress-change controls so the overlay cannot trigger any of those actions.
        /// </summary>
        private void UpdateView(DetailType firstView)
        {
            this.view.ChangeContent(firstView);
            this.view.SetDetail(this.model);
            this.view.StatusView.SetView(this.model);
            this.view.SkillView.SetView(this.model.UnitID, this.model.UserUnit.JallalioBurstPowerupCount);
            this.view.EquipmentView.SetView(this.model, false);
            this.view.ProfileView.SetView(this.model);
            this.view.StatusView.SetInteractiveBoardButton(false);
            this.view.StatusView.SetInteractiveLevelUpButton(false);
            this.view.EquipmentView.SetInteractiveChangeEquipButton(false);
            this.view.EquipmentView.SetInteractiveDetailButton(false);
            this.view.ProfileView.SetInteractableDressChange(false);
            this.view.Show();
        }

        public void Dispose()
        {
            if (this.disposable != null)
            {
                this.disposable.Dispose();
            }
            if (this.model != null)
            {
                this.model.Dispose();
            }
        }

        private UnitDetailModel model;

        private OverlayHeader header;

        private UnitDetailView view;

        private UnitCardPage cardPage;

        private CommonPopup dressChangePopup;

        private CompositeDisposable disposable;
    }
}
