/*
 * Unity view for the chapter select page. It creates the page from a prefab, shows a standing unit
 * and keeps a pool of chapter buttons that SetChapters fills and reuses. OnClick merges the button
 * clicks into a stream of chapter ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.MainQuest.UI
{
    public class MainQuestChapterSelectPageView : MonoBehaviour
    {
        [SerializeField]
        GameObject root;
        [SerializeField]
        RectTransform unitParent;
        [SerializeField]
        Transform buttonParent;
        List<MainQuestChapterButton> buttons = new List<MainQuestChapterButton>();
        StandingUnit standingUnit;

        public static MainQuestChapterSelectPageView Create()
        {
            string path = "Prefabs/UI/QuestSelect/MainQuest/MainQuestChapterSelectPageUI";
            return UICreator.CreatePage<MainQuestChapterSelectPageView>(path);
        }

        IObservable<int> _onClick;

        /// <summary>
        /// Logs an error and returns null when read before SetChapters has run.
        /// </summary>
        public IObservable<int> OnClick
        {
            get
            {
                if (_onClick == null)
                {
                    Debug.LogError("チャプターがセットされていません");
                }
                return _onClick;
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public IObservable<UniRx.Unit> LoadUnit(int unitId)
        {
            // Created once and reused; later calls only change the unit shown.
            if (standingUnit == null)
                standingUnit = StandingUnit.Create(unitParent, 0f);

            return standingUnit.SetUnitAsync(unitId);
        }

        public void SetChapters(MainQuestChapterSelectPageModel.ChapterGroupDTO[] chapters)
        {
            foreach (MainQuestChapterButton button in buttons)
            {
                button.SetActive(false);
            }

            // Grows the pool only as needed. With 5 buttons and 3 chapters, buttons 0 to 2 get
            // data and buttons 3 and 4 stay hidden.
            for (var i = 0; i < chapters.Length; i++)
            {
                if (i >= buttons.Count)
                {
                    buttons.Add(MainQuestChapterButton.Create(buttonParent));
                }
                MainQuestChapterSelectPageModel.ChapterGroupDTO dto = chapters[i];

                buttons[i].SetData(dto);
                buttons[i].SetActive(true);
            }

            // Merges every pooled button, hidden ones included, and replaces the previous stream.
            _onClick = Observable.Merge(
                buttons.Select(b => b.OnClick));
        }
    }
}
