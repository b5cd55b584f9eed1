/*
 * Keeps a RectTransform's local position inside a range that depends on a reactive zoom rate, and
 * moves it for drags and snap tweens. The constructor computes the movable size and the clamp
 * bound from the rate. It then subscribes so that every rate change recomputes the bound and every
 * bound change re-clamps the current position. Both subscriptions end when the RectTransform's
 * GameObject is destroyed.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class ViewMovePosition : System.IDisposable
{
    private RectTransform rectTransform;
    private FloatReactiveProperty Rate;

    public ViewMovePosition(RectTransform rectTransform, FloatReactiveProperty rate, Vector2 displaySize, Vector2 maxPosition, Vector2 focusPosition)
    {
        this.rectTransform = rectTransform;
        Rate = rate;
        DisplaySize = displaySize;
        Diff = maxPosition;
        ImpactRateDiff = focusPosition;
        Init();
    }

    Vector2 ImpactRateDiff { get; set; }
    Vector2 Diff { get; set; }

    Vector2 MovePossibleSize { get; set; }
    Vector2 DisplaySize { get; set; }

    ReactiveProperty<Vector3> MaxMovePositionFromRate { get; set; }

    public static Vector2 PossibleSize(Vector2 displaySize, Vector2 diff, Vector2 impactRateDiff, float rate)
    {
        // For display (100, 100), diff (10, 10), focus (20, 20) and rate 2, this gives 50 + 20 +
        // 20 = 90 per axis. Init multiplies that by the rate to get 180, so the bound is (180 -
        // 100) / 2 = 40.
        return displaySize / rate + diff * 2 + impactRateDiff / rate * 2;
    }

    private void Init()
    {
        MovePossibleSize = PossibleSize(DisplaySize, Diff, ImpactRateDiff, Rate.Value);

        var movePossibleSizeFromRate = MovePossibleSize * Rate.Value;
        // The bound is a half-extent: x and y are clamped to plus or minus it, and z is 0 from the
        // Vector2.
        MaxMovePositionFromRate = new ReactiveProperty<Vector3>((movePossibleSizeFromRate - DisplaySize) / 2);

        Rate
            .Subscribe(rate =>
            {
                MovePossibleSize = PossibleSize(DisplaySize, Diff, ImpactRateDiff, Rate.Value);
                var sizeFromRate = MovePossibleSize * rate;
                MaxMovePositionFromRate.Value = (sizeFromRate - DisplaySize) / 2;
            }).AddTo(rectTransform.gameObject);

        MaxMovePositionFromRate
            .Subscribe(max =>
            {
                SetPosition(Vector3.zero, max);
            }).AddTo(rectTransform.gameObject);
    }

    void SetPosition(Vector3 diff, Vector3 max)
    {
        // The compound assignment writes the shifted position back first; the clamp then
        // overwrites x and y and keeps z.
        var pos = rectTransform.localPosition -= diff;
        float x = Mathf.Clamp(pos.x, -max.x, max.x);
        float y = Mathf.Clamp(pos.y, -max.y, max.y);
        var z = rectTransform.localPosition.z;
        rectTransform.localPosition = new Vector3(x, y, z);
    }

    // 位置初期化
    public void SetInitPosition()
    {
        rectTransform.localPosition = Vector3.zero;
    }

    // ドラッグ時の移動
    public void SetPosition(Vector3 diff)
    {
        var max = MaxMovePositionFromRate.Value;
        SetPosition(diff, max);
    }

    public void SetPositionTween(Vector3 target, Vector3 self, System.Action onStart, System.Action onComplete, float completeRate)
    {
        // Moves to target minus completeRate times self over 0.2 seconds, without clamping: target
        // (0, 0), self (100, 0) and rate 1 give (-100, 0).
        var diff = (-self * completeRate) + target;
        var sequence = DOTween.Sequence()
            .OnStart(() =>
            {
                onStart?.Invoke();
            })
            .Append(rectTransform.DOLocalMove(diff, 0.2f))
            .OnComplete(() =>
            {
                onComplete?.Invoke();
            });
        sequence.Play();
    }

    public void Dispose()
    {
    }
}
