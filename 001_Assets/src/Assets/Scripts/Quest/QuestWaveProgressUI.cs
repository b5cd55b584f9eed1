/*
 * Draws wave progress as a row of squares joined by lines, plus a separate goal square for the
 * final wave. Initialize creates the squares and lines and starts at wave 1. Set then marks the
 * waves before the current one as achieved, the current one as current and later ones as
 * unachieved. Initialize must run before Set.
 */
using UnityEngine;

namespace Jallalio.Quest.UI
{
    public class QuestWaveProgressUI : MonoBehaviour
    {
        [SerializeField]
        private QuestWaveProgressSquareUI goalSquare;

        [SerializeField]
        private Transform squareParent;

        [SerializeField]
        private Transform lineParent;

        private QuestWaveProgressSquareUI[] squareUIArr;

        private QuestWaveProgressLineUI[] lineUIArr;

        public void Initialize(int waveCount)
        {
            // The last wave has no square of its own because goalSquare stands for it. For
            // example, a waveCount of 4 gives 3 squares and 3 lines.
            int i = waveCount - 1;

            squareUIArr = new QuestWaveProgressSquareUI[i];
            lineUIArr = new QuestWaveProgressLineUI[i];

            for (int j = i - 1; j >= 0; j--)
            {
                squareUIArr[j] = QuestWaveProgressSquareUI.Create(squareParent);
                lineUIArr[j] = QuestWaveProgressLineUI.Create(lineParent);
            }

            Set(1);
        }

        public void Set(int currentWave)
        {
            int currentIndex = currentWave - 1;

            for (int i = 0; i < squareUIArr.Length; i++)
            {
                if (currentIndex > i)
                {
                    squareUIArr[i].SetSprite(QuestWaveProgressSquareUI.SquareType.Achieve);
                }
                else if (currentIndex < i)
                {
                    squareUIArr[i].SetSprite(QuestWaveProgressSquareUI.SquareType.Unachieve);
                }
                else
                {
                    squareUIArr[i].SetSprite(QuestWaveProgressSquareUI.SquareType.Current);
                }

                // Line i turns achieved only after its square is passed, so the line leaving the
                // current square stays unachieved.
                if (currentIndex > i)
                {
                    lineUIArr[i].SetSprite(QuestWaveProgressLineUI.LineType.Achieve);
                }
                else
                {
                    lineUIArr[i].SetSprite(QuestWaveProgressLineUI.LineType.Unachieve);
                }
            }

            // With 3 squares, only wave 4 or later marks the goal. Set never changes the goal
            // square otherwise.
            if (currentWave > squareUIArr.Length)
            {
                goalSquare.SetSprite(QuestWaveProgressSquareUI.SquareType.Goal);
            }
        }
    }
}
