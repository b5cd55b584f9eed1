/*
 * One chapter button: it is created from a prefab under a given parent, filled from a chapter
 * entry, and reports that chapter's id when clicked.
 */
using Jallalio.Home.QuestSelect.SubQuest.Model;
using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.SubQuest.UI
{
    public class SubQuestChapterButton : MonoBehaviour
    {
        [SerializeField] private GameObject root;

        [SerializeField] private ButtonEx button;

        [SerializeField] private Text txtName;

        [SerializeField] private Text txtDescription;

        [SerializeField] private GameObject imgNew;

        [SerializeField] private GameObject imgClear;

        [SerializeField] private GameObject imgComplete;

        private int chapterId;
        public static SubQuestChapterButton Create(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/SubQuest/SubQuestChapterButton";
            var obj = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<SubQuestChapterButton>();
        }

        public IObservable<int> OnClick
        {
            get
            {
                // Reads chapterId at click time, so a reused button reports the chapter set last.
                return button.OnClickAsObservable().Select(_ => chapterId);
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(ChapterGroupDTO dto)
        {
            chapterId = dto.ChapterId;
            // Reading mSubQuestChapter triggers the master lookup if it has not run yet.
            txtName.text = dto.mSubQuestChapter.chapter_name;
            txtDescription.text = dto.mSubQuestChapter.chapter_description;

            // Clears all badges first so a reused button drops its old state. At most one is then
            // shown, in the order complete, clear, new: a chapter that is both cleared and new
            // shows only clear.
            imgNew.SetActive(false);
            imgClear.SetActive(false);
            imgComplete.SetActive(false);

            if (dto.IsComplete)
            {
                imgComplete.SetActive(true);
            }
            else if (dto.IsClear)
            {
                imgClear.SetActive(true);
            }
            else if (dto.IsNew)
            {
                imgNew.SetActive(true);
            }
        }
    }
}
