/*
 * Shows a name and nickname in a plate and optionally a "new" badge, with the whole plate toggled
 * through its root object.
 */
#pragma warning disable 0108
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI
{
    public class NamePlate : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private Text txtName;
        [SerializeField] private Text txtNickName;
        [SerializeField] private GameObject imgNew;

        public void SetActive (bool active)
        {
            this.root.SetActive (active);
        }

        public void SetName(string name, string nickName)
        {
            this.txtName.text = name;
            this.txtNickName.text = nickName;
        }

        public void SetNew(bool isNew)
        {
            // The badge object is optional, so plates without one quietly ignore SetNew.
            if (imgNew == null)
            {
                return;
            }
            this.imgNew.SetActive (isNew);
        }
    }
}
