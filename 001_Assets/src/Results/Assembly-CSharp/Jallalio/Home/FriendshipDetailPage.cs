/*
 * Drives the friendship detail page for one base character, whose id comes in the open data. Open
 * builds the model and, when no view exists, the view, and InitializeView then wires the view's
 * streams. Buddy clicks select a buddy, the division reactive property refilters the list, and two
 * buttons open the bonus detail popup and the division filter popup. The model holds the shared
 * state: the filter popup writes DivisionIdRP, and the subscription made in InitializeView turns
 * that into a list update. Close destroys the view and releases all subscriptions.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Jallalio.UI;
using Jallalio.Home.Facility.Friendship;
using Jallalio.Home.QuestSelect.CharacterQuest.UI; using FilterPopup = Jallalio.Home.QuestSelect.CharacterQuest.UI.FilterPopup;
using Jallalio.Master;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace Jallalio.Home
{
    public class FriendshipDetailPage : PageBase, System.IDisposable
    {
        private FriendshipDetailView view;
        private FriendshipDetailModel model;
        private BonusStatusDetailPopup bonusStatusDetailPopup;
        private FilterPopup filterPopup;
        /// <summary>
        /// Subscriptions for the filter popup, replaced each time that popup is opened.
        /// </summary>
        private CompositeDisposable popupDisposables;
        /// <summary>
        /// Confirm subscription of the current bonus detail popup.
        /// </summary>
        private IDisposable bonusStatusPopupDisposable;

        #region プロパティ
        public override PageType PageType
        {
            get { return PageType.FriendshipDetail;}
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
        /// Subscriptions made in InitializeView, released by Dispose.
        /// </summary>
        private CompositeDisposable disposables;
        private int BaseCharacterId;

        /// <summary>
        /// このページを開く
        /// </summary>
        /// <param name="data">ページ用に渡されるパラメータ</param> 
        public override void Open(Dictionary<string, object> data)
        {
            // パラメータから親密度を表示するキャラのIDを取得する
            if (data.ContainsKey("id") && null != data["id"])
            {
                // Convert.ToInt32 accepts a boxed int or a numeric string and throws
                // FormatException for any other string; FriendshipPage passes an int under this
                // key.
                this.BaseCharacterId = Convert.ToInt32(data["id"]);
            }
            else
            {
                // Without an id the page returns here, before the header, model or view are set
                // up.
                Debug.LogError(" エラー ");
                return;
            }


            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("friendship_title"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            // このページのデータをバインドする準備
            this.disposables = new CompositeDisposable();

            // モデルを作る
            if (this.model == null)
            {
                // The model is built once per page instance, from the base id given on that first
                // open.
                this.model = new FriendshipDetailModel(this.BaseCharacterId);
            }

            // The view and its subscriptions are created only when no view exists: on the first
            // open, or after Close has cleared it.
            if (view == null)
            {
                this.view = FriendshipDetailView.Create();
                this.view.InitView(this.BaseCharacterId, this.model.BaseCharacter.name);
                this.InitializeView();
            }

            this.view.Show();
        }



        /// <summary>
        /// このページで使う表示とアクションの作成
        /// </summary>
        private void InitializeView()
        {
            // 表示できるキャラクターリストを取得して、バディキャラ選択肢をつくる
            this.view.SetBuddyList(this.model.DisplayModels, model.FriendshipDict);
            // 表示されているキャラクターを絞り込む
            this.model.DivisionIdRP.Subscribe(id =>
            {
                // A ReactiveProperty emits its current value on subscribe, so the list is filtered
                // once right away.
                this.UpdateCharacterListByFilter(id);
            }).AddTo(this.disposables);

            this.view.MergedObservable.Subscribe((id) =>
            {
                // The old frame is cleared before the new buddy is applied; the clicked thumbnail
                // has already turned on its own frame.
                this.ReleaseSelectedThumbnail(id);
                this.SetSelectedCharacter(id);
            }).AddTo(this.disposables);

            // ボーナスステータスの詳細を表示する
            this.view.OnBonusStatusDetail.Subscribe(_ =>
            {
                this.OpenBonusStatusDetailPopup();
            }).AddTo(this.disposables);
            // フィルター
            this.view.OnFilter.Subscribe(_ =>
            {
                this.OpenDivisionFilterPopup();
            }).AddTo(this.disposables);
        }

        private void ReleaseSelectedThumbnail(int selectedCharaId)
        {
            // Finds a thumbnail still showing its frame other than the one just clicked. With
            // buddy 5 selected and 8 clicked, 5's frame goes off and 8's stays on.
            var releaseTarget = this.view.BuddyList.Where(content => content.SelectedFrame.activeSelf)
                .Where(content => content.CharacterId != selectedCharaId)
                .FirstOrDefault();
            if (releaseTarget == null)
            {
                return;
            }
            releaseTarget.SelectedFrame.SetActive(false);
        }

        private void SetSelectedCharacter(int selectedCharaId)
        {
            // Clicking the current buddy again changes nothing.
            if (model.BuddyCharacter != null && model.BuddyCharacter.character_id == selectedCharaId)
            {
                return;
            }

            // The info object supplies the gauge position, level, buddy name and bonus values.
            var info = model.GetFriendshipInfo(selectedCharaId);
            this.view.SetFriendshipExpGuge(info.ExpGagePosition, info.Level);
            this.view.BuddyCharacterData(selectedCharaId, info.BuddyCharacterName);
            // Enables the detail button now that a buddy exists.
            this.view.SwitchButtonView(true);

            // The bonus target name shown is the base character's name.
            this.view.SetBonusStatus(model.BaseCharacter.name, info.BonusStatus);
        }

        private void OpenBonusStatusDetailPopup()
        {
            // No popup opens before a buddy is chosen, which matches the disabled look set by
            // SwitchButtonView.
            if (model.BuddyCharacter == null)
            {
                return;
            }

            // Drops the previous confirm subscription, so one OK press runs only one handler.
            if (bonusStatusPopupDisposable != null) bonusStatusPopupDisposable.Dispose();

            // The popup is created lazily and rebuilt after each confirm, because confirming
            // destroys it and clears this field.
            if (bonusStatusDetailPopup == null)
            {
                bonusStatusDetailPopup = BonusStatusDetailPopup.Create();
                bonusStatusDetailPopup.Init();
            }

            // The values come from the model's current friendship info, which reflects the last
            // selected buddy.
            bonusStatusDetailPopup.SetCurrentBonusStatus(
                this.model.CurrentFriendshipInfo.BonusStatus, 
                this.model.GetBonusStatusData(), 
                this.model.CurrentFriendshipInfo.UnlockLevelKeyAdvDict
            );

            // 詳細画面が生成された状態の時だけ、OKを押すと詳細画面を消す
            this.bonusStatusPopupDisposable = this.bonusStatusDetailPopup.OnConfirm.Subscribe(_ =>
            {
                // Destroys and clears the popup so the next open builds a new one, then closes the
                // topmost popup.
                GameObject.Destroy(bonusStatusDetailPopup.gameObject);
                bonusStatusDetailPopup = null;
                PopupManager.CloseLatest();
            });
            PopupManager.Open(this.bonusStatusDetailPopup);
        }

        private void OpenDivisionFilterPopup()
        {
            // Clears the handlers from the previous open; the popup object is reused, so old OK
            // handlers would otherwise stack up.
            popupDisposables.DisposeSafe();
            popupDisposables = new CompositeDisposable();

            if(filterPopup == null)
            {
                this.filterPopup = FilterPopup.Create();
            }
            // 選ばれている職Idと、表示されている職IDリストを渡して、一つに絞り込むことを可能にする
            this.filterPopup.SetData(this.model.DivisionIdRP.Value, this.model.DivisionIds);
            // OK writes the chosen division into DivisionIdRP, and the subscription in
            // InitializeView then updates the button label and the list.
            this.filterPopup.OnClickOK.Subscribe(id =>
            {
                model.DivisionIdRP.Value = id;
                PopupManager.CloseLatest();
            }).AddTo(popupDisposables);

            this.filterPopup.OnClickClose.Subscribe(_ =>
            {
                PopupManager.CloseLatest();
            }).AddTo(popupDisposables);

            PopupManager.Open(this.filterPopup);
        }

        /// <summary>
        /// 絞り込みを行う
        /// idは職のID
        /// </summary>
        /// <param name="divisionId"></param>
        private void UpdateCharacterListByFilter(int? divisionId)
        {
            // Null means all divisions.
            if(divisionId == null)
            {
                this.view.btnFilter.SetAll();
            }
            else
            {
                // The division entry supplies the label shown on the filter button.
                var division = Division.Get(divisionId.Value);
                this.view.btnFilter.SetDivision(divisionId.Value, division.name);
            }
            // キャラクターの絞り込み
            this.view.FilterDivisionList(divisionId);
        }


        /// <summary>
        /// このページを閉じる
        /// </summary>
        /// <param name="destination"></param>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            // 通常背景色に戻す
            CommonBackgroundPresenter.Instance.SwitchWhite();
            // Destroys the view object; clearing the view below makes the next Open rebuild it and
            // rewire its subscriptions.
            GameObject.Destroy(this.view.gameObject);
            // Dispose runs before the model is cleared, so the model's reactive property is
            // disposed as well.
            this.Dispose();
            this.model = null;
            this.view = null;
        }

        // バインドを解除する
        public void Dispose()
        {
            // Each field is null-checked, since Dispose may run before Open has created it.
            if (disposables != null)
            {
                this.disposables.Dispose();
            }
            if (bonusStatusPopupDisposable != null){ this.bonusStatusPopupDisposable.Dispose(); }
            if (popupDisposables != null){ this.popupDisposables.Dispose(); }
            if (model != null && model.DivisionIdRP != null)
            {
                // Disposing the property ends its stream for every subscriber.
                this.model.DivisionIdRP.Dispose();
            }
        }
        #endregion
    }
}
