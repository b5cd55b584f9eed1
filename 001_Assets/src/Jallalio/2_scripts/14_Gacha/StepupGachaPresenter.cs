/*
 * Connects a step-up gacha model to its view on the gacha list page. OnSetup creates the executer,
 * reuses or creates the view, and fills in the term, texts, header and execute button. OnActive
 * subscribes, into activeDisposables, to model updates, which refresh the header and button. It
 * also subscribes to execute clicks, which go to the executer, and to the feature, rate and
 * step-detail buttons. Dispose releases the base, the executer and the overlay page.
 */
using System;
using System.Linq;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.Gacha.UI;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha
{
	public class StepupGachaPresenter : GachaPresenterBase
	{
		private StepupGachaModel model;
		private StepupGachaView view;
		private StepupGachaExecuter executer;
		private StepupDetailOverlayPage stepupDetailOverlayPage;

		public override IGachaModel Model
		{
			get
			{
				return this.model;
			}
		}

		public StepupGachaPresenter(StepupGachaModel model, GachaListPage gachaListPage) : base(gachaListPage)
		{
			this.model = model;
		}

		public override void OnSetup(Transform viewParent)
		{
			this.executer = new StepupGachaExecuter();
			if (this.view == null)
			{
				this.view = StepupGachaView.Create();
			}
			this.view.transform.SetParent(viewParent, false);
			this.view.SetActive(true);
			this.view.Init(this.model);
			this.view.gachaDetail.SetTerm(this.model.DispTerm, this.model.EndAt);
			this.view.gachaDetail.SetDeatail(this.model.Header, this.model.Description);
			this.gachaListPage.view.header.UpdateHeader(this.model);
			// The button shows as ended once loops reach MaxLoop. For example, MaxLoop 2 with
			// UserLoopCount 2 is ended, while a null MaxLoop never ends.
			bool isEnd = this.model.MaxLoop != null && this.model.MaxLoop.Value <= this.model.UserLoopCount;
			this.view.gachaDetail.SetExecuteButton(this.model.NextDetail, isEnd);
		}

		public override void OnActive()
		{
			base.OnActive();
			// StartWith runs the refresh once on subscribe as well as after each later Update.
			this.model.OnUpdate.StartWith(Unit.Default).Subscribe(delegate (Unit _)
			{
				this.gachaListPage.view.header.UpdateHeader(this.model);
				bool isEnd = this.model.MaxLoop != null && this.model.MaxLoop.Value <= this.model.UserLoopCount;
				this.view.gachaDetail.SetExecuteButton(this.model.NextDetail, isEnd);
			}).AddTo(this.activeDisposables);
			// ThrottleFirst ignores further clicks within 0.2 seconds of an accepted one, so a
			// double tap starts a single attempt.
			this.view.gachaDetail.OnClickExecute.ThrottleFirst(TimeSpan.FromSeconds(0.2)).Subscribe(delegate (StepupGachaDetailModel detail)
			{
				this.executer.TryExecute(this.model, detail);
			}).AddTo(this.activeDisposables);
			this.view.SetActiveFeatureDetailButton(this.model.Feature != null);
			(from _ in this.view.OnClickFeatureDetail.Select((Unit _) => this.model.Feature)
			where _ != null
			select _).Subscribe(delegate (GachaFeatureModel feature)
			{
				this.FeatureUnitDetailPopup.SetData(feature);
				PopupManager.Open(this.FeatureUnitDetailPopup);
			}).AddTo(this.activeDisposables);
			this.view.gachaDetail.OnClickGachaDetail.Subscribe(delegate (Unit _)
			{
				this.OpenRatePopup(this.model.GachaId);
			}).AddTo(this.activeDisposables);
			this.view.gachaDetail.OnClickStepDetail.Subscribe(delegate (Unit _)
			{
				// The overlay page is created on first use and reused after that.
				if (this.stepupDetailOverlayPage == null)
				{
					this.stepupDetailOverlayPage = new StepupDetailOverlayPage();
				}
				this.stepupDetailOverlayPage.Open(this.model.GachaId);
			}).AddTo(this.activeDisposables);
		}

		public override void Dispose()
		{
			base.Dispose();
			this.executer.DisposeSafe();
			this.stepupDetailOverlayPage.DisposeSafe();
		}
	}
}
