/*
 * Builds a step-up gacha from master rows and tracks the user's progress through its steps. The
 * constructor fills the fixed display and period fields and creates one StepupGachaDetailModel per
 * step. It then calls Update, which reads loop count, current step and last draw time from the
 * user row, falling back to defaults when that row is null. Update also picks NextDetail for the
 * current step and raises OnUpdate, which the presenter uses to redraw. Dispose releases every
 * detail and the subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Spy.Gacha;
using static Spy.Gacha.ResponseList.Types;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha.Model
{
	public class StepupGachaModel : IDisposable, IGachaModel
	{
		public int GachaId { get; private set; }

		public string Name { get; private set; }

		public string Header { get; private set; }

		public string Description { get; private set; }

		public int BackgroundId { get; private set; }

		public int Order { get; private set; }

		public DateTime? StartAt { get; private set; }

		public DateTime? EndAt { get; private set; }

		public bool DispTerm { get; private set; }

		public int EndOfTutorialFrom { get; private set; }

		public int MaxStep { get; private set; }

		public int? MaxLoop { get; private set; }

		public StepupGachaDetailModel[] Details { get; private set; }

		public StepupGachaDetailModel NextDetail { get; private set; }

		public GachaFeatureModel Feature { get; private set; }

		public int UserLoopCount { get; private set; }

		public int CurrentStep { get; private set; }

		public int CurrentStepDrawCount { get; private set; }

		public DateTime? LastDrawTime { get; private set; }

		private Subject<Unit> _onUpdate = new Subject<Unit>();

		public IObservable<Unit> OnUpdate
		{
			get
			{
				return this._onUpdate;
			}
		}

		public StepupGachaModel(MGacha mGacha, MGachaStepup mGachaStepup, IEnumerable<MGachaFeature> mGachaFeatures, IEnumerable<MGachaStepupDetail> mGachaStepupDetails, IEnumerable<MGachaStepupOmake> mGachaStepupOmakes, TUserGachaStepup tUserGachaStepup)
		{
			this.GachaId = mGacha.GachaId;
			this.Name = mGacha.Name;
			this.Header = mGacha.Header;
			this.Description = mGacha.Description;
			this.BackgroundId = mGacha.BackgroundId;
			this.Order = mGacha.Order;
			this.EndOfTutorialFrom = mGacha.EndOfTutorialFrom;
			// A master MaxLoop of 0 becomes null, and the executer and presenter skip the
			// loop-limit check on null.
			if (mGachaStepup.MaxLoop == 0)
			{
				this.MaxLoop = null;
			}
			else
			{
				this.MaxLoop = new int?(mGachaStepup.MaxLoop);
			}
			if (!string.IsNullOrEmpty(mGacha.StartAt))
			{
				this.StartAt = new DateTime?(DateTime.Parse(mGacha.StartAt));
			}
			// A nonzero EndOfTutorialFrom ends the gacha that many hours after the tutorial ended,
			// and the master EndAt is then ignored. For example, a tutorial ended at 10:00 with a
			// value of 48 gives 10:00 two days later. If the tutorial has not ended, EndAt stays
			// null.
			if (mGacha.EndOfTutorialFrom != 0)
			{
				if (LocalUser.Instance.UserTutorial.TutorialEndedAt != null)
				{
					this.EndAt = new DateTime?(LocalUser.Instance.UserTutorial.TutorialEndedAt.Value.AddHours((double)mGacha.EndOfTutorialFrom));
					Debug.Log("チュートリアル後ガチャ 終了時間 " + this.EndAt);
				}
			}
			else if (!string.IsNullOrEmpty(mGacha.EndAt))
			{
				this.EndAt = new DateTime?(DateTime.Parse(mGacha.EndAt));
			}
			this.DispTerm = (mGacha.DispTermFlag == 1);
			// Each detail receives only the bonus rows with its own step.
			this.Details = (from d in mGachaStepupDetails
			select new StepupGachaDetailModel(this, d, mGachaStepupOmakes.Where((MGachaStepupOmake o) => o.Step == d.Step))).ToArray<StepupGachaDetailModel>();
			// This needs at least one detail row, because Max throws on an empty sequence.
			this.MaxStep = this.Details.Max((StepupGachaDetailModel d) => d.Step);
			// More than one feature row is only logged, and the first row is used.
			if (mGachaFeatures.Count<MGachaFeature>() > 1)
			{
				Debug.LogError("StepUpのFeatureに2種類以上設定されている");
			}
			if (mGachaFeatures.Any<MGachaFeature>())
			{
				this.Feature = new GachaFeatureModel(mGachaFeatures.First<MGachaFeature>());
			}
			else
			{
				this.Feature = null;
			}
			// This must run after Details is built, because Update looks up NextDetail in it.
			this.Update(tUserGachaStepup);
		}

		public void Update(TUserGachaStepup tUserGachaStepup)
		{
			// With no user row, progress starts at step 1 with no loops, no draws and no draw
			// time.
			if (tUserGachaStepup == null)
			{
				this.UserLoopCount = 0;
				this.CurrentStep = 1;
				this.CurrentStepDrawCount = 0;
				this.LastDrawTime = null;
			}
			else
			{
				this.UserLoopCount = tUserGachaStepup.LoopCount;
				this.CurrentStep = tUserGachaStepup.Step;
				this.CurrentStepDrawCount = tUserGachaStepup.StepCount;
				this.LastDrawTime = null;
				if (!string.IsNullOrEmpty(tUserGachaStepup.UpdatedAt))
				{
					this.LastDrawTime = new DateTime?(DateTime.Parse(tUserGachaStepup.UpdatedAt));
				}
			}
			// NextDetail is null when no detail has a Step equal to CurrentStep.
			this.NextDetail = (from d in this.Details
			where d.Step == this.CurrentStep
			select d).FirstOrDefault<StepupGachaDetailModel>();
			// Raised after every field is set, so subscribers read a consistent state.
			this._onUpdate.OnNext(Unit.Default);
		}

		public void Dispose()
		{
			this.Details.ForEach(delegate (StepupGachaDetailModel d)
			{
				d.Dispose();
			});
			this._onUpdate.DisposeSafe();
		}
	}
}
