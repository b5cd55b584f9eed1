/*
 * A main-story archive entry that shows a chapter name and a chapter image.
 */
using System;
using UniRx;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class MainContent : ArchiveContentBase
    {
        [SerializeField] private Text txtChapterName;
        [SerializeField] private RawImage img;

        /// <summary>
        /// Instantiates the MainContent prefab under parent.
        /// </summary>
        public static MainContent Create(Transform parent)
        {
            var path = "Prefabs/UI/ScenarioArchive/MainContent";
            return UICreator.Create<MainContent>(path, parent);
        }

        public void SetChapterName(string chapterName)
        {
            txtChapterName.text = chapterName;
        }

        /// <summary>
        /// Loads the image for chapterId asynchronously from an asset bundle tied to this
        /// gameObject, assigns it to img and emits Unit. Nothing happens until the result is
        /// subscribed.
        /// </summary>
        public IObservable<Unit> LoadImage(int chapterId)
        {
            return ResourceLoader.LoadFromAssetBundleAsync<Texture>(AssetPath.ToMainQuestChapterImage(chapterId), gameObject)
                .Do(tex => img.texture = tex)
                .Select(_ => Unit.Default);
        }
    }
}
