/*
 * Rebuilds the gacha header's currency row from a gacha model. The resource types its details need
 * are reduced to distinct values, the row under parent is cleared, and elements are created per
 * type. For normal gachas with a usable ticket, a ticket element is added afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Gacha.UI
{
    /** 所持ゴールド、クリスタル(ガチャチケット)を表示  */
    public class GachaHeader : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Transform parent;

        // NormalGachaHeader表示時に呼び出される
        public void UpdateHeader(NormalGachaModel normalGacha)
        {
            // Example: details needing Gold, Crystal, Gold give Gold then Crystal, producing gold,
            // paid crystal and free crystal elements in that order.
            UpdateHeaderCommon(
                normalGacha.Details
                    .Select(d => d.NeedResource.resource_type)
                    .Distinct());
            if (normalGacha.UsableGachaTicketItemId.HasValue) {
                var itemId = normalGacha.UsableGachaTicketItemId.Value;
                GachaHeaderElement.Create(parent).SetTicket(itemId);
            }
        }

        //StepupGachaHeader表示時に呼び出される
        public void UpdateHeader(StepupGachaModel stepupGachaModel)
        {
            UpdateHeaderCommon(
                stepupGachaModel.Details
                    .Select(d => d.NeedResource.resource_type)
                    .Distinct()
            );
        }

        void UpdateHeaderCommon(IEnumerable<ResourceType> resourceTypes)
        {
            // 一旦全て削除
            foreach (Transform child in parent) {
                Destroy(child.gameObject);
            }

            // resourceTypesに応じて生成
            foreach (var resourceType in resourceTypes) {
                // Resource types other than Crystal and Gold produce no element.
                switch (resourceType) {
                    case ResourceType.Crystal:
                        GachaHeaderElement.Create(parent).SetCrystal(true); // 有償
                        GachaHeaderElement.Create(parent).SetCrystal(false); // 無償
                        break;
                    case ResourceType.Gold:
                        GachaHeaderElement.Create(parent).SetGold();
                        break;
                }
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
