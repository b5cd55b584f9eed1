/*
 * Extends ResourceIcon with an optional mission-reward marker. Create builds the prefab and
 * renders it in one call. Render forwards the resource arguments to the base class and then sets
 * the marker. Show and Hide toggle the whole object.
 */
using UnityEngine;

namespace Jallalio.UI
{
    public class QuestRewardIcon : ResourceIcon
    {
        [SerializeField]
        private GameObject goMissionReward;

        /// <summary>
        /// This hides the base Create with new, so callers holding the type as ResourceIcon call
        /// the base version.
        /// </summary>
        public static new QuestRewardIcon Create(ResourceType resourceType, int resourceId, int resourceValueId, int amount, bool isMissionReward, Transform parent)
        {
            string path = "Prefabs/UI/Icon/QuestRewardIcon";
            var icon = UICreator.Create<QuestRewardIcon>(path, parent, Vector3.one);
            icon.Render(resourceType, resourceId, resourceValueId, amount, isMissionReward);
            return icon;
        }

        /// <summary>
        /// This is also hidden with new rather than overridden, so only calls made through this
        /// type set the mission marker.
        /// </summary>
        public new  void Render(ResourceType resourceType, int resourceId, int resourceValueId, int amount, bool isMissionReward)
        {
            base.Render(resourceType, resourceId, resourceValueId, amount);

            SetMissionReward(isMissionReward);
        }

        void SetMissionReward(bool isActive)
        {
            // The Unity object check lets a prefab with no marker assigned skip this step without
            // error.
            if (goMissionReward)
            {
                goMissionReward.SetActive(isActive);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
