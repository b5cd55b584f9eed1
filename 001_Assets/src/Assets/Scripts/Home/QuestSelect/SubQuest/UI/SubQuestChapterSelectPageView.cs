/*
 * Page view for chapter selection. It shows the sub-quest banner and a pool of chapter buttons,
 * and merges their clicks into OnClick. SetChapters reuses existing buttons, creates more only
 * when needed and hides the rest.
 */
using Jallalio.Home.QuestSelect.SubQuest.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.SubQuest.UI
{
    public class SubQuestChapterSelectPageView : MonoBehaviour
    {
        private IObservable<int> _onClick;

        [SerializeField] private GameObject root;

        [SerializeField] private Jallalio.UI.SubStoryImage subStoryImage;

        [SerializeField] private Transform buttonParent;

        private List<SubQuestChapterButton> buttons = new List<SubQuestChapterButton>();

        public static SubQuestChapterSelectPageView Create()
        {
            var path = "Prefabs/UI/QuestSelect/SubQuest/SubQuestChapterSelectPageUI";
            return Jallalio.UI.UICreator.CreatePage<SubQuestChapterSelectPageView>(path);
        }

        public IObservable<int> OnClick {
            get {
                if (_onClick == null) {
                    // Logs an error and returns null if read before SetChapters.
                    Debug.LogError("チャプターがセットされていません");
                }
                return _onClick;
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetSubStoryImage(string fileName)
        {
            subStoryImage.fileName.Value = fileName;
        }

        public void SetChapters(ChapterGroupDTO[] chapters)
        {
            // Hides every button first. With 5 buttons and 3 chapters, buttons 0 to 2 are filled
            // and shown, and 3 and 4 stay hidden.
            foreach (var button in buttons) button.SetActive(false);
            for (int i = 0; i < chapters.Length; i++)
            {
                if (i >= buttons.Count)
                {
                    buttons.Add(SubQuestChapterButton.Create(buttonParent));
                }

                var dto = chapters[i];
                buttons[i].SetData(dto);
                buttons[i].SetActive(true);
            }

            // Merges every pooled button, hidden ones included, and replaces the previous stream,
            // so a subscriber must subscribe again after each call.
            _onClick = Observable.Merge(
                buttons.Select(b => b.OnClick)
            );
        }
    }
}
