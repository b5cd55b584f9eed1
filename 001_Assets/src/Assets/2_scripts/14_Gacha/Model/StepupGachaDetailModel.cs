/*
 * One step of a step-up gacha: how many draws it gives, what it costs, its step number, the draw
 * count leading to the next step and its bonus rewards. Each value is copied from a master detail
 * row and the matching bonus rows into ResourcePair values. The object keeps a reference to the
 * StepupGachaModel that built it. Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Spy.Gacha.ResponseList.Types;

namespace Jallalio.Home.Gacha.Model
{
	public class StepupGachaDetailModel : IDisposable, IGachaDetailModel
	{
		public StepupGachaModel GachaModel { get; private set; }

		public int GachaId { get; private set; }

		public int DrawCount { get; protected set; }

		public ResourcePair NeedResource { get; private set; }

		public int Step { get; private set; }

		public int NextStepCount { get; private set; }

		public ResourcePair[] Omakes { get; private set; }

		public StepupGachaDetailModel(StepupGachaModel gachaModel, MGachaStepupDetail mGachaStepupDetail, IEnumerable<MGachaStepupOmake> mGachaStepupOmakes)
		{
			GachaModel = gachaModel;

			GachaId = mGachaStepupDetail.GachaId;
			DrawCount = mGachaStepupDetail.DrawCount;
			Step = mGachaStepupDetail.Step;
			NextStepCount = mGachaStepupDetail.NextStepCount;

			NeedResource = new ResourcePair
			{
				resource_type = (ResourceType)mGachaStepupDetail.ResourceType,
				resource_id = mGachaStepupDetail.ResourceId,
				resource_value_id = mGachaStepupDetail.ResourceValueId,
				amount = mGachaStepupDetail.Amount
			};
			// The caller passes the bonus rows to show; StepupGachaModel passes only rows whose
			// Step equals this detail's step.
			Omakes = mGachaStepupOmakes.Select(m => new ResourcePair
			{
				resource_type = (ResourceType)m.ResourceType,
				resource_id = m.ResourceId,
				resource_value_id = m.ResourceValueId,
				amount = m.Amount
			}).ToArray();
		}

		public void Dispose()
		{
		}
	}
}
