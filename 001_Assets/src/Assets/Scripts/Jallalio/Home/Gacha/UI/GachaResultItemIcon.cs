/*
 * Shows one resource in the gacha result screen. Create instantiates the prefab under a parent.
 * SetData swaps in a fresh ResourceIcon and sets the resource's name, and SetActive toggles the
 * root object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaResultItemIcon : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private Transform iconParent;
        [SerializeField] private Text txtName;

        public static GachaResultItemIcon Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<Object>("Prefabs/UI/Gacha/GachaResultItemIcon");
            var go = Instantiate(prefab) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<GachaResultItemIcon>();
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(ResourcePair resourcePair)
        {
            // Removes the earlier icons, so calling SetData again shows only the new icon instead
            // of stacking icons.
            foreach (Transform t in iconParent)
            {
                Destroy(t.gameObject);
            }

            Jallalio.UI.ResourceIcon.Create(resourcePair, iconParent);
            txtName.text = ResourceName.GetName(resourcePair.resource_type, resourcePair.resource_id);
        }
    }
}
