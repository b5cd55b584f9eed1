using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Model;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class EventScenarioView : ArchiveListViewBase
    {
        public void SetView(IEnumerable<Tuple<int, bool>> displayEventIds)
        {
            contents.ForEach(content => content.gameObject.SetActive(false));
            if (displayEventIds.IsNullOrNotAny())
            {
                goNoData.SetActive(true);
                return;
            }

            goNoData.SetActive(false);
            displayEventIds.ForEachWithIncr((i, pair) =>
            {
                var (id, readFlag) = pair;
                var content = GetOrCreate(i) as EventContent;
                content.gameObject.SetActive(true);
                content.SetUnread(!readFlag);
                if (id == content.ContentId)
                {
                    return;
                }

                content.SetContentId(id);

                content.LoadLogo(id).Take(1).Subscribe(_ =>
                {
                }).AddTo(this);
            });
        }

        protected override ArchiveContentBase Create()
        {
            var content = EventContent.Create(parent);
            return content;
        }
    }
}
