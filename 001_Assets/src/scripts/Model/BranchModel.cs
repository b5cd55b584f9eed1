/*
 * Decides whether a stage branch can be taken by comparing the team's summed Search parameter with
 * a required value, and records where success and failure lead. Set fills every field and starts a
 * 5-second selection timer. Finish zeroes that timer.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using UnityEngine;

using System;

namespace Jallalio.Quest.Model
{
    public class BranchModel
    {
        public ObscuredBool IsBranchable { get; private set; }
        public StageBranchDestination SuccessDestination { get; private set; }
        public ObscuredInt SuccessWaveId { get; private set; }
        public ObscuredInt FailedWaveId { get; private set; }

        public float SelectLimitTimer { get; set; }

        public BranchModel()
        {
            
        }

        /// <summary>
        /// Sums ParameterType.Search over every buddy in ActorManager's MyActors. For example,
        /// buddies with 12 and 9 against needSearchValue 20 give 21, so IsBranchable is true. An
        /// undefined destination value logs an error and falls back to Up.
        /// </summary>
        public void Set(int needSearchValue, int successDestination, int successWaveId, int failedWaveId)
        {
            var totalSearchValue = 0;
            ActorManager.Instance.MyActors.Buddys.Values.ForEach(buddy => totalSearchValue += buddy.GetTotalParamenter(ParameterType.Search));

            IsBranchable = totalSearchValue >= needSearchValue;
            if (Enum.IsDefined(typeof(StageBranchDestination), successDestination))
            {
                SuccessDestination = (StageBranchDestination)successDestination;
            }
            else
            {
                UnityEngine.Debug.LogError("分岐方向の設定がされていない.");
                SuccessDestination = StageBranchDestination.Up;
            }
            SuccessWaveId = successWaveId;
            FailedWaveId = failedWaveId;

            SelectLimitTimer = 5f;
        }

        public void Finish()
        {
            SelectLimitTimer = 0;
        }
    }
}
