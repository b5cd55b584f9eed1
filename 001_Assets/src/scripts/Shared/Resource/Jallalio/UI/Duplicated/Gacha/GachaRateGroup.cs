/*
 * Builds one titled block of a gacha rate screen. A Set method picks the title and description for
 * normal, normal fixed-draw, step-up or step-up fixed-draw rates. SetCommon then rebuilds the
 * content as an overview followed by one rarity group per entry. Update resizes the block every
 * frame from its title and content heights, writing the result to its LayoutElement and rect.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    /**
    レアリティグループ
    - レアリティのアイコン
    - レアリティグループ内のユニット
  */
    public class GachaRateGroup : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] LayoutElement layoutElement;
        [SerializeField] RectTransform rectTransform;
        [SerializeField] RectTransform titleAreaRect;
        [SerializeField] GameObject gachaTitle;
        [SerializeField] Text txtGachaTitle;
        [SerializeField] Text txtDescription;
        [SerializeField] RectTransform contentParent;

        /** プレハブから生成する */
        public static GachaRateGroup Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaRateGroup");
            var go = Instantiate(prefab);
            var ret = go.GetComponent<GachaRateGroup>();
            ret.transform.SetParent(parent, false);
            return ret;
        }

        /** 表示状態を更新する. */
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /** ノーマルガチャ用  */
        public void SetNormal(string title, GachaRateModel.RarityGroup[] rarityGroups)
        {
            txtGachaTitle.text = title;
            gachaTitle.SetActive(true);
            txtDescription.text = WordManager.GetWord("gacha_receiving_rate");
            SetCommon(rarityGroups);
        }

        /// <summary>
        /// Hides the title and describes a fixed draw after executeCount executions; the format
        /// puts no space between the fixed-draw and receiving-rate words.
        /// </summary>
        public void SetNormalFixed(int executeCount, GachaRateModel.RarityGroup[] rarityGroups)
        {
            gachaTitle.SetActive(false);
            txtDescription.text = string.Format(
                "{0} {1}{2}",
                WordManager.GetWordFormat("gacha_any_count", executeCount),
                WordManager.GetWord("gacha_fixed_draw"),
                WordManager.GetWord("gacha_receiving_rate"));
            SetCommon(rarityGroups);
        }

        /** ステップアップガチャ用  */
        public void SetStepup(string title, int step, GachaRateModel.RarityGroup[] rarityGroups)
        {
            // Only step 1 shows the gacha title. Example: step 3 hides it and gives the step word,
            // 3 and the receiving-rate word, separated by spaces.
            if (step == 1) {
                txtGachaTitle.text = title;
                gachaTitle.SetActive(true);
            } else {
                gachaTitle.SetActive(false);
            }
            txtDescription.text = string.Format(
                "{0} {1} {2}",
                WordManager.GetWord("gacha_step"),
                step,
                WordManager.GetWord("gacha_receiving_rate"));
            SetCommon(rarityGroups);
        }

        public void SetStepupFixed(int step, GachaRateModel.RarityGroup[] rarityGroups)
        {
            gachaTitle.SetActive(false);
            txtDescription.text = string.Format(
                "{0} {1} {2}{3}",
                WordManager.GetWord("gacha_step"),
                step,
                WordManager.GetWord("gacha_fixed_draw"),
                WordManager.GetWord("gacha_receiving_rate"));
            SetCommon(rarityGroups);
        }

        void SetCommon(GachaRateModel.RarityGroup[] rarityGroups)
        {
            // 一旦全て削除
            foreach (Transform child in contentParent) {
                Destroy(child.gameObject);
            }

            // 概要を生成
            var overview = GachaRateRarityOverview.Create(contentParent);
            // The overview always comes first under contentParent, before the per-rarity groups.
            overview.SetData(rarityGroups);

            // レアリティグループを生成
            foreach (var i in rarityGroups.Select((x, i) => (Index: i, Group: x))) {
                // Groups follow the array order, and the separator is hidden only for index 0;
                // with three groups, the lines appear above the second and third.
                var group = GachaRateRarityGroup.Create(contentParent);
                group.SetData(i.Group);
                group.SetActiveSeparateLine(i.Index != 0);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // Unity event
        ///////////////////////////////////////////////////////////////////////

        public void Update()
        {
            // サイズ調整
            var titleSize = titleAreaRect.sizeDelta.y;
            // Example: a title area 80 high and content 500 high give 80 + 500 + 40 = 620 for both
            // the preferred height and the rect height.
            var height = titleSize + contentParent.sizeDelta.y + 40;
            layoutElement.preferredHeight = height;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
