/*
 * Shows a fixed character slot on the detail screen. SetData stores the id, passes it to the
 * bust-up image and writes the name, and there is no click handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipDetailSelectedCharacter : MonoBehaviour
    {
        [SerializeField] private CharacterBustupImage bustupImage;
        [SerializeField] private Text txtName;
        private int characterId;

        public int CharacterId { get { return this.characterId; } }

        public void SetData(int characterId, string characterName)
        {
            this.characterId = characterId;
            this.bustupImage.characterID.Value = characterId;
            this.txtName.text = characterName;
        }

    }
}
