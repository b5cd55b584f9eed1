/*
 * Icon for one drawn unit in a gacha result. SetData shows the unit; when the draw was replaced,
 * it also shows one non-clickable item icon per replacement resource, with its amount. OnClick
 * forwards the unit icon's click stream, and StartReplaceAnimation plays the replacement
 * animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaResultIcon : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Jallalio.UI.UnitIcon unitIcon;
        [SerializeField] Transform replaceItemIconParent;
        [SerializeField] Animator animator;

        public static GachaResultIcon Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaResultIcon");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaResultIcon>();
            ret.transform.SetParent(parent, false);
            return ret;
        }

        public GachaResultDTO.Unit Unit { get; private set; }

        public IObservable<int> OnClick
        {
            get { return unitIcon.OnClick; }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(GachaResultDTO.Unit unit)
        {
            // The unit is stored first, so Unit reflects the latest SetData even on the early
            // return below.
            Unit = unit;

            // ユニット差し分け
            unitIcon.SetDataGachaResult(unit.UnitId, unit.MasterUnit.rarity, (Style)unit.MasterUnit.style, !unit.IsReplaced);
            unitIcon.gameObject.SetActive(true);

            // 置換情報
            foreach (Transform child in replaceItemIconParent) {
                // Earlier replacement icons are cleared on every call, so a unit that is not
                // replaced ends with none.
                Destroy(child.gameObject);
            }
            if (!unit.IsReplaced) { return; }

            for (int i = 0; i < unit.ReplacedResources.Count; i++) {
                var rp = unit.ReplacedResources[i];
                // A non-item resource only logs an error; an item icon is still created from its
                // id and amount.
                if (rp.resource_type != Jallalio.ResourceType.Item) {
                    Debug.LogError("変換先のリソースにitem以外が設定されています");
                }
                var replaceItemIcon = Jallalio.UI.ItemIcon.Create(replaceItemIconParent);
                replaceItemIcon.SetButtonEnable(false);
                replaceItemIcon.SetDataWithAmount(rp.resource_id, rp.amount);
            }
        }

        public void StartReplaceAnimation()
        {
            animator.SetTrigger("start");
        }
    }
}
