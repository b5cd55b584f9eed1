/*
 * Plays the gacha reveal animation as a page. Open reads the result DTO and the unit ids owned
 * before the draw from the incoming data, builds a GachaEffectModel, and starts a coroutine that
 * waits for the view and the voice cue sheets to load. After loading, each animator state entry
 * goes to EnterState, which advances the model's numeric state. Scene2 wires the lever drag
 * gesture, scene4 shows the current unit's still, AgainOrEnd moves on to the next unit, and skip
 * rebuilds the unit list. The "End" state passes the original data on to the result page, and
 * Close destroys the view and disposes the subscriptions.
 */
using Jallalio.Home.Gacha.Model;
using Jallalio.Master;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Jallalio.Home.Gacha
{
	public class GachaEffectPage : PageBase, System.IDisposable
	{
		private GachaEffectModel model;
		private GachaEffectView view;
		private CompositeDisposable disposables;
		/// <summary>
		/// Holds only the four lever-gesture subscriptions made in scene2, so they can be ended on
		/// their own when scene2Action is entered, while the other subscriptions keep running.
		/// </summary>
		private CompositeDisposable leverDisposable;
		private Dictionary<string, object> sourceData;

		private int leverTypeCache;
		private int effectTypeCache;
		/// <summary>
		/// Number of drags currently begun; only the first one moves the lever, and later ones just
		/// count down on release.
		/// </summary>
		private int touchNum;
		/// <summary>
		/// Accumulated pull in pointer units; positive means the lever is pulled, and values are
		/// clamped to 0..POINTER_DRAG_MAX_DISTANCE when normalised.
		/// </summary>
		private float dragDistance;
		private float FlickYStartPosition { get; set; }
		private float FlickYCurrentPosition;
		private bool leverReturn;

		public static readonly string DATA_KEY_GACHA_TYPE = "gacha_type";
		public static readonly string DATA_KEY_GACHA_MODEL = "gacha_model";
		public static readonly string DATA_KEY_DETAIL = "gacha_detail";
		public static readonly string DATA_KEY_GACHA_RESUTL_DTO = "gacha_result_dto";
		public static readonly string DATA_KEY_GACHA_BEFORE_IDS = "gacha_before_ids";

		private static readonly string ANIM_TAG_SCENE1 = "scene1";
		private static readonly string ANIM_TAG_SCENE2 = "scene2";
		private static readonly string ANIM_TAG_SCENE2ACTION = "scene2Action";
		private static readonly string ANIM_TAG_SCENE3 = "scene3";
		private static readonly string ANIM_TAG_SCENE4 = "scene4";
		private static readonly string ANIM_TAG_AGAIN_OR_END = "AgainOrEnd";
		private static readonly string ANIM_TAG_SKIP = "skip";
		/// <summary>
		/// Pull at which the lever counts as fully down, e.g. a dragDistance of 2000 gives 0.5.
		/// </summary>
		private static readonly float POINTER_DRAG_MAX_DISTANCE = 4000;
		/// <summary>
		/// Subtracted from dragDistance on every update while the lever springs back; from the full
		/// 4000 it takes 20 updates.
		/// </summary>
		private static readonly float LEVER_RETURN_SPEED_FACTOR = 200f;

		public override PageType PageType { get { return PageType.GachaEffect; } }
		public override BGMType BGMType { get { return BGMType.Gacha; } }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="data">他画面からの情報</param>
		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.Hide();

			this.sourceData = data;
			// Both casts throw if the caller left out the key or stored another type.
			GachaResultDTO gachaResultDTO = (GachaResultDTO)data[DATA_KEY_GACHA_RESUTL_DTO];
			int[] gachaBeforeIds = (int[])data[DATA_KEY_GACHA_BEFORE_IDS];
			this.model = new GachaEffectModel(gachaResultDTO.Units, gachaBeforeIds);
			this.disposables = new CompositeDisposable();
			this.leverDisposable = new CompositeDisposable();

			this.touchNum = 0;
			this.dragDistance = 0;
			this.FlickYStartPosition = 0;
			this.FlickYCurrentPosition = 0;

			this.leverTypeCache = gachaResultDTO.LeverType;
			this.effectTypeCache = gachaResultDTO.EffectType;

			// チュートリアルは画面遷移しないため、キャッシュによるダウンロード抑止
			var isTutoarial = false;
			// `as` yields null for any other model type, so the download progress bar is hidden
			// only for a NormalGachaModel flagged as tutorial.
			var normalGachaModel = data[DATA_KEY_GACHA_MODEL] as NormalGachaModel;
			if (normalGachaModel != null)
			{
				isTutoarial = normalGachaModel.IsTutorial;
			}
			Loading.Instance.Show(LoadingType.Mini);
			Loading.Instance.SetActiveDownloadProgress(!isTutoarial);
			this.view = GachaEffectView.Create();
			SharedMonoBehaviour.Instance.StartCoroutine(this.MakeView(isTutoarial));
		}

		/// <summary>
		/// ViewコンポーネントのAttachとInitViewResourcesの準備が整ったら以降の処理を行うコールバック
		/// </summary>
		private System.Collections.IEnumerator MakeView(bool isTutoarial)
		{
			// The model index is still 0 here, so the first unit's effect type is used.
			var initViewStream = view.InitView(this.leverTypeCache, this.effectTypeCache, this.model.GetCurrentUnitEffectType(), isTutoarial);
			//キュアシートの準備
			string[] cueSheetNames = this.model.GetCueSheetNames();
			if (!cueSheetNames.IsNullOrNotAny())
			{
				// The result is 0.9 of view progress plus 0.1 of cue-sheet progress, e.g. 1 and
				// 0.5 give 0.95. CombineLatest emits nothing until both streams have emitted once.
				initViewStream = initViewStream.CombineLatest(SoundManager.Instance.DownLoadAndRegisterCueSheets(cueSheetNames, false), (p1, p2) => (p1 * 1.8f + p2 * 0.2f) / 2);
			}
			initViewStream = initViewStream.Do(progress => Loading.Instance.SetDownloadProgress(progress));

			// The coroutine resumes only when the combined stream completes.
			yield return initViewStream.ToYieldInstruction();
			
			//擬似状態遷移フック
			foreach (ObservableStateMachineTrigger trigger in view.triggers)
			{
				// The hooks are attached before the "Start" trigger below, so the first animator
				// state entry is not missed.
				trigger.OnStateEnterAsObservable().Subscribe(info => this.EnterState(info.StateInfo)).AddTo(this.disposables);
				trigger.OnStateExitAsObservable().Subscribe(info => this.ExitState(info.StateInfo)).AddTo(this.disposables);
			}

			//次の画面に進むボタン
			this.view.OnClickResultBtn.Subscribe(_ =>
			{
				view.TriggerTapWithGuard();
			}).AddTo(this.disposables);

			//スキップボタンのスネア
			view.skipBtn.OnClickAsObservable().Subscribe(_ =>
			{
				// Passes the current state so the view can clear whatever the still screen is
				// showing at that moment.
				view.ResetStillUI(model.CurrentState);
				view.SkipFadeOut();
				view.SetScene4Route(0);
				view.SetTrigger("SkipStart");
			}).AddTo(this.disposables);

			view.SetTrigger("Start");
			Loading.Instance.Hide();
		}

		/// <summary>
		/// 演出挑戦ギプスタートアニメーション
		/// </summary>
		/// <returns>The anticipating.</returns>
		/// <param name="observer">Observer.</param>
		private System.Collections.IEnumerator StartAnticipating(System.IObserver<float> observer)
		{
			// Adds 0.02 per frame, reaching 1 after about 50 frames, then completes the observer.
			var progress = 0f;
			while (true)
			{
				yield return null;
				progress += 0.020f;
				observer.OnNext(progress);
				if (progress >= 1f)
				{
					break;
				}
			}
			observer.OnCompleted();
		}

		/// <summary>
		/// キュアシートダウンロード開始
		/// </summary>
		/// <returns>The anticipating.</returns>
		/// <param name="observer">Observer.</param>
		private System.Collections.IEnumerator StartCueSheetNamesDownload(System.IObserver<float> observer)
		{
			// Same fixed-step progress as StartAnticipating: 0.02 per frame until 1.
			var progress = 0f;
			while (true)
			{
				yield return null;
				progress += 0.020f;
				observer.OnNext(progress);
				if (progress >= 1f)
				{
					break;
				}
			}
			observer.OnCompleted();
		}

		/// <summary>
		/// AnimatorStateにアタッチされているスクリプトのOnStateEnter()から処理
		/// </summary>
		/// <param name="stateInfo">AnimatorState</param>
		public void EnterState(AnimatorStateInfo stateInfo)
		{
			// State numbers: scene1 → 2, scene2 → 3, scene3 → 4, scene4 → 5, AgainOrEnd → 7, skip
			// → 9 (which also sets IsSkip), End → 10.
			if (stateInfo.IsTag(ANIM_TAG_SCENE1))
			{
				//ガチャ演出開始前//
				model.SetState(2);
			}
			else if (stateInfo.IsTag(ANIM_TAG_SCENE2))
			{
				//演出開始//
				model.SetState(3);
				// Lets the drag filters below pass input until the first release.
				this.leverReturn = false;
				//通常ガチャ演出の作成
				this.view.InstantiateGachaStartUI();

				//フリック//
				this.view.OnBeginDragAsObservable.Where(d => !this.leverReturn).Subscribe(d =>
				{
					this.touchNum++;
					//指が動かない毎同じ値を取るので、遷移したら保持しておく
					if (this.touchNum == 1)
					{
						// Only the first finger's y is recorded as the drag origin, and the pull
						// is reset.
						this.FlickYStartPosition = d.y;
						this.FlickYCurrentPosition = d.y;
						this.dragDistance = 0;
					}
				}).AddTo(this.leverDisposable);
				this.view.OnDragAsObservable.Where(d => !this.leverReturn).Subscribe(d =>
				{
					//リージョン内で沢山指を使わない様に対策
					if (this.touchNum == 1)
					{
						// Moving the pointer down (y shrinking) increases the pull, e.g. y going
						// from 900 to 500 adds 400, which normalises to 0.1.
						this.dragDistance += this.FlickYCurrentPosition - d.y;
						this.FlickYCurrentPosition = d.y;

						var normarizedDistance = 0f;
						if (this.dragDistance <= 0)
						{
							normarizedDistance = 0f;
						}
						else if (this.dragDistance > POINTER_DRAG_MAX_DISTANCE)
						{
							normarizedDistance = 1.0f;
						}
						else
						{
							normarizedDistance = this.dragDistance / POINTER_DRAG_MAX_DISTANCE;
						}

						this.view.SetLeverGroupTransform(normarizedDistance);
					}
				}).AddTo(this.leverDisposable);
				this.view.OnEndDragAsObservable.Where(d => !this.leverReturn).Subscribe(d =>
				{
					//リージョン内で沢山指を使わない様に対策
					if (this.touchNum == 1)
					{
						//離した瞬間の、下がってく演出用に一時的に記録
						this.leverReturn = true;

						this.FlickYStartPosition = 0f;
						this.FlickYCurrentPosition = 0f;
						this.touchNum = 0;

					}
					else if (this.touchNum > 1)
					{
						// A second finger lifting only lowers the count, so the first finger's
						// drag keeps control.
						this.touchNum--;
					}
				}).AddTo(this.leverDisposable);

				//指を離した時　下がってるレバーが元の位置に戻る演出
				this.view.OnUpdateEveryTime.Where(_ => this.leverReturn).Subscribe(_ =>
				{
					// E.g. a pull of 1000 drops by 200 per update and reaches 0 on the fifth,
					// which sets the lever to 0 and stops the return.
					this.dragDistance -= LEVER_RETURN_SPEED_FACTOR;
					var normarizedDistance = 0f;
					if (this.dragDistance <= 0)
					{
						this.leverReturn = false;
					}
					else
					{
						normarizedDistance = this.dragDistance / POINTER_DRAG_MAX_DISTANCE;
					}
					this.view.SetLeverGroupTransform(normarizedDistance);

				}).AddTo(this.leverDisposable);

				this.view.SetActiveAnimStartBtn(true);
			}
			else if (stateInfo.IsTag(ANIM_TAG_SCENE2ACTION))
			{
				// Ends all lever subscriptions once the pull animation has taken over.
				leverDisposable.Dispose();
			}
			else if (stateInfo.IsTag(ANIM_TAG_SCENE3))
			{
				this.view.SetActiveAnimStartBtn(false);
				//演出スキップ時に到達
				this.model.SetState(4);

				//演出スキップボタンのアクティブ
				view.SetActiveSkipBtn(true);
			}
			else if (stateInfo.IsTag(ANIM_TAG_SCENE4))
			{
				//キャラクター表示
				this.model.SetState(5);
				if (view.screenFade != null)
				{
					//StateSceneでも行うが、何かLoopでないStateのフックから起きている様なので保険
					view.SkipFadeIn();
				}

				// IsCurrentUnitNew also records the unit as seen, so a second copy of the same
				// unit later in this draw is shown as not new.
				var isNew = this.model.IsCurrentUnitNew();

				//NEWだった場合はスキップボタン非アクティブ
				this.view.SetActiveSkipBtn(!isNew);

				var unitID = this.model.GetCurrentUnitID();
				var unitMaster = Jallalio.Master.Unit.Get(unitID);

				this.view.SetStillInfoStruct(
					this.model.GetCurrentUnitRarity(),
					unitMaster.unit_id,
					unitMaster.character_id,
					unitMaster.nickname,
					unitMaster.style,
					this.model.IsSkip,
					isNew,
					unitMaster.gacha_words
				);
			}
			else if (stateInfo.IsTag(ANIM_TAG_AGAIN_OR_END))
			{
				//残りガチャの表示 → 「おわり」の表示
				this.model.SetState(7);
				this.SetAgainOrEnd();
			}
			else if (stateInfo.IsTag(ANIM_TAG_SKIP))
			{
				//スキップ
				this.model.SetState(9);
				// SkipState keeps the units from the current index onward, the first of each unit
				// id, and only those still new; it returns the first one's effect type, or 0 when
				// none is left.
				var nextScene = this.model.SkipState();

				// With nothing left to show, jump to "End" so the player is not stuck in the skip
				// state.
				if (nextScene == 0)
				{
					//スキップ先が選択できなかったら論理ミスだが、そのままにすると、戻れなくなくなるので強制的に離脱可能にする
					view.SetTrigger("End");
				}

				view.SetScene4Route(nextScene);
				view.SetActiveSkipBtn(false);
				view.StopGachaSE();
			}
			else if (stateInfo.IsName("End"))
			{
				this.model.SetState(10);
				GoToResult();
			}
		}

		/// <summary>
		/// AnimatorStateにアタッチされているスクリプトのOnStateExit()から処理
		/// </summary>
		/// <param name="stateInfo">AnimatorState</param>
		public void ExitState(AnimatorStateInfo stateInfo)
		{
		}

		/// <summary>
		/// 残りのユニットがある場合は次のユニットの演出を準備し、なければドアの演出を初期値に戻す
		/// </summary>
		private void SetAgainOrEnd()
		{
			// True while the index is below UnitCount - 1, e.g. with 10 units it is false once the
			// index reaches 9.
			if (this.model.ExistRemainingUnits())
			{
				this.model.IncreaseCurrentUnitIndex();
				this.view.SetScene4Route(this.model.GetCurrentUnitEffectType());
				this.view.ResetStillUI(0); //Still画面のお掃除
				this.view.ResetScene4(); //Scene4シーンを演出状態に戻す
				this.view.SetActiveResultBtn(false); //決定ボタンを非アクティブ
				this.view.SetDoorAction(); //Bg（ドアキャラ）の演出を行う
			} else {
				//ドアキャラを非表示にするため演出パラメータを初期値に戻す
				this.view.ResetDoorAction();
			}
			this.view.StopGachaSE();
			// The trigger fires in both branches; the route and door parameters set above decide
			// where the animator goes.
			this.view.SetTrigger("NextRouteSet");
		}

		/// <summary>
		/// 演出終了と同時に最終結果画面に遷移する
		/// </summary>
		private void GoToResult()
		{
			var args = new Dictionary<string, object>();
			args.Add("gacha_type", sourceData[DATA_KEY_GACHA_TYPE]);
			args.Add("gacha_model", sourceData[DATA_KEY_GACHA_MODEL]);
			args.Add("gacha_detail", sourceData[DATA_KEY_DETAIL]);
			// The result page receives the DTO under the key "gacha_result", not under
			// DATA_KEY_GACHA_RESUTL_DTO.
			args.Add("gacha_result", sourceData[DATA_KEY_GACHA_RESUTL_DTO]);
			HomePresenter.Instance.ChangePage(PageType.GachaResult, args, false, false, true);
		}
		
		/// <summary>
		/// 画面を閉じる時にColseの前に実行される
		/// </summary>
		/// <param name="destination">次のページの種別</param>
		public override void Close(PageType destination)
		{
			base.Close(destination);
			// The view is destroyed before the subscriptions are disposed, and the references are
			// cleared afterwards.
			UnityEngine.Object.Destroy(this.view.gameObject);
			this.Dispose();
			this.model = null;
			this.view = null;
		}		

		/// <summary>
		/// リソースを手動で開放する
		/// </summary>
		public void Dispose()
		{
			// disposables is created only in Open, so this guards a Dispose made before Open.
			if (this.disposables != null)
			{
				this.disposables.Dispose();
			}
		}
	}
}
