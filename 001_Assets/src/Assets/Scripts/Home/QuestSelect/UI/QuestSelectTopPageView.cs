/*
 * Top quest-select screen with four category buttons. OnClick merges their clicks into one stream
 * of the matching QuestCategory, and SetTexture gives each button the texture for its category.
 * SetUnlockEvent shows exactly one of the unlocked and locked event groups.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestSelectTopPageView : MonoBehaviour
    {
        [SerializeField] private GameObject root;

        [SerializeField] private QuestCategoryButton MainQuestButton;

        [SerializeField] private QuestCategoryButton SubQuestButton;

        [SerializeField] private QuestCategoryButton CharacterQuestButton;

        [SerializeField] private QuestCategoryButton EventQuestButton;

        [SerializeField] private GameObject goUnlockEventParent;

        [SerializeField] private GameObject goLockEventParent;

        public static QuestSelectTopPageView Create()
        {
            var prefab = "Prefabs/UI/QuestSelect/QuestSelectTopUI";
            var page = UICreator.CreatePage<QuestSelectTopPageView>(prefab);

            return page;
        }

        public IObservable<QuestCategory> OnClick
        {
            get
            {
                // A new merged stream is built on each read, so each subscriber gets its own
                // subscriptions to the four buttons.
                return Observable.Merge(
                    MainQuestButton.OnClick.Select(_ => QuestCategory.Main),
                    SubQuestButton.OnClick.Select(_ => QuestCategory.Sub),
                    CharacterQuestButton.OnClick.Select(_ => QuestCategory.Character),
                    EventQuestButton.OnClick.Select(_ => QuestCategory.Event));
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetTexture()
        {
            MainQuestButton.SetTexture(QuestCategory.Main);
            SubQuestButton.SetTexture(QuestCategory.Sub);
            CharacterQuestButton.SetTexture(QuestCategory.Character);
            EventQuestButton.SetTexture(QuestCategory.Event);
        }

        public void SetUnlockEvent(bool isUnlock)
        {
            // The two groups are set to opposite states, so one of them is always visible.
            goUnlockEventParent.SetActive(isUnlock);
            goLockEventParent.SetActive(!isUnlock);
        }
    }
}
