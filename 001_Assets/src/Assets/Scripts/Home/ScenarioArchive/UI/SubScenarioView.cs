using System.Collections.Generic;
using Jallalio.Model;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class SubScenarioView : ArchiveListViewBase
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
            displayModels.ForEachWithIncr((i, model) =>
            {
                var content = GetOrCreate(i) as SubContent;
                content.gameObject.SetActive(true);
                content.SetUnread(!model.ReadFlag);
                if (model.SubQuestId == content.ContentId)
                {
                    return;
                }

                content.SetContentId(model.SubQuestId);
                content.LoadImage(model.SubQuestBannerFileName);
            });
        }

        protected override ArchiveContentBase Create()
        {
            var content = SubContent.Create(parent);
            return content;
        }
    }
}
