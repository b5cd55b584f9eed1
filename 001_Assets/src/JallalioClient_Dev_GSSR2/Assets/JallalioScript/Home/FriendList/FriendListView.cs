/*
 * A Unity friend-list screen that shows the local user's ID, a friend count against a fixed cap,
 * approval badges and a scrolling user grid, and switches between four child panels. Each child
 * panel derives from FriendListViewBase. Showing or hiding a panel moves the shared toolbar
 * buttons onto that panel's marker positions and hides any button whose marker is unset. Row
 * buttons from the grid are forwarded through long-lived subjects, so outside subscribers keep one
 * subscription while SetUserList rebuilds the rows. Toolbar clicks are exposed as observables, and
 * OnDestroy disposes the subjects.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;
using System;
namespace Jallalio.Home
{
	/// <summary>
	/// Callers drive the screen through Show/Hide, the ShowX toggles and the setters, and react to
	/// it through the On...AsObservable methods.
	/// </summary>
	public class FriendListView : MonoBehaviour
	{
		/// <summary>
		/// Loads the prefab from its fixed resource path and instantiates a copy under parent, so
		/// each call makes a new instance.
		/// </summary>
		public static FriendListView Create( Transform parent)
		{
			var prefab = ResourceLoader.Load<FriendListView>("Prefabs/UI/FriendList/FriendListView");
			var inst = Instantiate(prefab, parent);
			return inst;
		}

		/// <summary>
		/// Holds the per-row button subscriptions made in SetUserList, which replaces it on every
		/// non-null call.
		/// </summary>
		private CompositeDisposable disposable;
		[SerializeField]
		private ButtonEx sortorderButton;
		[SerializeField]
		private Image imgSortorder;
		[SerializeField]
		private Text txtSortButton;
		[SerializeField]
		private Text txtFriendCount;

		[SerializeField]
		private ButtonEx sortButton;
		[SerializeField]
		private ButtonEx friendListButton;
		[SerializeField]
		private ButtonEx approvalAndApplyingButton;
        [SerializeField]
        private ButtonEx recommendListButton;
        [SerializeField]
		private ButtonEx approvalListButton;
        [SerializeField]
        private ButtonEx applyingListButton;
        [SerializeField]
		private ButtonEx executeUserSearchButton;
        [SerializeField]
        private ButtonEx searchButton;
        [SerializeField]
        private ButtonEx copyUserIdButton;
        [SerializeField]
		private GameObject userList;
		[SerializeField]
		private FriendListFriendListView friendListView;
		[SerializeField]
		private FriendListFriendSearchView friendSearchView;
		[SerializeField]
		private FriendListApprovalAndApplyingView approvalAndApplyingView;
		[SerializeField]
		private FriendListFriendSearchResultView friendSearchResultView;
		public FriendListFriendListView FriendList{ get{ return this.friendListView; }}
		public FriendListFriendSearchView FriendSearchView{ get{ return this.friendSearchView; }}
		private FriendListApprovalAndApplyingView ApprovalAndApplyingView{ get{ return this.approvalAndApplyingView; }}
		private FriendListFriendSearchResultView FriendSearchResultView{ get{ return this.friendSearchResultView; }}
		[SerializeField]
		private GameObject approvalSelected;
		[SerializeField]
		private GameObject inviteSelected;
		[SerializeField]
		private InputField userSearchInputField;
       
        /// <summary>
        /// Every badge in the array shows the same count; see SetApprovalCount.
        /// </summary>
        [SerializeField]
		private FriendBadge[] badge;

		/// <summary>
		/// Grid that builds the user rows; SetUserList and ClearUserList both reset it through
		/// SetScrollItem.
		/// </summary>
		[SerializeField]
		private ScrollGrid scrollGrid;

		[SerializeField]
		private Text txtUserID;

		[SerializeField]
		private Text txtTitle;

		[SerializeField]
		private Text txtFriendNonMsg;
		[SerializeField]
		private Text txtInviteNonMsg;
		[SerializeField]
		private Text txtApplyingNonMsg;

        /// <summary>
        /// Used as the denominator in SetFriendCount; nothing in this view limits the count to it.
        /// </summary>
        public const int FRIEND_MAX_COUNT = 50;


        public void Show()
		{
			// The ID text is rewritten on every Show, so it reflects LocalUser's value at that
			// moment rather than at creation.
			this.txtUserID.text = LocalUser.Instance.ViewUserID.ToString();
			this.gameObject.SetActive(true);

		}
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		public void SetTitle(string title)
		{
			this.txtTitle.text = title;
		}

		public void SetApprovalCount(int count)
		{
			// Zero or a negative count hides every badge. Any positive count shows each badge with
			// that number, so a count of 3 makes every badge read 3.
			if (count <= 0) 
			{
				foreach ( var iter in this.badge)
					iter.Show(false);
			}
			else 
			{
				foreach ( var iter in this.badge)
				{
					iter.Show(true);
					iter.SetCount(count);
				}
			}
		}

		/// <summary>
		/// Binding callback passed to the grid in SetUserList. It pairs a row's FriendUserUI with
		/// that row's item, which must be a FriendUserUIModel or the cast throws.
		/// </summary>
		void OnScrollViewItemChanged(ScrollGrid.ItemInfo item)
		{
			var v = item.UITransform.GetComponent<FriendUserUI>();
			var model = (FriendUserUIModel)item.ItemData;
			v.SetUser(model);
		}
		public void ClearUserList()
		{
			// Passing null items and no callback empties the grid as SetUserList(null) does, but
			// leaves userData unchanged.
			this.scrollGrid.SetScrollItem(null, null);
		}

		public void ShowNonFriend(bool show)
		{
			this.txtFriendNonMsg.gameObject.SetActive(show);
		}
		public void ShowNonInvite(bool show)
		{
			this.txtInviteNonMsg.gameObject.SetActive(show);
		}

		public void ShowNonApplying(bool show)
		{
			this.txtApplyingNonMsg.gameObject.SetActive(show);
		}

        public void ShowUserList(bool show)
        {
            this.userList.gameObject.SetActive(show);
        }

        /// <summary>
        /// Lays out the shared toolbar for one child panel. A button is moved to the panel's marker
        /// only when that marker is set, because reading the position of an unset marker would
        /// fail; the button's visibility follows the same flag. The pairings are friendListButton
        /// with the filter marker, sortorderButton with reload, sortButton with sort, searchButton
        /// with friend search, approvalAndApplyingButton with approval-and-applying,
        /// applyingListButton with invite, and approvalListButton with approval.
        /// </summary>
        private void UpdateView( FriendListViewBase view)
        {
            if ( view.HasFilterButton )
                this.friendListButton.transform.position = view.FilterButtonPos;
            this.friendListButton.gameObject.SetActive(view.HasFilterButton);

            if (view.HasReloadButton)
                this.sortorderButton.transform.position = view.ReloadButtonPos;
            this.sortorderButton.gameObject.SetActive(view.HasReloadButton);

            if (view.HasSortButton)
                this.sortButton.transform.position = view.SortButtonPos;
            this.sortButton.gameObject.SetActive(view.HasSortButton);

            if (view.HasFriendSearchButton)
                this.searchButton.transform.position = view.FriendSearchButtonPos;
            this.searchButton.gameObject.SetActive(view.HasFriendSearchButton);

            if ( view.HasApprovalAndApplyingButton )
                this.approvalAndApplyingButton.transform.position = view.ApprovalAndApplyingButtonPos;
            this.approvalAndApplyingButton.gameObject.SetActive(view.HasApprovalAndApplyingButton);

            if ( view.HasInviteButton )
                this.applyingListButton.transform.position = view.InviteButtonPos;
            this.applyingListButton.gameObject.SetActive(view.HasInviteButton);

            if (view.HasApprovalButton)
                this.approvalListButton.transform.position = view.ApprovalButtonPos;
            this.approvalListButton.gameObject.SetActive(view.HasApprovalButton);
        }

		/// <summary>
		/// Each ShowX method runs UpdateView for its panel even when hiding it, so the toolbar ends
		/// up laid out for whichever panel was toggled last.
		/// </summary>
		public void ShowUserSearch(bool show)
		{
			this.friendSearchView.gameObject.SetActive(show);
            this.UpdateView(this.friendSearchView);
		}
		
		public void ShowApprovalAndApplying(bool show)
		{
			this.approvalAndApplyingView.gameObject.SetActive(show);
            this.UpdateView(this.approvalAndApplyingView);
		}
		public void ShowFriendList(bool show)
		{
			this.friendListView.gameObject.SetActive(show);
            this.UpdateView(this.friendListView);
        }
		public void ShowFriendSearchResult(bool show)
		{
			this.friendSearchResultView.gameObject.SetActive(show);
            this.UpdateView(this.friendSearchResultView);
        }

		public void ActiveApproval()
		{
			this.approvalSelected.SetActive(true);
			this.inviteSelected.SetActive(false);
		}
		public void ActiveInvite()
		{
			this.approvalSelected.SetActive(false);
			this.inviteSelected.SetActive(true);
		}

		public void HideMsg()
		{
			this.ShowNonFriend(false);
			this.ShowNonApplying(false);
			this.ShowNonInvite(false);
		}
		/// <summary>
		/// The panels are toggled in a fixed order, so after this call the toolbar follows
		/// friendSearchResultView's markers. Calling a ShowX(true) afterwards lays the toolbar out
		/// for the panel being shown.
		/// </summary>
		public void HideViews()
		{
			this.ShowApprovalAndApplying(false);
			this.ShowUserList(false);
			this.ShowUserSearch(false);
			this.ShowFriendList(false);
			this.ShowFriendSearchResult(false);
			this.HideMsg();
		}
        public void SetSortorder( bool isAsc )
        {
            // Rotates the arrow about Z: +90 degrees for ascending, -90 for descending.
            this.imgSortorder.transform.localEulerAngles = new Vector3( 0, 0, isAsc ? 90 : -90  );
        }
        public void SetSort( string sort )
        {
            this.txtSortButton.text = sort;
        }

        public void SetFriendCount( int count )
        {
            // For example, a count of 12 reads 12/50.
            this.txtFriendCount.text = string.Format("{0}/{1}", count, FRIEND_MAX_COUNT);
        }

        //userListを指定するとスクロールリストを生成する。
        //nullを指定すると、スクロールリストをクリアする
        private FriendListModel.User userData;
        /// <summary>
        /// Stores the list, binds it to the grid with OnScrollViewItemChanged, then wires each
        /// row's six buttons to the matching relay subject.
        /// </summary>
        public void SetUserList(FriendListModel.User userList)
		{ 
			this.userData = userList;
			if (userList == null) //nullのときは空リストのスクロールリストを生成することで、リストを初期化見た目上クリアする
			{
				this.scrollGrid.SetScrollItem(null, null);
                return;
			}

			this.scrollGrid.SetScrollItem(this.userData.UserData, OnScrollViewItemChanged);

            // The rows are fetched after SetScrollItem, so the subscriptions below target the row
            // components the grid has just set up.
            var uiList = this.scrollGrid.GetItemTransforms<FriendUserUI>();
            // Disposing the previous set first ends every subscription from an earlier call, so
            // only the rows wired here forward clicks.
            if (disposable != null )
                disposable.Dispose();
            disposable = new CompositeDisposable();
            for (int i = 0; i < uiList.Length; i++)
			{
                uiList[i].OnApprovalButtonClickAsObservable().Subscribe(ui =>
                {
                    this.friendApprovalButton.OnNext(ui);
                }).AddTo(disposable);
                uiList[i].OnNgButtonClickAsObservable().Subscribe(ui =>
                {
                    this.friendApprovalNgButton.OnNext(ui);
                }).AddTo(disposable);
                uiList[i].OnCancelButtonClickAsObservable().Subscribe(ui =>
                {
                    this.inviteCancelButton.OnNext(ui);
                }).AddTo(disposable);
                uiList[i].OnRemoveButtonClickAsObservable().Subscribe(ui =>
                {
                    this.friendRemoveButton.OnNext(ui);
                }).AddTo(disposable);
                uiList[i].OnInviteButtonClickAsObservable().Subscribe(ui =>
                {
                    this.friendInviteButton.OnNext(ui);
                }).AddTo(disposable);
                uiList[i].OnUserButtonClickAsObservable().Subscribe(ui =>
                {
                    this.userButton.OnNext(ui);
                }).AddTo(disposable);
			}

		}

        /// <summary>
        /// These relay subjects live as long as the view, so a caller that subscribes once keeps
        /// receiving row clicks across every SetUserList rebuild. Each one emits the FriendUserUI
        /// whose button was clicked.
        /// </summary>
        Subject<FriendUserUI> friendApprovalNgButton = new Subject<FriendUserUI>();
        public IObservable<FriendUserUI> OnFriendApprovalNgButtonClickAsObservable() => this.friendApprovalNgButton;
        Subject<FriendUserUI> friendRemoveButton = new Subject<FriendUserUI>();
        public IObservable<FriendUserUI> OnFriendRemoveButtonClickAsObservable() => this.friendRemoveButton;
        Subject<FriendUserUI> friendInviteButton = new Subject<FriendUserUI>();
        public IObservable<FriendUserUI> OnFriendInviteButtonClickAsObservable() => this.friendInviteButton;
        Subject<FriendUserUI> friendApprovalButton = new Subject<FriendUserUI>();
        public IObservable<FriendUserUI> OnFriendApprovalButtonClickAsObservable() => this.friendApprovalButton;
        Subject<FriendUserUI> inviteCancelButton = new Subject<FriendUserUI>();
        public IObservable<FriendUserUI> OnInviteCancelButtonClickAsObservable() => this.inviteCancelButton;
        Subject<FriendUserUI> userButton = new Subject<FriendUserUI>();
        public IObservable<FriendUserUI> OnUserButtonClickAsObservable() => this.userButton;

        /// <summary>
        /// Toolbar clicks come straight from each button's own click stream, with no relay subject
        /// in between.
        /// </summary>
        public IObservable<Unit> OnFriendListButtonClickAsObservable() => this.friendListButton.OnClickAsObservable();
        public IObservable<Unit> OnApprovalAndApplyingButtonClickAsObservable() => this.approvalAndApplyingButton.OnClickAsObservable();

        public IObservable<Unit> OnApprovalListButtonClickAsObservable() => this.approvalListButton.OnClickAsObservable();
        public IObservable<Unit> OnApplyingListButtonClickAsObservable() => this.applyingListButton.OnClickAsObservable();
        public IObservable<Unit> OnSearchButtonClickAsObservable() => this.searchButton.OnClickAsObservable();
        public IObservable<Unit> OnRecommendListButtonClickAsObservable() => this.recommendListButton.OnClickAsObservable();
        

        public IObservable<Unit> OnSortorderButtonClickAsObservable() => this.sortorderButton.OnClickAsObservable();
        public IObservable<Unit> OnSortButtonClickAsObservable() => this.sortButton.OnClickAsObservable();
        /// <summary>
        /// Each subscription creates its own click subscription, and disposing the returned
        /// subscription disposes it. On every click the search field text is parsed as an int and
        /// emitted. Empty, non-numeric or out-of-range text emits 0, because TryParse sets id to 0
        /// when parsing fails.
        /// </summary>
        public IObservable<int> OnExecuteUserSearchButtonClickAsObservable()
        {
            return Observable.Create<int>(observer =>
            {
                return this.executeUserSearchButton.OnClickAsObservable().Subscribe(_ =>
                {
                    int id = 0;
                    int.TryParse(userSearchInputField.text, out id);
                    observer.OnNext(id);
                });
            });
        }
        public IObservable<Unit> OnCopyUserIDButtonClickAsObservable() => this.copyUserIdButton.OnClickAsObservable();


        /// <summary>
        /// Disposes the six relay subjects through DisposeSafe when the view is destroyed.
        /// </summary>
        void OnDestroy()
		{
            friendApprovalNgButton.DisposeSafe();
            friendRemoveButton.DisposeSafe();
            friendInviteButton.DisposeSafe();
            friendApprovalButton.DisposeSafe();
            inviteCancelButton.DisposeSafe();
            userButton.DisposeSafe();

        }
    }


    /// <summary>
    /// Base class for the child panels. Each optional RectTransform marks where a shared toolbar
    /// button sits on that panel, and leaving one unassigned in the Inspector hides that button.
    /// The ...Pos getters read the marker directly, so callers check the matching Has... flag
    /// first, as UpdateView does.
    /// </summary>
    public class FriendListViewBase : MonoBehaviour
    {
        [SerializeField]
        private RectTransform reladButtonPos;
        /// <summary>
        /// The reload marker positions FriendListView's sortorderButton.
        /// </summary>
        public Vector3 ReloadButtonPos => this.reladButtonPos.transform.position;
        public bool HasReloadButton => this.reladButtonPos != null;


        [SerializeField]
        private RectTransform sortButtonPos;
        public Vector3 SortButtonPos => this.sortButtonPos.transform.position;
        public bool HasSortButton => this.sortButtonPos != null;

        [SerializeField]
        private RectTransform friendSearchButtonPos;
        public Vector3 FriendSearchButtonPos => this.friendSearchButtonPos.transform.position;
        public bool HasFriendSearchButton => this.friendSearchButtonPos != null;


        [SerializeField]
        private RectTransform approvalAndApplyingButton;
        public Vector3 ApprovalAndApplyingButtonPos => this.approvalAndApplyingButton.transform.position;
        public bool HasApprovalAndApplyingButton => this.approvalAndApplyingButton != null;


        [SerializeField]
        private RectTransform approvalButton;
        public Vector3 ApprovalButtonPos => this.approvalButton.transform.position;
        public bool HasApprovalButton => this.approvalButton != null;

        [SerializeField]
        private RectTransform inviteButton;
        /// <summary>
        /// The invite marker positions FriendListView's applyingListButton.
        /// </summary>
        public Vector3 InviteButtonPos => this.inviteButton.transform.position;
        public bool HasInviteButton => this.inviteButton != null;

        [SerializeField]
        private RectTransform filterButton;
        /// <summary>
        /// The filter marker positions FriendListView's friendListButton.
        /// </summary>
        public Vector3 FilterButtonPos => this.filterButton.transform.position;
        public bool HasFilterButton => this.filterButton != null;
    }

}
