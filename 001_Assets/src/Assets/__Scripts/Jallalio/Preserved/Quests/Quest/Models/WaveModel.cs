/*
 * Steps through a quest's waves from master data. It keeps the current and next wave, plus the
 * length of the longest chain of waves reachable from the start wave.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Jallalio.Master;

namespace Jallalio.Quest
{
    public class WaveModel
    {
        private int questId;

        public ObscuredInt? IsClear { get; set; }

        public QuestWave Current { get; private set; }

        public bool IsEndWave { get { return Next == null; } }

        public QuestWave Next { get; private set; }

        public int MaxWaveCount { get; private set; }

        public void Init(int questId, int waveId)
        {
            this.questId = questId;
            Current     = QuestWave.Get(questId, waveId);
            Next        = QuestWave.Get(questId, Current.next_wave_id);
            // The count includes the start wave itself, so a single wave gives 1.
            MaxWaveCount = GetRemainWaveCount(waveId);

            IsClear = null;
        }

        public void Update()
        {
            // Reads Next.wave_id, so call this only while IsEndWave is false.
            Current = QuestWave.Get(questId, Next.wave_id);
            Next    = QuestWave.Get(questId, Current.next_wave_id);
            IsClear = null;
        }

        public void OverrideNextWave(int nextId)
        {
            Next = QuestWave.Get(questId, nextId);
        }

        public int GetRemainWaveCount(int waveId)
        {
            int count = 1;
            return GetRemainWaveCount(waveId,count);
        }

        private int GetRemainWaveCount(int waveId, int count)
        {
            var wave = QuestWave.Get(questId, waveId);

            if(wave.next_wave_id == 0)
            {
                // Example: wave A pointing to B, whose next id is 0, returns 2. A raises the count
                // from 1 to 2, and B returns it unchanged.
                return count;
            }
            count++;

            // An EnemyOrBoss wave can continue to next_wave_id or to value_id_2, so both branches
            // are counted and the longer one is kept.
            if(wave.wave_type == (int)WaveType.EnemyOrBoss)
            {
                int try1 = GetRemainWaveCount(wave.next_wave_id, count);
                int try2 = GetRemainWaveCount(wave.value_id_2, count);
                count = try1 >= try2 ? try1 : try2;
            }
            else
            {
                count = GetRemainWaveCount(wave.next_wave_id, count);
            }


            return count;
        }
    }
}
