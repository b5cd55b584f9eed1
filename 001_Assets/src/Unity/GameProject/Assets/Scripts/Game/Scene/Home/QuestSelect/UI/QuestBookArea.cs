/*
 * Shows a quest's book entries in one scrolling list and uses three tabs to switch between
 * enemies, gimmicks, and rewards with drops. A caller listens to OnClickTab, calls SwitchTab to
 * mark the chosen tab, then calls the matching Set method. That method clears the list, rebuilds
 * it from element prefabs and scrolls back to the top. Clicks on reward and drop icons come out
 * through OnClickResourceIcon, whose source is replaced each time SetResource rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;
using Jallalio.Master;
using Jallalio.UI;
using Jallalio.Quest;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestBookArea : MonoBehaviour
    {
        [SerializeField]
        private SwitchableTab tabEnemy = null;

        [SerializeField]
        private SwitchableTab tabGimmick = null;

        [SerializeField]
        private SwitchableTab tabDrop = null;

        [SerializeField]
        private Transform layoutParent = null;

        [SerializeField]
        private ScrollRect scroll = null;

        [SerializeField]
        private Text txtNoInfo = null;

        /// <summary>
        /// Built on first access and cached, so later callers get the same merged stream. Each tab
        /// click maps to its BookType, and the drop tab reports BookType.Resource.
        /// </summary>
        public IObservable<BookType> OnClickTab
        {
            get
            {
                if (_onClickTab != null)
                {
                    return _onClickTab;
                }

                IObservable<BookType> onClickEnemy = tabEnemy.OnClick.Select(_ => BookType.Enemy);
                IObservable<BookType> onClickGimmick = tabGimmick.OnClick.Select(_ => BookType.Gimmick);
                IObservable<BookType> onClickDrop = tabDrop.OnClick.Select(_ => BookType.Resource);

                _onClickTab = onClickEnemy.Merge(onClickGimmick).Merge(onClickDrop);
                return _onClickTab;
            }
        }
        private IObservable<BookType> _onClickTab;

        /// <summary>
        /// Switch follows whichever stream _onClickResourceIcon currently holds and drops the
        /// previous one, so subscribers keep getting clicks across list rebuilds.
        /// Publish().RefCount() shares one upstream subscription only among subscribers of the same
        /// returned stream, because each property access builds a new one.
        /// </summary>
        public IObservable<Tuple<ResourceType, int>> OnClickResourceIcon =>
            _onClickResourceIcon.Switch().Publish().RefCount();

        /// <summary>
        /// Starts as Observable.Never, so subscribers who arrive before the first SetResource get
        /// no events instead of a null source.
        /// </summary>
        private ReactiveProperty<IObservable<Tuple<ResourceType, int>>> _onClickResourceIcon =
            new ReactiveProperty<IObservable<Tuple<ResourceType, int>>>(Observable.Never<Tuple<ResourceType, int>>());

        /// <summary>
        /// 該当タブ表示
        /// </summary>
        public void SwitchTab(BookType bookType)
        {
            // Each tab receives true only when it matches bookType.
            tabEnemy.Switch(bookType == BookType.Enemy);
            tabGimmick.Switch(bookType == BookType.Gimmick);
            tabDrop.Switch(bookType == BookType.Resource);
        }

        /// <summary>
        /// 敵のリスト表示
        /// </summary>
        public void SetEnemy(IEnumerable<QuestBookModel.Enemy> enemies)
        {
            // 全削除
            foreach (Transform child in layoutParent)
            {
                // Unity destroys these at the end of the frame, so the old rows still exist while
                // the new ones are added in this call.
                Destroy(child.gameObject);
            }

            // The no-data label is shown only for an empty list. Its wording is set again here
            // because all three tabs share one label.
            txtNoInfo.gameObject.SetActive(!enemies.Any());
            txtNoInfo.text = WordManager.GetWord("quest_enemy_no_data");

            foreach (var enemy in enemies)
            {
                var element = QuestBookElementEnemy.Create(layoutParent);
                element.SetData(enemy.enemyId);
            }
            // A normalized position of (0, 1) is the top-left of the content, so a rebuilt list
            // opens at its first row.
            scroll.SetNormalizedPositionDelay(new Vector2(0.0f, 1.0f), 1);
        }

        /// <summary>
        /// ギミックのリスト表示
        /// </summary>
        public void SetGimmick(IEnumerable<QuestBookModel.Gimmick> gimmicks)
        {
            // 全削除
            foreach (Transform child in layoutParent)
            {
                Destroy(child.gameObject);
            }

            txtNoInfo.gameObject.SetActive(!gimmicks.Any());
            txtNoInfo.text = WordManager.GetWord("quest_gimmick_no_data");

            foreach (var gimmick in gimmicks)
            {
                var element = QuestBookElementGimmick.Create(layoutParent);
                element.SetData(gimmick.gimmickId, gimmick.questId);
            }
            scroll.SetNormalizedPositionDelay(new Vector2(0.0f, 1.0f), 1);
        }

        /// <summary>
        /// 報酬／ドロップのリスト表示
        /// </summary>
        public void SetResource(IEnumerable<QuestBookModel.Reward> rewards, IEnumerable<QuestBookModel.Drop> drops)
        {
            // 全削除
            foreach (Transform child in layoutParent)
            {
                Destroy(child.gameObject);
            }

            // The label hides if either list has entries. For example, zero rewards and two drops
            // give a count of 2.
            txtNoInfo.gameObject.SetActive(drops.Count() + rewards.Count() == 0);
            txtNoInfo.text = WordManager.GetWord("quest_resource_no_data"); ;

            var rewardElements = new List<QuestBookElementReward>();
            foreach (var reward in rewards)
            {
                var element = QuestBookElementReward.Create(layoutParent);
                element.SetData(reward);

                rewardElements.Add(element);
            }

            var dropElements = new List<QuestBookElementDrop>();
            foreach (var drop in drops)
            {
                var element = QuestBookElementDrop.Create(layoutParent);
                element.SetData(drop.resourceType, drop.id);

                dropElements.Add(element);
            }
            // When rows exist, all their click streams are merged and installed as the new source.
            // With no rows, Never is installed so the previous list's streams are dropped.
            if (rewardElements.Count + dropElements.Count > 0)
            {
                _onClickResourceIcon.Value =
                    rewardElements.Select(e => e.OnClick).Merge()
                    .Merge(dropElements.Select(e => e.OnClick).Merge());
            }
            else
            {
                _onClickResourceIcon.Value = Observable.Never<Tuple<ResourceType, int>>();
            }

            scroll.SetNormalizedPositionDelay(new Vector2(0.0f, 1.0f), 1);
        }

        private void OnDestroy()
        {
            // Releases the property that holds the current click source when the area is
            // destroyed.
            _onClickResourceIcon.DisposeSafe();
        }
    }
}
