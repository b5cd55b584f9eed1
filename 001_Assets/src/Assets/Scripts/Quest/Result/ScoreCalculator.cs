/*
 * Computes a quest's total score. Each score master row for the given score id is evaluated
 * against the event, recorded as achieved or not, and added to a running sum. The sum is then
 * mapped to a letter rank.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using Jallalio.Quest.Result.DTO;

namespace Jallalio.Quest.Result
{
    public static class ScoreCalculator
    {
        public static TotalScoreDTO GetTotalScore(ScoreEvent scoreEvent, int questScoreId)
        {
            TotalScoreDTO totalScore = new TotalScoreDTO();
            int total = 0;

            var scores = QuestScore.Get(questScoreId);
            // If Get returns null, the loop runs over an empty sequence, which gives a total of 0
            // and rank D.
            IEnumerable<QuestScore> scoreMasters = scores?.Values ?? Enumerable.Empty<QuestScore>();
            foreach (var item in scoreMasters)
            {
                int point = scoreEvent.GetScorePoint(item);
                // A row counts as achieved only when its point is positive, but a zero or negative
                // point is still added to the total.
                ScoreDTO score = new ScoreDTO(item, point > 0);
                totalScore.AddScore(score);
                total += point;
            }
            totalScore.SetTotalScore(total);
            totalScore.SetScoreType(GetScoreType(total));

            return totalScore;
        }

        /// <summary>
        /// Thresholds are checked from highest to lowest. For example, 5999 fails the 10000 and
        /// 6000 checks, passes 4000, and so gets rank B.
        /// </summary>
        private static ScoreRank GetScoreType(int totalPoint)
        {
            if (totalPoint >= 10000)
            {
                return ScoreRank.S;
            }
            if (totalPoint >= 6000)
            {
                return ScoreRank.A;
            }
            if (totalPoint >= 4000)
            {
                return ScoreRank.B;
            }
            if (totalPoint >= 2000)
            {
                return ScoreRank.C;
            }
            return ScoreRank.D;
        }
    }
}
