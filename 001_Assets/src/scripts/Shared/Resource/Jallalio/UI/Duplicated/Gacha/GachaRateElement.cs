/*
 * A single row of a unit gacha rate list, built from its prefab under a parent and filled with one
 * unit's display name and rate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;

namespace Jallalio.Home.Gacha.UI
{
    /**
    ユニットガチャ排出確率、ユニットの名前と確率を表示する要素
  */
    public class GachaRateElement : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Text txtName;
        [SerializeField] Text txtRate;

        /** プレハブから生成する */
        public static GachaRateElement Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaRateElement");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaRateElement>();
            ret.transform.SetParent(parent, false);
            return ret;
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(GachaRateModel.Element element)
        {
            // Throws before touching any text when the element's unit is missing, so a caller
            // looping over elements stops at that element.
            if (element.MUnit == null) {
                throw new NullReferenceException("存在しないユニット");
            }
            txtName.text = element.MUnit.nickname + " " + element.MUnit.Name;
            // Rate is slotted into the localized template as argument 0.
            txtRate.text = string.Format(WordManager.GetWord("gacha_rate_percent"), element.Rate);
        }
    }
}
