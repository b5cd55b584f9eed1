// The unit detail page's view: the detail screen (UnitDetailView) with the buttons to the next and previous unit of the list.
using System;
using UnityEngine;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    public class UnitDetailParentView : ViewBase
    {
        /// <summary>
        /// The child detail screen that all tab views and most events come from.
        /// </summary>
        [SerializeField] private UnitDetailView detailView;
        [SerializeField] private ButtonEx btnNext;
        [SerializeField] private ButtonEx btnPreview;

        /// <summary>
        /// A public reactive value that starts at 0, the int default.
        /// </summary>
        public ReactiveProperty<int> rpIntActiveViewCardCenterPos = new ReactiveProperty<int>();

        /// <summary>
        /// Each accessor returns the child view held by detailView.
        /// </summary>
        public DetailStatusView StatusView { get { return detailView.StatusView; } }
        public DetailSkillView SkillView { get { return detailView.SkillView; } }
        public DetailEquipView EquipmentView { get { return detailView.EquipmentView; } }
        public DetailProfileView ProfileView { get { return detailView.ProfileView; } }

        /// <summary>
        /// These observables forward the child's events unchanged, so subscribing here subscribes
        /// to the child's stream.
        /// </summary>
        public IObservable<DetailType> OnStatus { get { return detailView.OnStatus; } }
        public IObservable<DetailType> OnSkill { get { return detailView.OnSkill; } }
        public IObservable<DetailType> OnEquip { get { return detailView.OnEquip; } }
        public IObservable<DetailType> OnProfile { get { return detailView.OnProfile; } }
        public IObservable<Unit> OnCard { get { return detailView.OnCard; } }
        /// <summary>
        /// Level-up and board events come from the status view; the equipment events below come
        /// from the equipment view.
        /// </summary>
        public IObservable<Unit> OnLevelup { get { return StatusView.OnLevelup; } }
        public IObservable<Unit> OnLockLevelup { get { return StatusView.OnLockLevelup; } }
        public IObservable<Unit> OnBoard { get { return StatusView.OnBoard; } }
        public IObservable<Unit> OnLockBoard { get { return StatusView.OnLockBoard; } }
        public IObservable<Unit> OnDetail { get { return EquipmentView.OnDetail; } }
        public IObservable<Unit> OnChangeEquip { get { return EquipmentView.OnChangeEquip; } }
        public IObservable<WeaponIcon> OnLongPressIcon { get { return EquipmentView.OnLongPressIcon; } }
        public IObservable<WeaponIcon> OnClickIcon { get { return EquipmentView.OnClickIcon; } }
        public IObservable<Unit> OnDressChange { get { return ProfileView.OnDressChange; } }
        /// <summary>
        /// Spine unit taps from the status and profile views arrive in one merged stream.
        /// </summary>
        public IObservable<MenuSpineUnit> OnSpineUnit { get { return Observable.Merge(StatusView.OnSpineUnit, ProfileView.OnSpineUnit); } }
        /// <summary>
        /// Each read builds a fresh click observable from the button.
        /// </summary>
        public IObservable<Unit> OnNextUnit { get { return btnNext.OnClickAsObservable(); } }
        public IObservable<Unit> OnPreviewUnit { get { return btnPreview.OnClickAsObservable(); } }

        public static UnitDetailParentView Create()
        {
            // The prefab path is handed to UICreator.CreatePage.
            var path = "Prefabs/UI/UnitSettings/UnitDetailParentView";
            return UICreator.CreatePage<UnitDetailParentView>(path);
        }

        public void ChangeContent(DetailType type)
        {
            detailView.ChangeContent(type);
        }

        public void SetDetail(UnitDetailModel model)
        {
            // The model goes straight to detailView; this view keeps no copy.
            detailView.SetDetail(model);
        }

        public void SetActiveNextButton(bool active)
        {
            // Hiding the button also stops its click stream from firing, since an inactive button
            // gets no clicks.
            btnNext.gameObject.SetActive(active);
        }

        public void SetActivePreviewButton(bool active)
        {
            btnPreview.gameObject.SetActive(active);
        }

        public void Switch(bool isNext, Action onSwitch, Action onComplete)
        {
            // Both callbacks run synchronously, onSwitch and then onComplete, before Switch
            // returns.
            onSwitch();
            onComplete();
        }

        public void DebugSetDetail(int unitId, int pos)
        {
            // Only logs the two values; the view is not changed.
            Debug.Log(string.Format("unit {0} card center {1}", unitId, pos));
        }
    }
}
