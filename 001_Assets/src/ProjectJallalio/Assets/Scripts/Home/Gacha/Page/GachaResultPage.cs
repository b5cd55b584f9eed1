/*
 * Shows the result of a gacha draw and then takes the player through follow-up popups. Open reads
 * the gacha type, result, gacha model and detail model from the data dictionary, builds the view,
 * and branches to a tutorial, normal or step-up setup. Each setup fills a per-type model, wires
 * the view's buttons into one CompositeDisposable and starts an animation coroutine on the view.
 * The coroutine blocks touches during the replacement animation, then opens the replacement popup
 * and, outside the tutorial, the bonus popup, waiting for each to close before it shows the OK and
 * again buttons. Close disposes the subscriptions and destroys the view.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UniRx; using Jallalio.UI;
using Jallalio.Home.Gacha.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.UnitSettings;

namespace Jallalio.Home.Gacha
{
	/// <summary>
	/// ガチャ結果詳細画面
	/// </summary>
	public class GachaResultPage : PageBase, IDisposable
	{
		/// <summary>
		/// These are the keys of the dictionary passed to Open. All four must be present and hold
		/// the types that Open's branch casts to, or the lookup or cast throws.
		/// </summary>
		public const string DATA_KEY_GACHA_TYPE					= "gacha_type";
		public const string DATA_KEY_GACHA_RESULT				= "gacha_result";
		public const string DATA_KEY_GACHA_MODEL				= "gacha_model";
		public const string DATA_KEY_DETAIL						= "gacha_detail";

		/// <summary>
		/// Both popups are created on first use and then kept for later draws; the bonus and
		/// replacement popups are separate instances, each with its own close callback.
		/// </summary>
		private GachaResultItemPopup gachaOmakePopup;
		public GachaResultItemPopup GachaOmakePopup
		{
			get
			{
				if (this.gachaOmakePopup == null)
					this.gachaOmakePopup = GachaResultItemPopup.Create();

				return this.gachaOmakePopup;
			}
		}
		private GachaResultItemPopup gachaReplacePopup;
		public GachaResultItemPopup GachaReplacePopup
		{
			get
			{
				if (this.gachaReplacePopup == null)
					this.gachaReplacePopup = GachaResultItemPopup.Create();

				return gachaReplacePopup;
			}
		}

		/// <summary>
		/// Holds every button subscription made by the Open branches; a new composite is made on
		/// each Open and disposed in Dispose.
		/// </summary>
		CompositeDisposable disposables;
		GachaResultPageView view;
		NormalGachaExecuter normalGachaExecuter = null;
		StepupGachaExecuter stepupGachaExecuter = null;
		GachaResultPageModelForNormalGacha modelForNormalGacha = null;
		GachaResultPageModelForStepupGacha modelForStepupGacha = null;

		Coroutine animCoroutine = null;

		UnitDetailOverlayPage unitDetailOverlayPage = null;

		public override PageType PageType { get { return PageType.GachaResult; } }
		public override BGMType BGMType { get { return BGMType.Gacha; } }

		/// <summary>
		/// 初回準備処理
		/// </summary>
		public override IObservable<Unit> Prepare(System.Collections.Generic.Dictionary<string, object> data)
		{
			return base.Prepare(data);
		}

		/// <summary>
		/// 開いた時の処理
		/// </summary>
		public override void Open(System.Collections.Generic.Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back);
            AccordionMenuPresenter.Instance.SetActive(true);
            // Subscriptions from a previous Open are disposed before the new set is made, so a
            // button never fires its handler twice.
            this.disposables.DisposeSafe();
			this.disposables = new CompositeDisposable();
			
			this.view = GachaResultPageView.Create();
			this.view.SetActive(true);

			// A missing key throws KeyNotFoundException and a value of the wrong type throws
			// InvalidCastException. Any type other than Normal or StepUp throws
			// NotImplementedException.
			GachaType gachaType = (GachaType)data[DATA_KEY_GACHA_TYPE];

			if (gachaType == GachaType.Normal)
			{
				// A normal draw flagged as tutorial takes the tutorial path, which ends the
				// tutorial instead of offering another draw.
				bool isTutorial = ((NormalGachaModel)data[DATA_KEY_GACHA_MODEL]).IsTutorial;

				if (isTutorial)
				{
					this.OpenForTutorialGacha(data);
				}
				else
				{
					this.OpenForNormalGacha(data);
				}
			}
			else if (gachaType == GachaType.StepUp)
			{
				this.OpenForStepupGacha(data);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// 表示処理(チュートリアル完了スキップ)
		/// </summary>
		private void OpenForTutorialGacha(System.Collections.Generic.Dictionary<string, object> data)
		{
			this.modelForNormalGacha = new GachaResultPageModelForNormalGacha();
			this.modelForNormalGacha.Result = (GachaResultDTO)data[DATA_KEY_GACHA_RESULT];
			this.modelForNormalGacha.GachaModel = (NormalGachaModel)data[DATA_KEY_GACHA_MODEL];
			this.modelForNormalGacha.DetailModel = (NormalGachaDetailModel)data[DATA_KEY_DETAIL];

			this.normalGachaExecuter = new NormalGachaExecuter();

			// The header is filled and then hidden, and the common header and menu that Open just
			// showed are turned off again.
			this.view.header.UpdateHeader(this.modelForNormalGacha.GachaModel);

			this.view.header.SetActive(false);

			this.view.SetUnits(this.modelForNormalGacha.Result.Units);

			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.None);
			AccordionMenuPresenter.Instance.SetActive(false);
			this.view.SetActiveOKButton(true);
			// 現状は有効ガチャしかチュートリアルは選択しない
			// 再度連続引きできる形も可能だが、時短スキップのため非表示にしておく
			this.view.SetActiveAgainButton(false);
			this.view.SetTextOKButton("チュートリアル終了");

			// OK records tutorial completion and changes to the top page instead of going back.
			this.view.OnClickOK
				.Subscribe(_ =>
				{
					AppsflyerManager.Instance.TrackTutorialComplete();
					HomePresenter.Instance.ChangePage(new TransitionData(PageType.Top));
				})
				.AddTo(this.disposables);
			this.view.OnClickResultIcon
				.Subscribe(id =>
				{
					this.OpenUnitDetailOverlayPage(id);
				})
				.AddTo(this.disposables);

			// The coroutine runs on the view, so destroying the view in Close also stops it.
			this.view.StartCoroutine(AnimationCoroutineForTutorialGacha(this.modelForNormalGacha.DetailModel, this.modelForNormalGacha.Result));
		}


		/// <summary>
		/// チュートリアル用のアニメーションCoroutine
		/// </summary>
		private IEnumerator AnimationCoroutineForTutorialGacha(NormalGachaDetailModel detailModel, GachaResultDTO result)
		{
			// Touches stay blocked and the buttons and counter stay hidden until the animation
			// ends. The tutorial path opens only the replacement popup, never the bonus one, and
			// it never shows the again button.
			TouchGuard.Instance.Show();
			this.view.SetActiveOKButton(false);
			this.view.SetActiveAgainButton(false);
			this.view.SetActiveNextStepCount(false);
			this.view.SetActiveExecuteCountLeft(false);

			// 被りが行われたことを強調するガチャアニメーション
			if (result.Units.Any(u => u.IsReplaced))
			{
				// The replacement animation gets 2 seconds, and only when at least one unit was
				// replaced.
				this.view.StartReplaceAnimation();
				yield return new WaitForSeconds(2f);
			}

			// おまけ・被りが存在し、ポップアップを表示するときは、演出終了表示の宣言を発生させる
			bool existReplace = result.Units.Any(u => u.IsReplaced);
			// When a popup follows, touches stay blocked for one more second before it opens.
			if (existReplace)
			{
				yield return new WaitForSeconds(1f);
				// 常時表示される演出をここで非表示にしておく
				TouchGuard.Instance.Hide();
			}
			else
			{
				TouchGuard.Instance.Hide();
			}


			// それぞれポップアップを表示してそれぞれ購読をする
			bool replacePopupClosed = false;
			if (existReplace)
			{
				// The replaced resources of all replaced units are flattened into one list. The
				// popup's close callback sets the flag that the loop below checks once per frame.
				this.OpenReplacePopup(result.Units.Where(u => u.IsReplaced).SelectMany(u => u.ReplacedResources), () =>
				{
					replacePopupClosed = true;
				});
			}
			else
			{
				replacePopupClosed = true;
			}

			// 全部終わるまで待つ
			while (replacePopupClosed == false) yield return null;

			// Reached only after the loop sees the flag set; if the popup is never closed, the OK
			// button never appears.
			this.view.SetActiveOKButton(true);
		}


		/// <summary>
		/// 表示処理(通常)
		/// </summary>
		private void OpenForNormalGacha(System.Collections.Generic.Dictionary<string, object> data)
		{
			this.modelForNormalGacha = new GachaResultPageModelForNormalGacha();
			this.modelForNormalGacha.Result = (GachaResultDTO)data[DATA_KEY_GACHA_RESULT];
			this.modelForNormalGacha.GachaModel = (NormalGachaModel)data[DATA_KEY_GACHA_MODEL];
			this.modelForNormalGacha.DetailModel = (NormalGachaDetailModel)data[DATA_KEY_DETAIL];

			this.normalGachaExecuter = new NormalGachaExecuter();

			this.view.header.UpdateHeader(this.modelForNormalGacha.GachaModel);

			this.view.SetUnits(this.modelForNormalGacha.Result.Units);

			// OKボタンをガチャへ戻るに入れ替える
			this.view.SetTextOKButton("btn_to_gacha".GetWord());
			// OK steps back one page through BackManager.
			this.view.OnClickOK
				.Subscribe(_ =>
				{
					// おまけをガチャ結果にて表示するようにしたため、GachaTopに戻ってもしょうがないため、一つ前へと戻すように変更
					BackManager.Back();
				})
				.AddTo(this.disposables);
			// もう一回引く
			this.view.OnClickAgain
				.Subscribe(_ =>
				{
					// Again draws once more with the same gacha and detail models held for this
					// result.
					this.normalGachaExecuter.TryExecute(this.modelForNormalGacha.GachaModel, this.modelForNormalGacha.DetailModel);
				})
				.AddTo(this.disposables);
			this.view.OnClickResultIcon
				.Subscribe(id =>
				{
					this.OpenUnitDetailOverlayPage(id);
				})
				.AddTo(this.disposables);

			this.view.StartCoroutine(AnimationCoroutineForNormalGacha(this.modelForNormalGacha.DetailModel, this.modelForNormalGacha.Result));
		}

		/// <summary>
		/// 通常ガチャ用のアニメーションCoroutine
		/// </summary>
		private IEnumerator AnimationCoroutineForNormalGacha(NormalGachaDetailModel detailModel, GachaResultDTO result)
		{
			// Hides the OK button, the again button and the step counter; the limit counter is set
			// only at the end of this coroutine.
			TouchGuard.Instance.Show();
			this.view.SetActiveOKButton(false);
			this.view.SetActiveAgainButton(false);
			this.view.SetActiveNextStepCount(false);

			// 被りが行われたことを強調するガチャアニメーション
			if (result.Units.Any(u => u.IsReplaced))
			{
				this.view.StartReplaceAnimation();
				yield return new WaitForSeconds(2f);
			}

			// おまけ・被りが存在し、ポップアップを表示するときは、演出終了表示の宣言を発生させる
			bool existOmake = result.Omakes.Any();
			bool existReplace = result.Units.Any(u => u.IsReplaced);
			// The one-second wait and touch block apply if either popup will follow; with neither,
			// touches are released at once.
			if (existOmake || existReplace)
			{
				yield return new WaitForSeconds(1f);
				// 常時表示される演出をここで非表示にしておく
				TouchGuard.Instance.Hide();
			}
			else
			{
				TouchGuard.Instance.Hide();
			}


			// それぞれポップアップを表示してそれぞれ購読をする
			bool replacePopupClosed = false;
			if (existReplace)
			{
				this.OpenReplacePopup(result.Units.Where(u => u.IsReplaced).SelectMany(u => u.ReplacedResources), () =>
				{
					replacePopupClosed = true;
				});
			}
			else
			{
				replacePopupClosed = true;
			}

			// 全部終わるまで待つ
			while (replacePopupClosed == false) yield return null;

			// The bonus popup opens only after the replacement popup has closed, so the two never
			// show at the same time.
			bool omakePopupClosed = false;
			if (existOmake)
			{
				this.OpenOmakePopup(result.Omakes, () =>
				{
					omakePopupClosed = true;
				});
			}
			else
			{
				omakePopupClosed = true;
			}

			// 全部終わるまで待つ
			while (omakePopupClosed == false) yield return null;

			this.view.SetActiveOKButton(true);
			this.view.SetActiveAgainButton(true);

			// もう一回引くは有効にするかどうかを判定する
			bool enableAgain = true;
			// 全体回数実行数に達している場合は完全に無効
			if (detailModel.OneDayFlag)
			{
				// OneDayFlag greys out again whatever the execution count is.
				enableAgain = false;
			}
			// 実行上限回数に達している場合は完全に無効
			if (detailModel.ExecutionLimit != 0 && detailModel.ExecutionLimit <= detailModel.UserExecutionCount)
			{
				enableAgain = false;
			}

			this.view.SetGrayoutAgainButton(!enableAgain);
			// An ExecutionLimit of 0 skips the limit check and hides the counter. With a limit of
			// 10 and 7 used, again stays enabled and 3 is shown; with 10 used, it is greyed out
			// and the counter is hidden.
			this.view.SetActiveExecuteCountLeft(detailModel.ExecutionLimit != 0 && enableAgain, detailModel.ExecutionLimit - detailModel.UserExecutionCount);
		}


		/// <summary>
		/// 表示処理(ステップアップ)
		/// </summary>
		private void OpenForStepupGacha(System.Collections.Generic.Dictionary<string, object> data)
		{
			this.modelForStepupGacha = new GachaResultPageModelForStepupGacha();
			this.modelForStepupGacha.Result = (GachaResultDTO)data[DATA_KEY_GACHA_RESULT];
			this.modelForStepupGacha.GachaModel = (StepupGachaModel)data[DATA_KEY_GACHA_MODEL];
			this.modelForStepupGacha.DetailModel = (StepupGachaDetailModel)data[DATA_KEY_DETAIL];

			this.stepupGachaExecuter = new StepupGachaExecuter();

			this.view.header.UpdateHeader(this.modelForStepupGacha.GachaModel);

			this.view.SetUnits(this.modelForStepupGacha.Result.Units);

			this.view.OnClickOK
				.Subscribe(_ =>
				{
					BackManager.Back();
				})
				.AddTo(this.disposables);
			this.view.OnClickAgain
				.Subscribe(_ =>
				{
					this.stepupGachaExecuter.TryExecute(this.modelForStepupGacha.GachaModel, this.modelForStepupGacha.DetailModel);
				})
				.AddTo(this.disposables);
			this.view.OnClickResultIcon
				.Subscribe(id =>
				{
					this.OpenUnitDetailOverlayPage(id);
				})
				.AddTo(this.disposables);

			this.view.StartCoroutine(AnimationCoroutineForStepupGacha(this.modelForStepupGacha.GachaModel, this.modelForStepupGacha.DetailModel, this.modelForStepupGacha.Result));
		}

		/// <summary>
		/// ステップアップガチャ用のアニメーションCoroutine
		/// </summary>
		private IEnumerator AnimationCoroutineForStepupGacha(StepupGachaModel gachaModel, StepupGachaDetailModel detailModel, GachaResultDTO result)
		{
			TouchGuard.Instance.Show();
			this.view.SetActiveOKButton(false);
			this.view.SetActiveAgainButton(false);
			this.view.SetActiveNextStepCount(false);

			// 被りが行われたことを強調するガチャアニメーション
			if (result.Units.Any(u => u.IsReplaced))
			{
				this.view.StartReplaceAnimation();
				yield return new WaitForSeconds(2f);
			}

			// おまけ・被りが存在し、ポップアップを表示するときは、演出終了表示の宣言を発生させる
			bool existOmake = result.Omakes.Any();
			bool existReplace = result.Units.Any(u => u.IsReplaced);
			if (existOmake || existReplace)
			{
				yield return new WaitForSeconds(1f);
				// 常時表示される演出をここで非表示にしておく
				TouchGuard.Instance.Hide();
			}
			else
			{
				TouchGuard.Instance.Hide();
			}

			// それぞれポップアップを表示してそれぞれ購読をする
			bool replacePopupClosed = false;
			if (existReplace)
			{
				this.OpenReplacePopup(result.Units.Where(u => u.IsReplaced).SelectMany(u => u.ReplacedResources), () =>
				{
					replacePopupClosed = true;
				});
			}
			else
			{
				replacePopupClosed = true;
			}

			// 全部終わるまで待つ
			while (replacePopupClosed == false) yield return null;

			bool omakePopupClosed = false;
			if (existOmake)
			{
				this.OpenOmakePopup(result.Omakes, () =>
				{
					omakePopupClosed = true;
				});
			}
			else
			{
				omakePopupClosed = true;
			}

			// 全部終わるまで待つ
			while (omakePopupClosed == false) yield return null;

			this.view.SetActiveOKButton(true);

			// とりあえず、現状お手軽にステップアップガチャを実現するため次ステップ情報が存在すれば押下できるボタンにしている
			bool enableAgain;
			// 次ステップが自分のstepと一致していなければ、次ステップのボタンを押下できなくする
			enableAgain = gachaModel.NextDetail != null ? detailModel.Step == gachaModel.NextDetail.Step : false;

			// Again is always shown but is enabled only when the gacha's next detail has the same
			// step as this detail; with no next detail it is greyed out.
			this.view.SetActiveAgainButton(true);
			this.view.SetGrayoutAgainButton(!enableAgain);

			// もう一回引くの有効・無効の理由を出し分ける
			bool isLastLoop = detailModel.GachaModel.MaxLoop.HasValue ? (detailModel.GachaModel.MaxLoop.Value - 1) <= detailModel.GachaModel.UserLoopCount : false;
			bool isLastStep = detailModel.GachaModel.MaxStep == detailModel.Step;

			// On the last step of the last loop the label shows remaining executions, otherwise
			// remaining draws to the next step; for example, NextStepCount 10 minus
			// CurrentStepDrawCount 3 shows 7. Both calls write the same label, and it is hidden
			// when again is disabled.
			if (isLastStep && isLastLoop)
			{
				// ループ・ステップ数ともに最終ステップなら、実行回数を表示する
				this.view.SetActiveExecuteCountLeft(enableAgain, detailModel.NextStepCount - gachaModel.CurrentStepDrawCount);
			}
			else
			{
				// そうでなければ、次に引くべき回数を表示する
				this.view.SetActiveNextStepCount(enableAgain, detailModel.NextStepCount - gachaModel.CurrentStepDrawCount);
			}
		}

		/// <summary>
		/// The cached popup is filled before PopupManager opens it, so its texts, icons and
		/// callback are set before it shows.
		/// </summary>
		private void OpenOmakePopup(ResourcePair[] omakes, System.Action onclose)
		{
			this.GachaOmakePopup.SetForOmake(omakes, onclose);
			PopupManager.Open(this.GachaOmakePopup);
		}
		
		private void OpenReplacePopup(System.Collections.Generic.IEnumerable<ResourcePair> replaced, System.Action onClose)
		{
			this.GachaReplacePopup.SetForReplace(replaced, onClose);
			PopupManager.Open(this.GachaReplacePopup);
		}

		/// <summary>
		/// The overlay page is made once and reused. The result view is hidden while the overlay is
		/// open and shown again from the overlay's close callback.
		/// </summary>
		private void OpenUnitDetailOverlayPage(int unitId)
		{
			// 遅延を持って生成する
			if (this.unitDetailOverlayPage == null)
				this.unitDetailOverlayPage = new UnitDetailOverlayPage();

			// 最初は画面を非表示にしておく
			this.view.SetActive(false);

			this.unitDetailOverlayPage.Open(unitId, DetailType.Status, () =>
			{
				this.view.SetActive(true);
			});

		}

		/// <summary>
		/// 戻るスタック登録不要
		/// </summary>
		public override void RegisterToBackStack()
		{
			// 戻るスタック登録不要なため何もしない。
		}

		/// <summary>
		/// 閉じた時の処理
		/// </summary>
		public override void Close(PageType destination)
		{
			// Subscriptions are disposed first. Deactivating and destroying the view also stops
			// the coroutine running on it, and the view's OnDestroy disposes its icon list.
			base.Close(destination);
			this.Dispose();
			
            if (view != null)
			{
				view.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(view.gameObject);
				view = null;
			}
		}

		/// <summary>
		/// 解放処理
		/// </summary>
		public void Dispose()
		{
			// The null check lets a second call skip the composite that is already gone.
			if (this.disposables != null)
			{
				disposables.Dispose();
				disposables = null;
			}

			this.unitDetailOverlayPage.DisposeSafe();
		}
	}
}
