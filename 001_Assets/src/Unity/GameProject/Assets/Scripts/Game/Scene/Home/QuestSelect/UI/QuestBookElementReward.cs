/*
 * Displays one reward row in the quest book. SetData records the resource type and id, draws the
 * name and an icon with the reward amount, and marks rewards already received. OnClick reads the
 * stored type and id when the click happens, so it follows the latest SetData.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;
using Jallalio.Quest;
using Jallalio.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestBookElementReward : MonoBehaviour
    {
        [SerializeField]
        private Transform iconParent = null;

        [SerializeField]
        private ButtonEx btn = null;

        [SerializeField]
        private Text txtName = null;

        [SerializeField]
        private Text txtReceived = null;

        private ResourceType resourceType;
        private int resourceId;

        /// <summary>
        /// Only these types get a TransitionResourceIconButton as the button's transition handler.
        /// OnClick emits for every type.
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
        public static QuestBookElementReward Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/QuestInfo/QuestBookElementReward");
            var obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<QuestBookElementReward>();
        }

        public IObservable<Tuple<ResourceType, int>> OnClick => btn.OnClickAsObservable()
            .Select(_ => new Tuple<ResourceType, int>(resourceType, resourceId));

        public void SetData(QuestBookModel.Reward reward)
        {
            // Unpacks the book model's fields into the private overload.
            SetData(reward.resourceType, reward.id, reward.amount, reward.isReceived);
        }

        private void SetData(ResourceType resourceType, int resourceId, int amount, bool isReceived)
        {
            this.resourceType = resourceType;
            this.resourceId = resourceId;

            txtName.text = ResourceName.GetName(resourceType, resourceId);

            // 報酬アイコン設定
            foreach (Transform child in iconParent)
            {
                Destroy(child.gameObject);
            }

            var icon = ResourceIcon.Create(resourceType, resourceId, 0, amount, iconParent);
            // The amount badge appears only for amounts above one. For example, amount 1 hides it
            // and amount 5 shows it.
            icon.SetActiveAmount(amount > 1);

            if (CLICKABLE_TYPES.Any(c => c == resourceType))
            {
                btn.TransitionHandler = icon.gameObject.AddComponent<TransitionResourceIconButton>();
            }

            // The received marker is set from isReceived on every call, so a reused row is cleared
            // as well as set.
            txtReceived.gameObject.SetActive(isReceived);
        }
    }
}
