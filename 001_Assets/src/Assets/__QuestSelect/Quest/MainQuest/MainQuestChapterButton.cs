/*
 * Shows one main-quest chapter as a clickable card. Create instantiates the prefab, and SetData
 * fills the name, the description, one status badge and a chapter image that loads asynchronously.
 * OnClick reports the chapter id stored by the last SetData.
 */
using Jallalio.Home.QuestSelect.MainQuest.Model;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.MainQuest.UI
{
    public class MainQuestChapterButton : MonoBehaviour
    {
        [SerializeField] private GameObject root = default;
        [SerializeField] private Jallalio.UI.ButtonEx button = default;
        [SerializeField] private RawImage imgChapter = default;
        [SerializeField] private Text txtChapterName = default;
        [SerializeField] private Text txtChapterDescription = default;
        [SerializeField] private GameObject imgNew = default;
        [SerializeField] private GameObject imgClear = default;
        [SerializeField] private GameObject imgComplete = default;

        private int chapterId;

        public static MainQuestChapterButton Create(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/MainQuestChapterButton";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<MainQuestChapterButton>();
        }

        /// <summary>
        /// The id is read when the click happens, not when subscribing, so a subscription made
        /// before SetData still emits the current chapter.
        /// </summary>
        public IObservable<int> OnClick => button.OnClickAsObservable().Select(_ => chapterId);

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(MainQuestChapterSelectPageModel.ChapterGroupDTO chapter)
        {
            SetData(chapter.ChapterId, chapter.mMainquestChapter.chapter_name, chapter.mMainquestChapter.chapter_description,
                chapter.IsClear, chapter.IsComplete, chapter.IsNew);
        }

        public void SetData(int chapterId, string chapterName, string chapterDescription, bool isClear, bool isComplete, bool isNew)
        {
            this.chapterId = chapterId;
            this.txtChapterName.text = chapterName;
            this.txtChapterDescription.text = chapterDescription;

            // The texture arrives later. AddTo ties the subscription to this component's lifetime,
            // so a load that finishes after destruction no longer assigns the image.
            ResourceLoader.LoadFromAssetBundleAsync<Texture>(AssetPath.ToMainQuestChapterImage(chapterId),
                    this.gameObject)
                .Subscribe(tex => imgChapter.texture = tex)
                .AddTo(this);

            // All badges are cleared first so a reused card does not keep a badge from earlier
            // data. At most one badge is then shown: complete wins over clear, and clear wins over
            // new. Example: isClear and isComplete both true shows only the complete badge.
            imgNew.SetActive(false);
            imgClear.SetActive(false);
            imgComplete.SetActive(false);

            if (isComplete)
            {
                imgComplete.SetActive(true);
            }
            else if (isClear)
            {
                imgClear.SetActive(true);
            }
            else if (isNew)
            {
                imgNew.SetActive(true);
            }
        }
    }
}
