/*
 * A thin view over a looping story list. It creates the page from a prefab path, forwards data and
 * scroll requests to the list, and exposes the list's click, scroll-start and center-item values.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using Jallalio.Home.QuestSelect.SubQuest.Model;

namespace Jallalio.Home.QuestSelect.SubQuest.UI
{
    public class SubQuestStorySelectPageView : MonoBehaviour
    {
        [SerializeField] private GameObject root = default;
        [SerializeField] private StorySelectLoopList list = default;

        public static SubQuestStorySelectPageView Create()
        {
            var path = "Prefabs/UI/QuestSelect/SubQuest/SubQuestStorySelectPageUI";
            return Jallalio.UI.UICreator.CreatePage<SubQuestStorySelectPageView>(path);
        }

        IObservable<Tuple<SubQuestStoryDTO, Transform>> _onClickStory = null;
        /// <summary>
        /// Built once on first access and then shared. Each time the list emits a new set of items,
        /// Switch drops the clicks of the old set and merges the clicks of the new items. Publish
        /// with RefCount lets many subscribers share one subscription to the list, which is
        /// released when the last subscriber leaves.
        /// </summary>
        public IObservable<Tuple<SubQuestStoryDTO, Transform>> OnClickStory
            => _onClickStory ?? (_onClickStory = list.StoryListItems
            .Select(v =>
            {
                return Observable.Merge(v.Select(item => item.OnClick));
            })
            .Switch().Publish().RefCount());


        public IObservable<Unit> OnScrollStart => list.OnScrollStart;

        public Tuple<SubQuestStoryDTO, Transform> CenterItem => list.CenterItem;

        public void SetData(SubQuestStoryDTO[] dtos)
        {
            list.SetData(dtos);
        }

        public void Scroll(int addIndex, bool immediate)
        {
            list.Scroll(addIndex, immediate);
        }
        public void Scroll(SubQuestStoryDTO dto, bool immediate)
        {
            list.Scroll(dto, immediate);
        }
        public void Scroll(Transform transform, bool immediate = false)
        {
            list.Scroll(transform, immediate);
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
