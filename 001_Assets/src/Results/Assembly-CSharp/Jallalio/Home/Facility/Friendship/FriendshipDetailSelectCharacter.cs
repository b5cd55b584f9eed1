/*
 * Represents one selectable buddy thumbnail in the friendship detail list. It is created from a
 * prefab under a given parent, and SetData fills it with a character id, a division id and the
 * level text. Its clicks are reported as that character's id. A click also turns on its own
 * selected frame; turning off the other frames is left to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using System; using UniRx;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipDetailSelectCharacter : MonoBehaviour
    {

        [SerializeField] private CharacterBustupImage bustupImage;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private Text txtFriendshipLv;
        [SerializeField] private GameObject _SelectedFrame;

        public static FriendshipDetailSelectCharacter Create(Transform parent)
        {
            var path = "Prefabs/UI/Facility/Friendship/FriendshipDetailSelectCharacter";
            return UICreator.Create<FriendshipDetailSelectCharacter>(path, parent);
        }
        public GameObject SelectedFrame { get { return _SelectedFrame; } }
        public int CharacterId { get; private set; }
        public int DivisionId { get; private set; }

        /// <summary>
        /// The id passed in is CharacterId as read when this property is accessed, so subscribe
        /// only after SetData has run.
        /// </summary>
        public IObservable<int> OnClick { get { return btn.OnClickAsObservable(CharacterId); } }

        public void SetData(int characterId, int divisionId, string friendshipLv)
        {
            this.CharacterId = characterId;
            this.DivisionId = divisionId;
            bustupImage.characterID.Value = characterId;
            txtFriendshipLv.text = "親密度Lv." + friendshipLv;
            // Every thumbnail starts unselected until it is clicked.
            this.SelectedFrame.SetActive(false);

            // Unityのリソースが破棄されたら、ActionのSubscriberが残り続けるため、バグの原因になる。
            this.btn.OnClickAsObservable().Subscribe(_ =>
            {
                this.SelectedFrame.SetActive(true);
            }).AddTo(this);
        }
    }
}
