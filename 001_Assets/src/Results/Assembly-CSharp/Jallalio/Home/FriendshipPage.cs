/*
 * Shows the friendship screen: Open sets the shared header's title and back button, shows its
 * tutorial once if unread, then builds or reuses the model, view and character list before showing
 * the view. Picking a character in the list runs OnClick, which switches to the FriendshipDetail
 * page with that character's id. Close tears the page down in reverse, destroying the view and
 * popup, disposing the list presenter, and then calling Dispose to release the subscriptions and
 * the model.
 */
using System.Collections.Generic;
using Jallalio.UI;
using Jallalio.Home.Facility.Friendship;
using UniRx;
using Jallalio.Home.ContentList.CharacterList;
using Jallalio.Home.QuestSelect.CharacterQuest.UI; using FilterPopup = Jallalio.Home.QuestSelect.CharacterQuest.UI.FilterPopup;
using System;
using UnityEngine;

namespace Jallalio.Home
{
    public class FriendshipPage : PageBase, System.IDisposable
    {
        #region フィールド
        private FriendshipView view;
        private FriendshipModel model;
        private CharacterListPresenter characterListPresenter;
        private CharacterListModel characterListModel;
        private FilterPopup filterPopup;
        /// <summary>
        /// Key for a character id in page data; OnClick builds its dictionary with this same
        /// literal.
        /// </summary>
        public const string DATA_KEY_ID = "id";
        private CompositeDisposable disposables = new CompositeDisposable();
        #endregion

        #region プロパティ
        public override PageType PageType
        {
            get { return PageType.Friendship;}
        }

        public override BGMType BGMType
        {
            get { return BGMType.Base; }
        }

        public override BGType BGType
        {
            get { return BGType.Friendly; }
        }
        #endregion

        #region 本流
        /// <summary>
        /// データをキャラの情報
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("friendship_title"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.FriendshipPage, true);

            if (this.model == null)
            {
                model = new FriendshipModel();
            }
            if (view == null)
            {
                view = FriendshipView.Create();
            }

            // The character list model is not cleared on Close, so a reopened page refreshes it
            // with Update instead of rebuilding it.
            if(this.characterListModel == null)
            {
                this.characterListModel = new CharacterListModel();
            }
            else {
                this.characterListModel.Update();
            }

            // The old presenter is disposed before a new one is made, so only one presenter is
            // bound to the list view at a time.
            if(this.characterListPresenter != null){ this.characterListPresenter.Dispose(); this.characterListPresenter = null; }

            this.characterListPresenter = new CharacterListPresenter(this.view.CharacterListView, this.characterListModel, this.filterPopup, OnClick, false);

            view.Show();
        }

        /// <summary>
        /// Called by the list presenter with the chosen character's id, which is passed to the
        /// detail page under "id".
        /// </summary>
        System.Action<int> OnClick = (id) =>
        {
            HomePresenter.Instance.ChangePage(Home.PageType.FriendshipDetail, new Dictionary<string, object>(){
                {"id", id}
            }, true, false, false);
        };


        /// <summary>
        /// 主ページを閉じる処理
        /// </summary>
        /// <param name="destination"></param>
        public override void Close(PageType destination)
        {
            base.Close(destination);

            // Close uses view and characterListPresenter without null checks, so Open must run
            // first; clearing view makes the next Open create a new one.
            GameObject.Destroy(this.view.gameObject);
            GameObject.Destroy(this.filterPopup);
            this.view = null;
            this.characterListPresenter.Dispose();
            this.characterListPresenter = null;

            // Dispose releases the subscriptions and the model, and clearing model afterwards
            // makes the next Open create a fresh one.
            this.Dispose();
            this.model = null;
        }

        public void Dispose()
        {
            if (this.disposables != null)
            {
                this.disposables.Dispose();
            }

            if (this.model != null)
            {
                this.model.Dispose();
            }
        }
        #endregion
    }
}
