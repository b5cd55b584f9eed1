/*
 * Displays one drop row in the quest book. SetData records the resource type and id, draws the
 * name and an icon with no amount, then turns on extra status that depends on the type, such as
 * the owned count or whether a recipe is acquired. OnClick reads the stored type and id when the
 * click happens, so it reflects the most recent SetData. SetUnknown turns the row into a
 * placeholder with a localized unknown name and no icon.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;
using Jallalio.Model;
using Jallalio.Quest;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestBookElementDrop : MonoBehaviour
    {
        [SerializeField]
        private Transform iconParent = null;

        [SerializeField]
        private ButtonEx btn = null;

        [SerializeField]
        private GameObject unknownImage = null;

        [SerializeField]
        private Text txtName = null;

        [SerializeField]
        private GameObject amountParent = null;

        [SerializeField]
        private Text txtAmount = null;

        [SerializeField]
        private Text txtRecipeGetStatus = null;

        private ResourceType resourceType;
        private int resourceId;

        /// <summary>
        /// Only these three types get a TransitionResourceIconButton on their icon as the button's
        /// transition handler. OnClick itself emits for every type.
        /// </summary>
        public static readonly ResourceType[] CLICKABLE_TYPES = new ResourceType[]
        {
            ResourceType.Item,
            ResourceType.Weapon,
            ResourceType.Recipe,
        };

        /// <summary>
        /// インスタンスの生成。
        /// </summary>
        /// <returns>The create.</returns>
        public static QuestBookElementDrop Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/QuestInfo/QuestBookElementDrop");
            var obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
            // Passing false keeps the prefab's local layout under the new parent instead of
            // preserving its world position.
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<QuestBookElementDrop>();
        }

        public IObservable<Tuple<ResourceType, int>> OnClick => btn.OnClickAsObservable()
            .Select(_ => new Tuple<ResourceType, int>(resourceType, resourceId));

        public void SetData(ResourceType resourceType, int resourceId)
        {
            this.resourceType = resourceType;
            this.resourceId = resourceId;

            txtName.text = ResourceName.GetName(resourceType, resourceId);

            // 報酬アイコン設定
            foreach (Transform child in iconParent)
            {
                // The previous icon is removed so that a reused row ends up with exactly one icon.
                Destroy(child.gameObject);
            }

            var icon = ResourceIcon.Create(resourceType, resourceId, 0, 0, iconParent);
            icon.SetActiveAmount(false);

            if (CLICKABLE_TYPES.Any(c => c == resourceType))
            {
                btn.TransitionHandler = icon.gameObject.AddComponent<TransitionResourceIconButton>();
            }

            // All optional parts are hidden first, so each case only turns on what applies. Types
            // not handled below show just the name and icon.
            unknownImage.SetActive(false);
            amountParent.SetActive(false);
            txtRecipeGetStatus.gameObject.SetActive(false);

            switch (resourceType)
            {
                case ResourceType.Gold:
                case ResourceType.Stamina:
                case ResourceType.Crystal:
                    break;
                case ResourceType.Item:
                    amountParent.SetActive(true);
                    // Item rows show the player's possessed count from LocalUser, formatted by
                    // DisplayUtility.
                    txtAmount.text = DisplayUtility.ItemAmountString(LocalUser.Instance.PossessionItemAmount(resourceId));
                    break;
                case ResourceType.Weapon:
                    amountParent.SetActive(true);
                    // Weapons are counted by copies. Each owned weapon whose master weapon_id
                    // matches adds one, so three copies of the same weapon show 3.
                    var amount = LocalUser.Instance.UserWeaponList.Values.Count(w => w.weapon.weapon_id == resourceId);
                    txtAmount.text = DisplayUtility.ItemAmountString(amount);
                    break;
                case ResourceType.Recipe:
                    txtRecipeGetStatus.gameObject.SetActive(true);
                    bool isGetRecipe = LocalUser.Instance.UserRecipeList.AllRecipeList.Any(r => r.RecipeID == resourceId);
                    // Shows acquired or not acquired depending on whether the player's recipe list
                    // holds this recipe id.
                    txtRecipeGetStatus.text = isGetRecipe ? "獲得済み" : "未獲得";
                    break;
            }
        }

        public void SetUnknown()
        {
            unknownImage.SetActive(true);
            amountParent.SetActive(false);
            txtRecipeGetStatus.gameObject.SetActive(false);

            // 報酬アイコン設定
            foreach (Transform child in iconParent)
            {
                Destroy(child.gameObject);
            }

            txtName.text = WordManager.GetWord("unknown");
        }
    }
}
