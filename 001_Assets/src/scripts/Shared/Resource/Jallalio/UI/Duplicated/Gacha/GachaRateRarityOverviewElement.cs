/*
 * One entry of the rarity overview: Create instantiates its prefab under a parent, and SetData
 * shows a rarity icon and that rarity's total rate.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.UI;

namespace Jallalio.Home.Gacha.UI
{
    /**
    レアリティグループ概要
    - レアリティのアイコン
    - 排出するレアリティグループの排出確率
  */
    public class GachaRateRarityOverviewElement : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] RarityIconImage rarityIcon;
        [SerializeField] Text txtPercent;

        /** プレハブから生成する */
        public static GachaRateRarityOverviewElement Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaRateRarityOverviewElement");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaRateRarityOverviewElement>();
            ret.transform.SetParent(parent, false);
            return ret;
        }

        /** 表示状態を更新する. */
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /** レアリティグループの概要を設定する */
        public void SetData(GachaRateModel.RarityGroup rarityGroup)
        {
            // The rarity enum is cast to int for the icon's reactive rarity value.
            rarityIcon.rarity.Value = (int)rarityGroup.Rarity;
            // The text is a fixed leader followed by the localized percent template filled with
            // TotalRate.
            txtPercent.text = "･･･ " + WordManager.GetWordFormat("gacha_rate_percent", rarityGroup.TotalRate);
        }
    }
}
