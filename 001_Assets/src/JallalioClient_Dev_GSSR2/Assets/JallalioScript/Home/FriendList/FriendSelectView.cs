/*
 * Holds state for the friend select page: the fetched user list plus two reactive sort settings,
 * which start as descending by last login.
 */
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home
{
	public class FriendSelectModel : System.IDisposable 
	{
        private FriendListModel.User userList;
        public FriendListModel.User UserList 
        {
            get 
            {
                return userList;
            }
            set
            {
                this.userList = value;
            }
        }

        /// <summary>
        /// isSortAsc starts false, so a new model sorts descending until the order is toggled.
        /// </summary>
        private ReactiveProperty<bool> isSortAsc = new ReactiveProperty<bool>(false);
        public IReactiveProperty<bool> IsSortAsc => this.isSortAsc;
        private ReactiveProperty<FriendSelectSortType> sortType = new ReactiveProperty<FriendSelectSortType>(FriendSelectSortType.Login);
        public ReactiveProperty<FriendSelectSortType> SortType => this.sortType;

        /// <summary>
        /// Disposes both sort properties and leaves UserList as it is.
        /// </summary>
        public void Dispose()
        {
            this.isSortAsc.Dispose();
            this.sortType.Dispose();
        }

	}
}
