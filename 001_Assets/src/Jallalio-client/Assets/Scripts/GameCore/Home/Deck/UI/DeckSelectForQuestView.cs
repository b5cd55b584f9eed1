/*
 * Quest deck view that adds a start button, item and boost area, friend slot and stamina texts to
 * the base deck view. It exposes their clicks as observables for the page to subscribe. SetView
 * fills the stamina texts and items from a DeckSelectForQuestModel, and the page calls SetStamina
 * and UpdateItems again on later changes.
 */
using Jallalio.UI;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using System;

namespace Jallalio.Home.Deck.UI
{
    public class DeckSelectForQuestView : DeckSelectViewBase
    {
        [SerializeField] ButtonEx btnQuestStart;
        [SerializeField] QuestItemsUI questItems;
        [SerializeField] FriendMemberContentUI friendMemberContentUI;
        [SerializeField] Text txtCurrentStamina;
        [SerializeField] Text txtAfterStamina;
        [SerializeField] Text txtNeedStamina;

        public static DeckSelectForQuestView Create()
        {
            string path = string.Format("Prefabs/UI/Deck/DeckSelectForQuestView");
            // Loaded by UICreator.CreatePage from this resource path.
            return UICreator.CreatePage<DeckSelectForQuestView>(path);
        }

        /// <summary>
        /// クエスト開始ボタン
        /// </summary>
        public IObservable<Unit> OnQuestStart { get { return btnQuestStart.OnClickAsObservable(); } }
        /// <summary>
        /// フレンド編成
        /// </summary>
        public IObservable<Unit> OnFriend { get { return friendMemberContentUI.OnClickMainUnit; } }
        /// <summary>
        /// アイテム一覧
        /// </summary>
        public IObservable<Unit> OnItems { get { return questItems.OnItems; } }
        /// <summary>
        /// ブースト選択
        /// </summary>
        public IObservable<Unit> OnBoost { get { return questItems.OnBoost; } }
        public FriendMemberContentUI FriendUI { get { return friendMemberContentUI; } }

        public override void SetView(DeckSelectModelBase model)
        {
            base.SetView(model);
            var questModel = model as DeckSelectForQuestModel;
            // Shows the stamina value at the time of the call; the page's CurrentStamina
            // subscription updates it afterward.
            SetStamina(LocalUser.Instance.CurrentStamina.Value, questModel.NeedResource.amount);

            UpdateItems(model);
        }

        public void UpdateItems(DeckSelectModelBase model)
        {
            var questModel = model as DeckSelectForQuestModel;
            // The list and max count set the item slots, and the boost may be null when none is
            // chosen.
            questItems.SetItem(questModel.ItemIdList, questModel.ItemMaxCount);
            questItems.SetBoost(questModel.BoostItemId);
        }

        public void SetStamina(int current, int use)
        {
            txtCurrentStamina.text = current.ToString();
            // With current 30 and use 10, the texts show 30, 20 and "(-10)"; the after value can
            // go below zero.
            txtAfterStamina.text = (current - use).ToString();
            txtNeedStamina.text = string.Format("(-{0})", use);
        }

    }
}
