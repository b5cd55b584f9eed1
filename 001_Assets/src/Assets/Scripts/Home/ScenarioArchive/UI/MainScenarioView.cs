using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class MainScenarioView : ArchiveListViewBase
    {
        public void SetView(IEnumerable<UserArchiveModel> displayModels)
        {
            contents.ForEach(content => content.gameObject.SetActive(false));
            if (displayModels.IsNullOrNotAny())
            {
                goNoData.SetActive(true);
                return;
            }

            goNoData.SetActive(false);
            displayModels.OrderBy(model => model.ChapterId).ForEachWithIncr((i, model) =>
            {
                var content = GetOrCreate(i) as MainContent;
                content.gameObject.SetActive(true);
                content.SetUnread(!model.ReadFlag);
                if (model.ChapterId == content.ContentId)
                {
                    return;
                }

                content.SetContentId(model.ChapterId);
                content.SetChapterName(model.ChapterName);

                content.LoadImage(model.ChapterId).Take(1).Subscribe(_ =>
                {
                }).AddTo(this);
            });
        }

        protected override ArchiveContentBase Create()
        {
            var content = MainContent.Create(parent);
            return content;
        }
    }
}
