/*
 * Runs the board screen for one unit. Open reads the unit id from the page data, builds or
 * refreshes a BoardModel and its BoardView, and wires view events: tapping a square fills the
 * detail panel, picking a material sets the selected box, and the release button opens a
 * confirmation popup. Confirming calls the release API and downloads the character's board cue
 * sheet together. Once both emit, the square plays its open effect, the model and view are
 * rebuilt, and a result page, popup or status-up effect is shown by square-type group. The model's
 * SelectedSquareID and SelectedBoxID are the selection state shared by all these handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Networking;
using Jallalio.Master;
using Jallalio.UI;
using Jallalio.Model;
using Jallalio.Home.Board.UI;

namespace Jallalio.Home.Board
{
	public class BoardPage : PageBase
	{
		/// <summary>
		/// Key under which callers pass the unit id in the page data. RegisterToBackStack writes
		/// model.UnitID back under the same key, so returning reopens the same board.
		/// </summary>
		public const string DATA_KEY_ID = "id";

		/// <summary>
		/// Holds the subscriptions made on view events, on the model's selection properties and on
		/// the release API; they are disposed only by Dispose.
		/// </summary>
		CompositeDisposable disposable = new CompositeDisposable();

		BoardModel model = null;
		BoardView view = null;
		ConfirmReleaseBoardPopup confirmPopup = null;
		BoardResultOverlayPage resultPage = null;
		BoardResultPopup resultPopup = null;
		BoardResultStatusUpEffect statusUpEffect = null;
		/// <summary>
		/// Playback handle of the board voice started during a release effect; Close stops it if
		/// one was set.
		/// </summary>
		CriAtomExPlayback? voice = null;

		public override PageType PageType
		{
			get
			{
				return PageType.Board;
			}
		}

		public override BGMType BGMType
		{
			get
			{
				return BGMType.DontChange;
			}
		}

		public override void Open(Dictionary<string, object> data)
		{
			// The header and tutorial are set up before the id check, so they still appear when
			// the id is missing.
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_board"));
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

			TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.BoardPage);

			int? id = null;
			// The value must be a boxed int, since unboxing any other type throws. Without the
			// key, the page logs an error and returns, leaving model and view untouched.
			if (data.ContainsKey(DATA_KEY_ID)) {
				id = (int)data[DATA_KEY_ID];
			}

			if (!id.HasValue) {
				Debug.LogError("エラー");
				return;
			}

			CommonBackgroundPresenter.Instance.SwitchBlue();

			// Order matters: the model must exist before UpdateView, which builds the view from it
			// on first open and only rebinds it afterwards.
			UpdateModel(id.Value);
			UpdateView();
			ShowView();

            view.PageOpen(model.Information);

            // エディタでのズーム用に有効にしている
            Input.multiTouchEnabled = true;
        }

		public override void Close(PageType destination)
		{
			HideView();
			CommonBackgroundPresenter.Instance.SwitchWhite();

			// 演出などで流れている場合に止める
			if (voice.HasValue) {
				voice.Value.Stop();
			}

			// エディタでのズーム用に有効にしている
			Input.multiTouchEnabled = false;
        }

		public override void RegisterToBackStack()
		{
			var data = new Dictionary<string, object>();
			// Relies on model having been set by an Open that got an id; the current unit id is
			// recorded so the back stack can rebuild this page.
			data.Add(BoardPage.DATA_KEY_ID, model.UnitID);

			BackManager.Register(PageType, data);
		}

		public override IObservable<bool> IsTransition()
		{
			// The page opens only when the board is unlocked. Otherwise the locked popup is shown
			// and false is emitted to cancel the transition.
			if (LockUnlock.IsUnlockBoard()) {
				return base.IsTransition();
			}

			LockUnlock.OpenLockedPopup(10100006);
			return Observable.Return(false);
		}

		void InitializeView()
		{
			// Runs once per page instance, on the first UpdateView; later opens reuse these
			// subscriptions rather than adding new ones.
			view = BoardView.Create();
			view.Initialize();
			view.SetView(model);

            view.OnClickIcon.Subscribe(icon => SelectContent(icon)).AddTo(disposable);

			// 状態一覧を隠す
			Action hideStatus = () => {
				view.StatusView.Hide();
			};

			// Opening the status list closes the detail panel and tweens the board back to its
			// home position with touches blocked, then drops the marker when the tween ends.
			view.OnClickStatus.Subscribe(_ => {
				HideDetailView();
				view.StatusView.Show();

				Action before = () => TouchGuard.Instance.Show();
				Action after = () => {
					TouchGuard.Instance.Hide();
					view.SetActiveMarker(false);
				};
				view.SetPositionUseTween(view.TargetPosition, view.Home.localPosition, before, after);
			}).AddTo(disposable);

			view.OnTapBoard.Subscribe(_ => {
				HideDetailView();
				hideStatus();
			}).AddTo(disposable);

			// The view's cancel action behaves like a board tap: both the detail panel and the
			// status list close.
			view.SetCancelAction(() => {
				HideDetailView();
				hideStatus();
			});

			// 解放する
			view.DetailView.OnRelease.Subscribe(_ => {
				// Takes the square's type, type value and material group from the regular square
				// table or, failing that, the unique table. If neither has the selected id,
				// nothing is released.
				int unitId = model.UnitID;
				int boardType = model.BoardType;
				int sid = model.SelectedSquareID.Value.Value;

                // nullではない保証済み
				int boxId = model.SelectedBoxID.Value.Value;

				int squareType = 0;
				int squareTypeValue = 0;
				int materialGroupId = 0;

				BoardSquare square = null;
				BoardSquareUnique uni = null;
				BoardUtility.GetBoardSquare(unitId, boardType, sid, out square, out uni);

				if (square != null) {
					squareType = square.square_type;
					squareTypeValue = square.square_type_value;
					materialGroupId = square.material_group_id;
				} else if (uni != null) {
					squareType = uni.square_type;
					squareTypeValue = uni.square_type_value;
					materialGroupId = uni.material_group_id;
				} else {
					return;
				}

				BoardReleaseDTO condDto = new BoardReleaseDTO(unitId, boardType, sid, squareType, squareTypeValue, materialGroupId, boxId);
				OpenConfirmPopup(condDto);
			}).AddTo(disposable);

			// 素材
			view.DetailView.OnClickMaterial.Subscribe(target => {
				// 素材の選択
				view.DetailView.MaterialContents
					.Where(content => content.BoxID != target.BoxID)
					.ForEach(content => {
						content.SwitchSelect(false);
					});
				// The other contents were just deselected, so at most one material stays selected.
				// Tapping the selected one again toggles it off, clears SelectedBoxID and disables
				// the release button.
				target.SwitchSelect(!target.Selected);

				if (target.Selected) {
					SoundManager.Instance.PlaySE(SE.TabChange);
					model.SelectedBoxID.Value = target.BoxID;
					view.DetailView.InteractableToButton(true);
				} else {
					SoundManager.Instance.PlaySE(SE.Cancel);
					model.SelectedBoxID.Value = null;
					view.DetailView.InteractableToButton(false);
				}
			}).AddTo(disposable);

			// 素材が選択中なら解放するボタンをアクティブにする
			model.SelectedSquareID.CombineLatest(model.SelectedBoxID, (square_id, box_id) => new { square_id, box_id })
				.Select(a => a.square_id.HasValue && a.box_id.HasValue).Subscribe(b => view.DetailView.InteractableToButton(b)).AddTo(disposable);
		}

		// 表示更新
		void UpdateView()
		{
			// Builds and wires the view on the first call; later calls only push the refreshed
			// model into the existing view.
			if (view == null) {
				InitializeView();
			} else {
				view.SetView(model);
			}
		}

		void ShowView()
		{
			view.Show();
		}

		void HideView()
		{
			view.Hide();
		}

		// 詳細を隠す
		void HideDetailView()
		{
			// Touches stay blocked until the panel's hide animation finishes. Only then are the
			// selection cleared and the marker hidden, so the selection still holds while the
			// panel animates out.
			TouchGuard.Instance.Show();
			Action after = () => {
				TouchGuard.Instance.Hide();

				model.SelectedSquareID.Value = null;
				model.SelectedBoxID.Value = null;
				view.SetActiveMarker(false);
			};
			view.DetailView.Hide(after);
		}

		// ボードをタップしたか
		void SelectContent(BoardSquareContent content)
		{
			int contentId = content.SquareID;

			// Re-tapping the square already shown in an open detail panel does nothing. Any other
			// tap selects the square and clears the chosen material.
			if (view.DetailView.IsShow && model.SelectedSquareID.HasValue) {
				if (model.SelectedSquareID.Value == contentId) {
					return;
				}
			}

			model.SelectedSquareID.Value = contentId;
			model.SelectedBoxID.Value = null;

			// 表示の準備
			int questType = 0;
			int questId = 0;
			int conditionId = 0;
			int materialGroupId = 0;

			BoardSquare square = null;
			// Looks up the regular square table first and the unique table second. An id in
			// neither table leaves the new selection set but shows no detail.
			model.UserBoardModel.BoardSquareData.TryGetValue(contentId, out square);
			if (square != null) {
				questType = square.square_type;
				questId = square.square_type_value;
				conditionId = square.condition_id;
				materialGroupId = square.material_group_id;
			} else {
				BoardSquareUnique su = null;
				model.UserBoardModel.BoardSquareUniqueData.TryGetValue(contentId, out su);
				if (su != null) {
					questType = su.square_type;
					questId = su.square_type_value;
					conditionId = su.condition_id;
					materialGroupId = su.material_group_id;
				} else {
					return;
				}
			}

            // Flag bits are zero-based while square ids start at 1; for example, square id 5 reads
            // bit 4 of each flag array.
            int index = contentId - 1;
			bool _isTransition = model.TransitionFlags.BitArray.Get(index);
			bool _isConditon = model.ConditionFlags.BitArray.Get(index);
			bool _isOpen = model.OpenFlags.BitArray.Get(index);

            // 主人公のIDを取得
            int myUnitId = model.UserUnit.UnitID;

			// 詳細
			var dto = new BoardSquareDetailDTO(questType, questId, conditionId, materialGroupId, myUnitId);
			// The detail panel gets the three flags and the DTO, and showing it hides the status
			// list.
			view.DetailView.SetView(model.UnitID, _isTransition, _isConditon, _isOpen, dto);
			view.DetailView.Show();
			view.StatusView.Hide();

			// マーカーを移動
			Action before = () => TouchGuard.Instance.Show();
			Action after = () => {
				TouchGuard.Instance.Hide();

				view.SetMarker(content.transform);
				view.SetActiveMarker(true);
			};

			// タップしたコンテンツの位置に移動
			view.SetPositionUseTween(view.TargetPosition, content.SelfLocalPosition, before, after);

			// 素材が無いので、すぐに素材の選択状態にする。
			if (dto.consumeData.IsNullOrNotAny()) {
				// Box id 0 stands as the chosen box for squares with no consume data, so the
				// release button becomes active without a material pick.
				model.SelectedBoxID.Value = 0;
			}

			// 展開している素材を外す
			view.DetailView.MaterialContents.ForEach( mat => {
				// Clears any material highlight left from the previously shown square.
				mat.SwitchSelect(false);
			});
		}


		void UpdateModel(int id)
		{
			// Creates the model on first open and reloads it for the new id afterwards. The
			// selection properties the view's subscriptions were built on therefore remain the
			// same objects.
			if (model == null) {
				model = new BoardModel(id);
			} else {
				model.Update(id);
			}
		}

		// 解放確認ポップアップを開く
		void OpenConfirmPopup(BoardReleaseDTO dto)
		{
			// The confirmation popup is created once and reused, and its text and handlers are
			// reset on each call.
			if (confirmPopup == null) {
				confirmPopup = ConfirmReleaseBoardPopup.Create();
			}

			// OK releases the square, closes the detail panel and then closes the topmost popup;
			// NG only closes the popup.
			Action onOk = () => {
				Release(dto);
				HideDetailView();
				PopupManager.CloseLatest();
			};
			Action onNg = () => {
				PopupManager.CloseLatest();
			};

			confirmPopup.SetData(WordManager.GetWord("board_confirm_msg_1"), Constants.BUTTON_YES, Constants.BUTTON_NO, onOk, onNg);

			string name = model.Name;
			var squareType = (BoardSquareType)dto.square_type;
			// The message comes from the square type, the model's name and the type value, and the
			// material is looked up by group and chosen box.
			var nextConfirmMessage = squareType.GetConfirmMessage(name, dto.square_type_value);
			var material = BoardSquareMaterial.Get(dto.material_group_id, dto.box_id);

			var goldTotal = LocalUser.Instance.Gold.Value;
			// The player's current gold is passed to the popup together with the square type and
			// material.
			confirmPopup.UpdateView(nextConfirmMessage, (int)squareType, goldTotal, material);

			PopupManager.Open(confirmPopup);
		}

		// 解放
		void Release(BoardReleaseDTO dto)
		{
			// The mini loader stays up until the open effect finishes. Zip waits for both the API
			// result and the voice download, and Take(1) handles only the first pair.
			Loading.Instance.Show(LoadingType.Mini);

			Observable.Zip(CallReleaseAPI(dto), DownloadVoice(model.CharacterId)).Take(1).Subscribe(_ => {
				var type = (BoardSquareType)dto.square_type;
				var group = type.ConvertToGroup();

				// エフェクト終了処理
				Action onClose = () => {
					// マスを更新する
					model.Update(model.UnitID);
					view.SetView(model);

					Loading.Instance.Hide();

					// 開いたマスを選択した状態にする
					Action onResultClose = () => {
						var v = view.GetSquareContent(dto.square_id);
						SelectContent(v);
					};

					// Default squares show the status-up effect, and weapon releases show the
					// overlay page. In the Special group, Quest and JallalioBurst use the overlay
					// page and GetItem uses the popup. Any other special type shows nothing and
					// never calls onResultClose, so the released square is not reselected.
					switch (group) {
						case BoardSquareTypeGroup.Default: {
							OpenResultEffect(dto, onResultClose);
						} break;

						case BoardSquareTypeGroup.ReleaseWeapon: {
							OpenResultPage(dto, onResultClose);
						} break;

						case BoardSquareTypeGroup.Special: {
							if (type == BoardSquareType.Quest || type == BoardSquareType.JallalioBurst) {
								OpenResultPage(dto, onResultClose);
							}
							else if (type == BoardSquareType.GetItem) {
								OpenResultPopup(dto, onResultClose);
							}
						} break;
					}
				};

				// エフェクト開始
				SoundManager.Instance.PlaySE(SE.NodeOpen);

				if (group != BoardSquareTypeGroup.Default) {
					// Only non-Default groups play the board voice, and the handle is kept so
					// Close can stop it.
					voice = SoundManager.Instance.PlayVoice(CueName.GetBoard(model.CharacterId), true);
				}
				var target = view.GetSquareContent(dto.square_id);
				target.OpenEffect(onClose);
			});
		}

		IObservable<Unit> DownloadVoice(int characterId)
		{
			// Emits once the character's board cue sheet is downloaded and registered, which gates
			// the effect in Release.
			var cueSheetName = CueSheetName.GetBoard(characterId);
			return Observable.AsSingleUnitObservable(SoundManager.Instance.DownLoadAndRegisterCueSheet(cueSheetName));
		}

		// 解放のAPIをコール
		IObservable<Unit> CallReleaseAPI(BoardReleaseDTO dto)
		{
			return Observable.Create<Unit>(observer => {
				// Emits a single Unit only after LocalUser's user, board, item and archive data
				// are updated from the response.
				return API.ReleaseBoardSquare(dto.board_id, dto.square_id, dto.box_id).Take(1).Subscribe(res => {
					LocalUser.Instance.Update(res.Response.TUser);
					LocalUser.Instance.Update(res.Response.TUserBoard);
					LocalUser.Instance.Update(res.Response.TUserItemList);
					LocalUser.Instance.Update(res.Response.TUserArchiveList);

					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				}).AddTo(disposable);
			});
		}


		void OpenResultPage(BoardReleaseDTO dto, Action onClose)
		{
			// Creates a fresh overlay page on each release, and the close callback is attached
			// after Open.
			resultPage = new BoardResultOverlayPage();
			resultPage.Open(dto);
			resultPage.SetOnClose(onClose);
		}

		void OpenResultPopup(BoardReleaseDTO dto, Action onClose)
		{
			if (resultPopup == null) {
				resultPopup = BoardResultPopup.Create();
			}

			// The reward row is found by the square's type value, and its resource name fills the
			// message template.
			var master = BoardSquareReward.Get(dto.square_type_value);
			var rname = ResourceName.GetName((ResourceType)master.resource_type, master.resource_id);
			var text = String.Format(WordManager.GetWord("board_msg_result_get_item"), rname);

			Action closeAction = () => {
				// Closes the popup first, then runs onClose.
				PopupManager.CloseLatest();
				onClose?.Invoke();
			};

			resultPopup.SetData(text, closeAction);
			resultPopup.SetResourceIcon(master.resource_type, master.resource_id, master.resource_value_id, master.amount);

			PopupManager.Open(resultPopup);
		}

		void OpenResultEffect(BoardReleaseDTO dto, Action onClose)
		{
			// Touches are blocked for the whole effect. The completion handler runs onClose,
			// destroys the effect object and unblocks touches.
			TouchGuard.Instance.Show();

			if (statusUpEffect == null) {
				statusUpEffect = BoardResultStatusUpEffect.Create(CanvasManager.Instance.PageParent);
			}

			statusUpEffect.SetView(dto);
			statusUpEffect.SetOnComplete(() => {
				onClose?.Invoke();
				GameObject.Destroy(statusUpEffect.gameObject);
				TouchGuard.Instance.Hide();
			});

			// 演出開始
			statusUpEffect.Execute();
		}

		public void Dispose()
		{
			// Releases all page subscriptions and the model.
			if (disposable != null) {
				disposable.Dispose();
			}

			if (model != null) {
				model.Dispose();
			}
		}
	}

    /// <summary>
    /// Overlay showing what a released square gave: the board image plus a quest, JallalioBurst
    /// skill or weapon panel, each of whose close events calls Close.
    /// </summary>
    public class BoardResultOverlayPage : OverlayPageBase, IDisposable
    {
        BoardResultOverlayView view = null;
        Action onClose = null;
        CompositeDisposable disposable = new CompositeDisposable();

        // 開く
        public void Open(BoardReleaseDTO dto)
        {
            // Drops the subscriptions of a previous Open before making a new set, so reopening
            // does not stack handlers.
            Dispose();
            disposable = new CompositeDisposable();

            OnOpen();

            if (view == null)
            {
                view = BoardResultOverlayView.Create();
            }

            // 絵画の設定
            view.SetImage(dto.board_id);
            BoardSquareType squareType = (BoardSquareType)dto.square_type;

            // For quest squares, the transition event closes the overlay. For character-category
            // quests, it then moves to the character quest selection page with that mission's unit
            // id; other categories only close.
            if (squareType == BoardSquareType.Quest)
            {
                int questId = dto.square_type_value;
                Master.Quest quest = Master.Quest.Get(questId);

                view.OnTransition.Subscribe(_ =>
                {
                    Close();

                    var _data = new Dictionary<string, object>();

                    if (quest == null)
                    {
                        return;
                    }

                    switch(quest.quest_category)
                    {
                        // キャラクタークエスト
                        case (int)QuestCategory.Character:
                            {
                                // キャラクタークエストを解除し、選曲画面に遷移する
                                var _quest = CharacterquestMission.GetByQuestId(questId);
                                _data.Add("unit_id", _quest.unit_id);
                                _data.Add("back_from_quest_scene", true);
                                HomePresenter.Instance.ChangePage(PageType.CharacterQuestQuestSelect, _data);
                            }
                            break;
                    }
                }).AddTo(disposable);
            }


			if (squareType == BoardSquareType.Quest) {
				int questId = dto.square_type_value;
				Master.Quest quest = Master.Quest.Get(questId);

				view.SetQuest(quest);

				view.OnStoryClose.Subscribe(_ => {
					Close();
				}).AddTo(disposable);
			}
			else if (squareType == BoardSquareType.JallalioBurst) {
				// The skill shown is the JallalioBurst of the board's unit, as held by the local
				// user.
				var board = Master.Board.Get(dto.board_id);
				var unitId = board.unit_id;
				var unit = LocalUser.Instance.FindUnit(unitId);
				var burst = unit.GetSkill(SkillCategory.JallalioBurst);

				view.SetSkill(unit, burst);

				view.OnSkillClose.Subscribe(_ => {
					Close();
				}).AddTo(disposable);
			}
			else if (squareType.ConvertToGroup() == BoardSquareTypeGroup.ReleaseWeapon) {
				// Maps each weapon release square type to its weapon type; an unlisted type in
				// this group keeps Sword.
				WeaponType type = WeaponType.Sword;
				switch (squareType) {
					case BoardSquareType.ReleaseWeaponSword:
						type = WeaponType.Sword;
						break;
					case BoardSquareType.ReleaseWeaponShortSword:
						type = WeaponType.ShortSword;
						break;
					case BoardSquareType.ReleaseWeaponGun:
						type = WeaponType.Gun;
						break;
					case BoardSquareType.ReleaseWeaponThrow:
						type = WeaponType.Throw;
						break;
					case BoardSquareType.ReleaseWeaponPhysical:
						type = WeaponType.Physical;
						break;
					case BoardSquareType.ReleaseWeaponSpear:
						type = WeaponType.Spear;
						break;
					default:
						break;
				}
				view.SetWeapon(type);

				view.OnWeaponClose.Subscribe(_ => {
					Close();
				}).AddTo(disposable);
			}

			view.Show();
		}

		public void SetOnClose(Action action)
		{
			onClose = action;
		}

		public void Close()
		{
			// Runs the base close, then the caller's callback, then hides the view.
			OnClose();

			onClose?.Invoke();
			view.Hide();
		}

		public void Dispose()
		{
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}
}
