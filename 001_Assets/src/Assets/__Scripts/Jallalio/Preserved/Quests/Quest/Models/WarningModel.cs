/*
 * Tracks a warning level and a gauge from 0 to 100. When the gauge overflows, the level moves up
 * or down, within the lowest and highest rank of the quest's master table. Init loads the table
 * and resets both values. UpdateGauge adds scaled input unless IsStop is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using Jallalio.Master;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Jallalio.Quest.Model
{
    public class WarningModel : IDisposable
    {
        private int initialLevel;
        private int minLv;
        private int maxLv;

        public IDictionary<int, QuestWarning> QuestWarning { get; private set; }

        /// <summary>
        /// Looks up the master row keyed by the current level.
        /// </summary>
        public QuestWarning Current { get { return QuestWarning[warningLv.Value]; } }

        public bool IsStop { get; set; }

        private ObscuredFloatReactiveProperty warningGauge = new ObscuredFloatReactiveProperty();
        public ObscuredFloatReactiveProperty WarningGauge { get { return warningGauge; } }

        private ObscuredIntReactiveProperty warningLv = new ObscuredIntReactiveProperty();
        public ObscuredIntReactiveProperty WarningLv { get { return warningLv; } }


        public float NormalizedWarningGauge { get { return (float) warningGauge.Value / 100f; } }


        public void Init(int questWarningId, int initLv = 1)
        {
            QuestWarning = Jallalio.Master.QuestWarning.Get(questWarningId);
            minLv = QuestWarning.Min(kvp => kvp.Value.rank);
            maxLv = QuestWarning.Max(kvp => kvp.Value.rank);

            warningGauge.Value = 0;
            warningLv.Value = initLv;
        }

        /// <summary>
        /// ゲージを更新する
        /// </summary>
        /// <param name="value"> -100 ~ +100 </param>
        public void UpdateGauge(float value)
        {
            if (IsStop)
            {
                return;
            }

            // Input is scaled by 0.01, so +100 raises the gauge by 1.
            warningGauge.Value += value * 0.01f;
            if (warningGauge.Value > 100)
            {
                if (warningLv.Value >= maxLv)
                {
                    warningGauge.Value = 100;
                }
                else
                {
                    warningGauge.Value -= 100;
                    // Example: gauge 95 plus 10 gives 105. Below the top rank it wraps to 5 and
                    // the level becomes the rank stored under the next key. At the top rank the
                    // gauge is held at 100.
                    warningLv.Value = QuestWarning[warningLv.Value + 1].rank;
                }
                // The zero-step call re-checks the wrapped value and stops once the gauge is
                // within 0 to 100.
                UpdateGauge(0);
            }
            else if(warningGauge.Value < 0)
            {
                if (warningLv.Value <= minLv)
                {
                    warningGauge.Value = 0;
                }
                else
                {
                    warningGauge.Value += 100;
                    // This mirrors raising: -3 becomes 97 on the level below, or is held at 0 on
                    // the lowest rank.
                    warningLv.Value = QuestWarning[warningLv.Value - 1].rank;
                }
                UpdateGauge(0);
            }
        }

        public void Dispose()
        {
            warningGauge.DisposeSafe();
            warningLv.DisposeSafe();
        }
    }
}
