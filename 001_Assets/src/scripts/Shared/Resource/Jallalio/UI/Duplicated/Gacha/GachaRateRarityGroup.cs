/*
 * One rarity section of a gacha rate list. SetData sets the rarity icon and a unit count such as
 * 12種 for twelve elements, then rebuilds one GachaRateElement per unit under elementParent. Update
 * recomputes the section height every frame from the element area, with a fixed minimum.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{/**
    レアリティグループ
    - レアリティのアイコン
    - レアリティグループ内のユニット
  */
    public class GachaRateRarityGroup : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] RectTransform rectTransform;
        [SerializeField] LayoutElement layoutElement;
        [SerializeField] RarityIconImage rarityIcon;
        [SerializeField] RectTransform rarityParent;
        [SerializeField] Text txtTotalCount;
        [SerializeField] RectTransform elementParent;
        [SerializeField] GameObject separateLine;

        /** プレハブから生成する */
        public static GachaRateRarityGroup Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaRateRarityGroup");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaRateRarityGroup>();
            ret.transform.SetParent(parent, false);
            return ret;
        }

        /** 表示状態を更新する */
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /** 区切り線の表示状態を設定する */
        public void SetActiveSeparateLine(bool active)
        {
            separateLine.SetActive(active);
        }

        /** レアリティグループを設定する */
        public void SetData(GachaRateModel.RarityGroup rarityGroup)
        {
            // レアリティのアイコンを設定する
            rarityIcon.rarity.Value = (int)rarityGroup.Rarity;

            // レアリティ毎のユニット総数
            txtTotalCount.text = rarityGroup.Elements.Length.ToString() + "種";

            // 要素を一旦全て削除
            foreach (Transform child in elementParent) {
                Destroy(child.gameObject);
            }

            // ユニットのリスト
            foreach (var element in rarityGroup.Elements) {
                // Elements appear in array order; a missing unit in any element throws from its
                // SetData, and the later elements are not created.
                var ele = GachaRateElement.Create(elementParent);
                ele.SetData(element);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // Unity event
        ///////////////////////////////////////////////////////////////////////

        public void Update()
        {
            // Example: an element area 90 high yields 135, and one 300 high yields 300; the result
            // feeds both the LayoutElement and the rect.
            var height = Mathf.Max(
                /*URAHのRarityのアイコンが隠れてしまうので枠の高さをこの値以下にしない */
                135,
                /* elementParentの高さ. 「LayoutGroup」を使うと、preferredHeightが0になるので、これに変更する */
                elementParent.sizeDelta.y);
            layoutElement.preferredHeight = height;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
