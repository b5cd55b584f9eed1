/*
 * A tips archive entry. It shows the tip's image when the tip is open and a secret cover when it
 * is not.
 */
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class TipsContent : ArchiveContentBase
    {
        [SerializeField] private TipsImage tipsImage;
        [SerializeField] private GameObject goSecret;

        /// <summary>
        /// Instantiates the TipsContent prefab under parent.
        /// </summary>
        public static TipsContent Create(Transform parent)
        {
            var path = "Prefabs/UI/ScenarioArchive/TipsContent";
            return UICreator.Create<TipsContent>(path, parent);
        }
        
        /// <summary>
        /// Sets the image name on the TipsImage's reactive property, which does the loading.
        /// </summary>
        public void LoadImage(string fileName)
        {
            tipsImage.image.Value = fileName;
        }

        /// <summary>
        /// Shows or hides the secret cover object.
        /// </summary>
        public void SetSecret(bool active)
        {
            goSecret.SetActive(active);
        }
    }
}
