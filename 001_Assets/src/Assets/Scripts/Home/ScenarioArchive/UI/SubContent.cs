/*
 * A sub-story archive entry whose banner is drawn by a SubStoryArchiveImage component.
 */
using UniRx;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class SubContent : ArchiveContentBase
    {
        [SerializeField] private SubStoryArchiveImage subStoryImage;

        public static SubContent Create(Transform parent)
        {
            var path = "Prefabs/UI/ScenarioArchive/SubContent";
            return UICreator.Create<SubContent>(path, parent);
        }

        public void LoadImage(string fileName)
        {
            // Only sets the file name on the component's reactive property. Resolving the path and
            // loading the image are left to that component.
            subStoryImage.fileName.Value = fileName;
        }
    }
}
