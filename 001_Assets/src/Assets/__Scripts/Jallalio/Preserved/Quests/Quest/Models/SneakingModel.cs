/*
 * Tracks one sneaking gimmick. Set works out how long a release takes and how long the player may
 * take, and Finish reports success or failure to OnFinish subscribers. The release time comes from
 * the player's buddies' total Search parameter, matched against value ranges in master data, plus
 * a random spread. ReleaseTimer and IsReleasedByItem are reset on each Set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using Jallalio.Master;
using System;
using UnityEngine;

namespace Jallalio.Quest.Model
{
    public class SneakingModel: IDisposable
    {
        public ObscuredFloatReactiveProperty ReleaseTimer { get; } = new ObscuredFloatReactiveProperty();
        public Master.QuestGimmick QuestGimmick { get; private set; }

        public QuestGimmickDetail QuestGimmickDetail { get; private set; }

        public QuestGimmickNeedValue[] QuestGimmickNeedValues { get; private set; }

        private Subject<bool> onFinish = new Subject<bool>();
        public IObservable<bool> OnFinish { get { return onFinish; } }

        public ObscuredFloat ReleaseTime { get; private set; }
        public ObscuredFloat ReleaseLimitTime { get; private set; }

        public ObscuredBool IsReleasedByItem { get; set; } = false;


        public void Set(Master.QuestGimmick gimmick, QuestGimmickDetail gimmickDetail, WarningModel warning, int gimmickNeedValueId)
        {
            this.QuestGimmick = gimmick;
            QuestGimmickDetail = gimmickDetail;
            QuestGimmickNeedValues = Jallalio.Master.QuestGimmickNeedValue.Gets(gimmickNeedValueId);
            // Order matters: SetReleaseTime needs the detail and the need-value rows stored above,
            // and SetReleaseLimitTime also reads the detail.
            SetReleaseTime();
            SetReleaseLimitTime(warning);
            IsReleasedByItem = false;
            ReleaseTimer.Value = 0;
        }

        public void Finish(bool isSuccess)
        {
            onFinish.OnNext(isSuccess);
        }

        private void SetReleaseLimitTime(WarningModel warning)
        {
            var questTime = QuestGimmickDetail.gimmick_success_second;
            var warningAddTime = warning.Current.gimmick_penalty;
            // The warning level's penalty shortens the allowed time, so 30 s minus a penalty of 5
            // gives 25 s.
            ReleaseLimitTime = questTime - warningAddTime;
        }

        private void SetReleaseTime()
        {
            int releaseNeedValue = GetReleaseNeedValue(QuestGimmickDetail.need_gimmick_value);
            // Random.Range with floats includes both ends, so a 10 s row yields anything from 9 to
            // 11 s.
            ReleaseTime = (float)GetReleaseTime(releaseNeedValue) + UnityEngine.Random.Range(-1f, 1f);
        }

        /// <summary>
        /// 解除に必要な数値
        /// </summary>
        /// <param name="needGimmickValue"></param>
        private int GetReleaseNeedValue(int needGimmickValue)
        {
            int needValue = 0;
            foreach (Buddy builtBuddy in ActorManager.Instance.MyActors.Buddys.Values)
            {
                needValue += builtBuddy.GetTotalParamenter(ParameterType.Search);
            }

            // This can be negative when the buddies' Search total exceeds the requirement. A need
            // of 100 with buddies at 30 and 25 gives 45.
            return needGimmickValue - needValue;
        }

        /// <summary>
        /// 解除に必要な時間
        /// </summary>
        /// <param name="releaseNeedValue"></param>
        private int GetReleaseTime(int releaseNeedValue)
        {
            int releaseTime = 0;

            foreach (var gimmickNeed in QuestGimmickNeedValues)
            {
                // Ranges are inclusive at both ends. If several rows match, the last one in array
                // order wins, and no match leaves 0.
                if (releaseNeedValue > gimmickNeed.end_value) continue;
                if (releaseNeedValue < gimmickNeed.start_value) continue;
                releaseTime = gimmickNeed.second;
            }

            if (releaseTime == 0) Debug.LogWarning("解除時間が0s");

            return releaseTime;
        }

        public void Dispose()
        {
            ReleaseTimer.DisposeSafe();
            onFinish.DisposeSafe();
        }
    }
}
