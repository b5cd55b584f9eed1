/*
 * Page view for the friendship list. It is created from a prefab as a page and exposes its
 * serialized character list view, which a presenter then fills.
 */
using Jallalio.Home.ContentList.CharacterList;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipView : ViewBase
    {
        [SerializeField] private CharacterListView characterListView;

        public static FriendshipView Create()
        {
            var path = "Prefabs/UI/Facility/Friendship/FriendshipView";
            return UICreator.CreatePage<FriendshipView>(path);
        }

        public CharacterListView CharacterListView
        {
            get { return this.characterListView; }
        }
    }
}
