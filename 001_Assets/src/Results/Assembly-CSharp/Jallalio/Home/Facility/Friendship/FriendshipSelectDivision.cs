/*
 * Builds one division section of the character picker. SetData takes the characters grouped under
 * one division id, shows that division's icon and name, and spawns a FriendshipSelectCharacter for
 * each member under characterParent. The members' clicks are merged into OnClickCharacter, which
 * emits the clicked character's id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Jallalio.UI;
using System; using UniRx;
using Jallalio.Master;
using System.Linq;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipSelectDivision : MonoBehaviour
    {
        [SerializeField] DivisionSmallImage divSmallImage;
        [SerializeField] Text txtDivisionName;
        [SerializeField] Transform characterParent;
        public IObservable<int> OnClickCharacter { get; private set; }
        public int DivisionID { get; private set; }

        public static FriendshipSelectDivision Create(Transform parent)
        {
            var path = "Prefabs/UI/Facility/Friendship/FriendshipSelectDivision";
            return UICreator.Create<FriendshipSelectDivision>(path, parent);
        }

        public void SetData(IGrouping<int, Character> group)
        {
            // The grouping key is taken as the division id for both the icon and the name lookup.
            DivisionID = group.Key;
            divSmallImage.divisionId.Value = DivisionID;
            txtDivisionName.text = Division.Get(DivisionID).name;

            var contents = new List<FriendshipSelectCharacter>();
            group.ForEach(chara =>
            {
                var character = FriendshipSelectCharacter.Create(characterParent);
                character.SetData(chara.character_id, chara.name);
                contents.Add(character);
            });
            // OnClickCharacter stays null until SetData runs. Each thumbnail's OnClick is read
            // here, after its SetData, so each stream carries the right id.
            this.OnClickCharacter = Observable.Merge(contents.Select(content => content.OnClick));
        }
    }
}
