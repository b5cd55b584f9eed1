/*
 * Rate overview strip: SetData clears its parent transform and creates one
 * GachaRateRarityOverviewElement per rarity group, in array order, each showing that rarity's icon
 * and total rate.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;

namespace Jallalio.Home.Gacha.UI
{
    /**
    レアリティ概要
    - レアリティのアイコン
    - レアリティ概要の排出確率
  */
    public class GachaRateRarityOverview : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Transform parent;

        /** プレハブから生成する */
        public static GachaRateRarityOverview Create(Transform parent)
        {
            // The parent argument is where this overview is placed; it is not the field of the
            // same name, which holds the overview's own elements.
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaRateRarityOverview");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaRateRarityOverview>();
            ret.transform.SetParent(parent, false);
            return ret;
        }

        /** 表示状態を更新する. */
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /** 確率を設定する. */
        public void SetData(GachaRateModel.RarityGroup[] rarityGroups)
        {
            // 一旦全て削除
            foreach (Transform child in parent) {
                Destroy(child.gameObject);
            }

            // 要素生成
            foreach (var rarityGroup in rarityGroups) {
                // An empty array leaves the strip with no elements.
                var one = GachaRateRarityOverviewElement.Create(parent);
                one.SetData(rarityGroup);
            }
        }
    }
}
