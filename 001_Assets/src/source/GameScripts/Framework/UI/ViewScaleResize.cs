/*
 * Animates a RectTransform's uniform scale toward a reactive rate that is kept between a minimum
 * and a maximum. The constructor subscribes to the rate, and because a UniRx ReactiveProperty
 * emits its current value on subscribe, scaling starts at once. Each new value starts a DOTween
 * sequence that scales x, y and z to the rate. ChangeRate sets an absolute clamped rate, and
 * ChangeRateFromDiff adds a difference divided by the coefficient. Dispose ends the subscription.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using DG.Tweening;
using Jallalio;

public class ViewScaleResize : IDisposable
{
	private FloatReactiveProperty Rate;
	private RectTransform rectTransform;
	private float maxRate;
	private float minRate;
    private float coefficient;

    private Sequence sequence;
    private IDisposable disposable;

    public ViewScaleResize(RectTransform rectTransform, FloatReactiveProperty rate, float maxRate, float minRate, float coefficient )
    {
        this.rectTransform = rectTransform;
        this.Rate = rate;
        this.maxRate = maxRate;
        this.minRate = minRate;
        this.coefficient = coefficient;

        Init();
    }

    public IObservable<float> OnChangeRate{get{ return Rate; }}
	public Tuple<float,float,float> GetInfo  {
		get{ return new Tuple<float, float, float>(Rate.Value, minRate, maxRate); }
	}

	private void Init()
    {
        disposable = OnChangeRate.Subscribe( rate => 
            {
                Vector3 scale = rectTransform.localScale;
                // Duration is half a second per unit of scale to travel, measured on x only: going
                // from scale 1 to 1.4 takes 0.2 seconds.
                float duration = Mathf.Abs(scale.x - rate) * 0.5f;

                if (sequence != null && sequence.IsPlaying())
                {
                    // Kill(false) stops the old tween where it is without jumping to its end, so
                    // the new tween starts from the current scale.
                    sequence.Kill(false);
                }

                sequence = DOTween.Sequence()
                                    .OnStart(()=>
                                    {

                                    })
                                    .Append(rectTransform.DOScale(new Vector3(rate,rate,rate),duration))
                                    .OnComplete(()=>
                                    {
                                        
                                    });
               
                sequence.Play();
                
            } );
    }

	public void ChangeRate( float rate )
	{
        Rate.Value = Mathf.Clamp (rate, minRate, maxRate);
	}

	public void ChangeRateFromDiff( float diff )
	{
        // Example: rate 1, diff 50, coefficient 100 and a range of 0.5 to 2 give 1.5.
        Rate.Value = Mathf.Clamp (Rate.Value + (diff/coefficient), minRate, maxRate);
	}

	public void Dispose()
    {
        if (disposable == null)
            return;
        disposable.Dispose();
    }
}
