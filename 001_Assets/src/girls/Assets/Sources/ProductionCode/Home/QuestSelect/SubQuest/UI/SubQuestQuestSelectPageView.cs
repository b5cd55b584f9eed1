/*
 * Holds the serialized parts of the chapter quest page and offers calls to show the page, set its
 * banner and toggle its NEW mark.
 */
using UnityEngine;
using Jallalio.Home.QuestSelect.UI;
using Jallalio.UI;

namespace Jallalio.Home.QuestSelect.SubQuest.UI
{
    public class SubQuestQuestSelectPageView : MonoBehaviour
    {
        [SerializeField]
        GameObject root;

        [SerializeField]
        public QuestList questList;

        [SerializeField]
        SubStoryImage subStoryImage;

        [SerializeField]
        GameObject imgNew;

        public static SubQuestQuestSelectPageView Create()
        {
            var path = "Prefabs/UI/QuestSelect/SubQuest/SubQuestQuestSelectPageUI";
            return UICreator.CreatePage<SubQuestQuestSelectPageView>(path);
        }

        public void SetActive(bool active)
        {
            // Visibility goes through the serialized root object, not through this component's own
            // game object.
            root.SetActive(active);
        }

        public void SetSubStoryImage(string fileName)
        {
            subStoryImage.fileName.Value = fileName;
        }

        public void SetActiveNew(bool active)
        {
            imgNew.SetActive(active);
        }
    }
}
