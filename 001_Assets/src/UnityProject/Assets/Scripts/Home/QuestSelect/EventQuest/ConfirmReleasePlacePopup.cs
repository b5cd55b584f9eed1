/*
 * Confirmation popup for releasing an event quest map place. SetData wires the positive and
 * negative buttons to caller callbacks, and UpdateView shows the message, the owned count against
 * a fixed need of one, and one non-clickable icon for the release item. Subscriptions live in a
 * single CompositeDisposable that is replaced on each SetData and disposed on destroy.
 */
using System;

using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.UI;

using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest
{
    public class ConfirmReleasePlacePopup : PopupBase
    {
        [SerializeField]
        private Text txtMessage;
        [SerializeField]
        private Text txtPositive;
        [SerializeField]
        private Button btnPositive;
        [SerializeField]
        private Text txtNegative;
        [SerializeField]
        private Button btnNegative;
        [SerializeField]
        private Transform itemIconParent;
        [SerializeField]
        private Text txtNeedCount;
        [SerializeField]
        private Text txtHaveCount;

        private CompositeDisposable disposable;

        public static ConfirmReleasePlacePopup Create()
        {
            string path = "Prefabs/UI/QuestSelect/EventQuest/ConfirmReleasePlacePopup";
            return UICreator.CreatePopup<ConfirmReleasePlacePopup>(path);
        }

        public void SetData(string positive, string negative, Action onPositive, Action onNegative)
        {
            // Dropping the previous subscriptions first keeps repeated SetData calls from firing
            // old callbacks alongside the new ones.
            Dispose();
            disposable = new CompositeDisposable();

            txtPositive.text = positive;
            btnPositive.OnClickAsObservable().Subscribe(_ =>
            {
                onPositive();
            }).AddTo(disposable);

            txtNegative.text = negative;
            // The negative callback also runs when the base popup raises its close event, so
            // closing the popup counts as declining.
            btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                onNegative();
            }).AddTo(disposable);
        }

        public void UpdateView(string message, int userAmount, EventQuestMapPlaceDTO dto)
        {
            this.txtMessage.text = message;
            this.txtNeedCount.text = "1";
            this.txtHaveCount.text = userAmount.ToString();

            // Old icons are destroyed before one new icon is added. Unity defers Destroy to the
            // end of the frame, so iterating the children here is unaffected.
            foreach (Transform child in this.itemIconParent)
            {
                Destroy(child.gameObject);
            }

            ItemIcon itemIcon = ItemIcon.Create(this.itemIconParent);
            itemIcon.SetData(dto.ReleaseItemId.Value);
            itemIcon.SetButtonEnable(false);
        }

        public void Dispose()
        {
            if (disposable == null)
            {
                return;
            }
            disposable.Dispose();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }
    }
}
