/*
 * Shows a currency icon created from a prefab path under a given parent. Render records the
 * resource type at once, then fills the image when the texture finishes loading. Callers can
 * therefore read ResourceType before the image appears.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class CurrencyIcon : MonoBehaviour
    {

        [SerializeField]
        private RawImage imgIcon;

        public static CurrencyIcon Create(Transform parent)
        {
            // This path is passed unchanged to UICreator along with unit scale.
            string path = "Prefabs/UI/Icon/CurrencyIcon";
            var icon = UICreator.Create<CurrencyIcon>(path, parent, Vector3.one);
            return icon;
        }

        public ResourceType ResourceType { get; private set; }

        public void Render(ResourceType resourceType)
        {
            // This is set before the load starts, so it reflects the latest request even while the
            // texture is still pending.
            ResourceType = resourceType;
            ResourceLoader.LoadTexture(resourceType, 0, this.gameObject, CurrencyIconType.x128_WithFrame).Subscribe(texture =>
            {
                imgIcon.texture = texture;
                // The colour is forced to white along with the texture, so whatever tint the
                // prefab had is replaced once an icon is available.
                imgIcon.color = Color.white;
            });
        }
    }
}
