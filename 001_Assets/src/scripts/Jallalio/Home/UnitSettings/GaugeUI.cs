/*
 * Drives a fill gauge from a reactive current value and a list of section boundaries. Awake
 * subscribes SetGauge to currentValue, so every change, including the forced notify in SetData,
 * redraws the gauge. SetGauge finds the section that holds the value and passes a 0 to 1 rate
 * within it to SetRate, which subclasses override to draw differently. DirectSetGauge skips all of
 * this and sets the image fill directly.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using System.Collections.Generic;

using UniRx;

namespace Jallalio.Home.UnitSettings
{
    public class GaugeUI : MonoBehaviour
    {
        [SerializeField] Image imgBackground;
        [SerializeField] Image imgGauge;

        /// <summary>
        /// Created in Awake if the inspector leaves it unassigned, and disposed in OnDestroy along
        /// with the subscription.
        /// </summary>
        [SerializeField] FloatReactiveProperty currentValue;

        IEnumerable<float> sections;
        System.IDisposable disposable;

        public ReactiveProperty<float> CurrentValue
        {
            get { return currentValue; }
        }

        protected virtual void Awake()
        {
            if(currentValue == null)
            {
                currentValue = new FloatReactiveProperty();
            }

            disposable = currentValue.Subscribe(val => SetGauge(val));
        }

        public void SetCurrentValue(float value)
        {
            currentValue.Value = value;
        }

        public void SetData(float current, IEnumerable<int> sections)
        {
            var converted = System.Array.ConvertAll(sections.ToArray(), s => (float)s);
            //	小さい順に並べる
            this.sections = converted.OrderBy(val => val);
            // Forcing the notify redraws even when current equals the previous value, so new
            // sections show at once.
            currentValue.SetValueAndForceNotify(current);
        }

        public void DirectSetGauge(float normalizedAmount)
        {
            imgGauge.fillAmount = normalizedAmount;
        }

        //	ゲージ表示
        protected void SetGauge(float current)
        {
            // With no sections, nothing is drawn.
            if(!sections.IsNullOrNotAny())
            {
                float minSection = 0.0f;
                float maxSection = 0.0f;

                var s = sections.OrderBy(val => val);

                //	下限
                minSection = s.ElementAt(0);
                // At or below the smallest boundary the gauge is empty; at or above the largest it
                // is full.
                if(current <= minSection)
                {
                    SetRate(0.0f);
                    return;
                }

                //	上限
                if(current >= s.Max())
                {
                    SetRate(1.0f);
                    return;
                }

                //	現在の値が含まれる区間を取得する
                for(int i = 0; i < s.Count(); i++)
                {
                    // The loop walks the sorted boundaries; minSection ends as the last boundary
                    // not above current and maxSection as the first one above it. Example: with
                    // sections 0, 100 and 250 and a current of 160, the values are 100 and 250,
                    // and InverseLerp gives 0.4.
                    var section = s.ElementAt(i);

                    if(current < section)
                    {
                        maxSection = section;
                        break;
                    }

                    minSection = section;
                    maxSection = section;
                }

                //	0~1 の値で現在の割合を求める
                var normalizedValue = Mathf.InverseLerp(minSection, maxSection, current);
                SetRate(normalizedValue);
            }
        }

        /// <summary>
        /// The base class draws by setting the image fill; GaugeByMaskUI resizes a mask instead.
        /// </summary>
        protected virtual void SetRate(float normalized)
        {
            imgGauge.fillAmount = normalized;
        }

        void OnDestroy()
        {
            if(disposable != null)
            {
                disposable.Dispose();
            }

            if(currentValue != null)
            {
                currentValue.Dispose();
            }
        }
    }
}
