/*
 * One character thumbnail inside a division group. It is created from a prefab under a parent,
 * filled by SetData with an id and a name, and emits its character id when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using System; using UniRx;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipSelectCharacter : MonoBehaviour
    {
        [SerializeField] private CharacterBustupImage bustupImage;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private Text txtName;

        private int character_id;

        public static FriendshipSelectCharacter Create(Transform parent)
        {
            var path = "Prefabs/UI/Facility/Friendship/FriendshipSelectCharacter";
            return UICreator.Create<FriendshipSelectCharacter>(path, parent);
        }

        /// <summary>
        /// The id is read when this property is accessed, so SetData has to run before the stream
        /// is taken.
        /// </summary>
        public IObservable<int> OnClick { get { return btn.OnClickAsObservable(character_id); } }

        public void SetData(int character_id, string character_name)
        {
            this.character_id = character_id;
            bustupImage.characterID.Value = character_id;
            txtName.text = character_name;
        }

    }
}
