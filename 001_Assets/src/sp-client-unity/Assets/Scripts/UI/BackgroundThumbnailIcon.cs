/*
 * Instantiates the background thumbnail icon prefab under a parent and hands a background id to
 * its BackgroundThumbnailImage through that image's reactive BGId.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI
{
    public class BackgroundThumbnailIcon : MonoBehaviour
    {
        [SerializeField] BackgroundThumbnailImage img;

        public static BackgroundThumbnailIcon Create(Transform parent)
        {
            var path = "Prefabs/UI/Icon/BackgroundThumbnailIcon";
            var obj = UICreator.Create<BackgroundThumbnailIcon>(path, parent, Vector3.one);
            return obj;
        }

        public void SetData(int bgId)
        {
            img.BGId.Value = bgId;
        }
    }
}
