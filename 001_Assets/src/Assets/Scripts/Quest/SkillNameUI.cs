/*
 * Holds a skill name label and its frame image; SetSkillName only writes the label's text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class SkillNameUI : MonoBehaviour
    {
        [SerializeField]
        private Image imgSkillNameFrame;

        [SerializeField]
        private Text txtSkillName;

        public void SetSkillName(string value)
        {
            txtSkillName.text = value;
        }
    }
}
