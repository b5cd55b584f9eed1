/*
 * One skill row with a name, a description and a parent object that shows or hides the row. Each
 * setter does nothing when its reference is unassigned, so a prefab can leave out any of them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UnitSettings
{
    public class SkillPart : MonoBehaviour
    {
        [SerializeField] GameObject goParent;
        [SerializeField] Text txtSkillName;
        [SerializeField] Text txtSkillDescription;

        public void SetName(string name)
        {
            if(txtSkillName != null)
            {
                txtSkillName.text = name;
            }
        }

        public void SetDescription(string description)
        {
            if(txtSkillDescription != null)
            {
                txtSkillDescription.text = description;
            }
        }

        public void SetActive(bool value)
        {
            if(goParent != null)
            {
                goParent.SetActive(value);
            }
        }
    }
}
