/*
 * Animates a character's experience gain on the result screen. A DOTween tween drives the added
 * amount from 0 up to the gain, and a UniRx subscription turns each value into a level, remaining
 * experience, capped total and a max-reached flag, which the view reads through the read-only
 * properties. The constructor copies the input and subscribes. StartTween or UpdateAddExp then
 * push values, and the tween's kill callback, ForceFinish or Dispose end the subscription.
 */
using DG.Tweening;
using Jallalio.Quest.Result.DTO;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result
{
    //リザルトでキャラ経験値が増えていくアニメ。
    public class SimulateLvTween : IDisposable
    {

        public DG.Tweening.Tweener UseTweener { get; private set; }

        public int[] Sections { get; private set; }
        public int MaxLevelExp { get; private set; }
        private int CurrentExp { get; set; }
        private int AddExp { get; set; }

        private IDisposable disposable;

        private IntReactiveProperty simulateAddExp = new IntReactiveProperty();
        private IntReactiveProperty simulateLevel = new IntReactiveProperty();
        private IntReactiveProperty simulateRemainExp = new IntReactiveProperty();
        private IntReactiveProperty simulateTotalExp = new IntReactiveProperty();
        private BoolReactiveProperty isExpMax = new BoolReactiveProperty();

        public IReadOnlyReactiveProperty<int> SimulateLevel
        {
            get { return simulateLevel; }
        }
        public IReadOnlyReactiveProperty<int> SimulateRemainExp
        {
            get { return simulateRemainExp; }
        }
        public IReadOnlyReactiveProperty<int> SimulateTotalExp
        {
            get { return simulateTotalExp; }
        }
        public IReadOnlyReactiveProperty<bool> IsExpMax
        {
            get { return isExpMax; }
        }

        public SimulateLvTween(SimulateData data)
        {
            CurrentExp = data.currentExp;
            Sections = data.sections;
            MaxLevelExp = data.maxLevelExp;
            AddExp = data.addExp;

            Init();
        }



        //加算経験値の変化でシミュレート
        private void Init()
        {
            // Level and remaining experience come from the uncapped sum, while the total is
            // clamped. With CurrentExp 900, an added 300 and MaxLevelExp 1000, the total shown is
            // 1000 and isExpMax becomes true.
            disposable = simulateAddExp.Subscribe(e =>
            {
                var t = Calculator.LevelExpInfo(CurrentExp + e, Sections);
                simulateLevel.Value = t.Item1;
                simulateRemainExp.Value = t.Item2;
                simulateTotalExp.Value = CurrentExp + e;

                isExpMax.Value = simulateTotalExp.Value >= MaxLevelExp;

                //上限を超えた時は上限の経験値に揃える
                if (isExpMax.Value)
                {
                    simulateTotalExp.Value = MaxLevelExp;
                }

            });
        }



        public void UpdateAddExp()
        {
            // Forces a notification so the derived values are recomputed even when simulateAddExp
            // already holds AddExp.
            simulateAddExp.SetValueAndForceNotify(AddExp);
        }


        public float StartTween(float baseDuration, float maxDuration)
        {

            int from = 0;
            // The tween stops where the cap is reached. CurrentExp 900, MaxLevelExp 1000 and
            // AddExp 300 give to = 100, which with baseDuration 0.01 lasts 1 second. A reachable
            // gain of 300 would give 3 seconds, cut to a maxDuration of 2.
            int to = Mathf.Min(AddExp, MaxLevelExp - CurrentExp);
            float duration = Mathf.Min((to - from) * baseDuration, maxDuration);  //ゲージが溜まるまで長すぎないように

            UseTweener = DOTween.To(() => { return from; }, current =>
            {
                simulateAddExp.SetValueAndForceNotify(current);
            }, to, duration).SetEase(Ease.Linear).OnKill(() =>
            {
                // Runs when the tween completes or is killed. It pushes the end value once more
                // and then ends the subscription, so later changes to simulateAddExp no longer
                // update the level or totals.
                simulateAddExp.SetValueAndForceNotify(to);

                disposable?.Dispose();
            });

            return duration;
        }


        public void ForceFinish()
        {
            UseTweener?.Kill();

            simulateAddExp.SetValueAndForceNotify(AddExp);

            disposable?.Dispose();
        }

        public void Dispose()
        {
            simulateAddExp?.Dispose();
            simulateLevel?.Dispose();
            simulateRemainExp?.Dispose();
            simulateTotalExp?.Dispose();
            isExpMax?.Dispose();
            disposable?.Dispose();
        }
    }

}
