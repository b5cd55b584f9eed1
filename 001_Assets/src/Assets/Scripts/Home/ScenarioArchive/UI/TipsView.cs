/*
 * The Tips tab list. Inside this namespace the name TipsContent refers to the archive entry class,
 * not Jallalio.UI.TipsContent.
 */
using System.Collections.Generic;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class TipsView : ArchiveListViewBase
    {
        /// <summary>
        /// Only entries at indices present in tipsList are changed. Entries past its end, and
        /// goNoData, keep whatever state they already had. The id is reassigned on every call,
        /// without the same-id check the other lists use.
        /// </summary>
        public void SetView(IEnumerable<TipsDTO> tipsList)
        {
            tipsList.ForEachWithIncr((i, dto) =>
            {
                var content = GetOrCreate(i) as TipsContent;
                content.gameObject.SetActive(true);
                content.SetContentId(dto.tipsId);
                // An open tip loads its image and removes the cover. A closed tip only shows the
                // cover and requests no image.
                if (dto.isOpen)
                {
                    content.LoadImage(dto.image);
                    content.SetSecret(false);
                }
                else
                {
                    content.SetSecret(true);
                }
            });
        }
        
        protected override ArchiveContentBase Create()
        {
            var content = TipsContent.Create(parent);
            return content;
        }
    }
}
