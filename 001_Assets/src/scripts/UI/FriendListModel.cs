/*
 * Holds the state behind the friend screens. It keeps one user list each for friends, invites,
 * approvals, search results and recommendations, plus the current list type and page type. The
 * sort key and sort direction are reactive properties. GetUser maps a list type to its list. The
 * lists start empty and can be replaced through their setters, and Dispose releases only the two
 * reactive properties.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Jallalio.UI;
using Spy.Common;
using Google.Protobuf.Collections;

namespace Jallalio.Home
{
    public class FriendListModel : IDisposable
    { 
        /// <summary>
        /// Wraps one list of FriendUserUIModel. The constructor converts each protobuf UserProfile
        /// in order and gives all of them the same uiType.
        /// </summary>
        public class User
        {
            private List<FriendUserUIModel> userData = new List<FriendUserUIModel>();

            public User() { }
            public User(RepeatedField<Spy.Common.UserProfile> userList, FriendUserUI.UIType uiType)
            {
                for (int i = 0; i < userList.Count; i++)
                {
                    userData.Add(new FriendUserUIModel(userList[i], uiType));
                }
            }

            /// <summary>
            /// Removes only the first entry with a matching id; an id that is not present leaves
            /// the list unchanged.
            /// </summary>
            public void Remove(int userId)
            {
                for (int i = 0; i < this.userData.Count; i++)
                {
                    if (this.userData[i].UserId == userId)
                    {
                        this.userData.RemoveAt(i);
                        break;
                    }
                }
            }

            public int Count { get { return this.userData.Count; } }

            /// <summary>
            /// Builds a new list in list order on every read, so changing the result does not
            /// affect userData.
            /// </summary>
            public List<int> UserIdList
            {
                get
                {
                    var ret = new List<int>();
                    for (int i = 0; i < userData.Count; i++)
                    {
                        ret.Add(userData[i].UserId);
                    }
                    return ret;
                }
            }

            /// <summary>
            /// Returns the live list, so a caller editing it changes this User directly.
            /// </summary>
            public List<FriendUserUIModel> UserData { get { return this.userData; } set { this.userData = value; } }
        }

        public enum PageViewType
        {
            FriendList,
            ApprovalAndInvite,
            FriendSearch,
            FriendSearchResult,
            RecommendList,
        }

        public enum SortType
        {
            LastLogin,
            UserLv,
        }

        public enum UserListType
        {
            FriendList,
            ApprovalList,
            InviteList,
            RecommendList,
            SearchResult,
        }

        private UserListType currentUserListType;
        private PageViewType viewType;

        private User friendUser = new User();
        private User inviteUser = new User();
        private User approvalUser = new User();
        private User searchResult = new User();

        private User recommendUser = new User();

        /// <summary>
        /// Sorting starts by last login, with the ascending flag set to false.
        /// </summary>
        private ReactiveProperty<SortType> currentSortType = new ReactiveProperty<SortType>(SortType.LastLogin);
        private ReactiveProperty<bool> isSortorderAsc = new ReactiveProperty<bool>(false);

        public UserListType CurrentUserListType { get { return this.currentUserListType; } set { currentUserListType = value; } }
        public PageViewType ViewType { get { return this.viewType; } set { viewType = value; } }

        public User FriendUser { get { return this.friendUser; } set { friendUser = value; } }
        public User InviteUser { get { return this.inviteUser; } set { inviteUser = value; } }
        public User ApprovalUser { get { return this.approvalUser; } set { approvalUser = value; } }
        public User SearchResult { get { return this.searchResult; } set { searchResult = value; } }

        public User RecommendUser { get { return this.recommendUser; } set { recommendUser = value; } }

        public IReactiveProperty<SortType> CurrentSortType { get { return this.currentSortType; } }
        public IReactiveProperty<bool> IsSortorderAsc { get { return this.isSortorderAsc; } }

        /// <summary>
        /// Returns each list through its property, so a list replaced by a setter is the one
        /// returned. A value with no case here gives null.
        /// </summary>
        public User GetUser(UserListType type)
        {
            switch (type)
            {
                case UserListType.FriendList:
                    return FriendUser;
                case UserListType.ApprovalList:
                    return ApprovalUser;
                case UserListType.InviteList:
                    return InviteUser;
                case UserListType.RecommendList:
                    return RecommendUser;
                case UserListType.SearchResult:
                    return SearchResult;
            }

            return null;
        }

        /// <summary>
        /// The User lists hold no disposable state here, so only the two reactive properties are
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            this.isSortorderAsc.Dispose();
            this.currentSortType.Dispose();
        }
    }
}
