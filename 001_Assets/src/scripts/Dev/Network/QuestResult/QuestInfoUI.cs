/*
 * Shows only a story title: Set writes the name and hides the chapter text and quest number, which
 * nothing here ever shows again.
 */
using Jallalio.Master;
using Jallalio.Quest.Result.DTO;
using Jallalio.Home.QuestSelect.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class QuestInfoUI : MonoBehaviour
    {
        [SerializeField]
        private Text txtChapter;
        [SerializeField]
        private Text txtStoryTitle;
        [SerializeField]
        private QuestNumber questNumber;

        public void Set(string storyName)
        {
            txtStoryTitle.text = storyName;
            txtChapter.gameObject.SetActive(false);
            questNumber.gameObject.SetActive(false);
        }
    }
}
