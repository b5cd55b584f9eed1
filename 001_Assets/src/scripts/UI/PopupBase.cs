/*
 * Slides popups up from below while fading them in, and back down while fading them out, using
 * DOTween on an unscaled clock. Open and Close kill any running tweens before starting new ones. A
 * popup counts as open only once its slide-in completes. When a close tween ends or is killed, the
 * stored close callback runs once and the object is deactivated. Subclasses hook OnFirstOpen,
 * OnOpen and OnClose, and subscribe to OnRaiseCloseEvent, which merges the title close button with
 * taps on the guard beneath the popup.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Jallalio.UI
{
  public abstract class PopupBase : MonoBehaviour
  {
    [SerializeField]
    Transform animationTarget = null;
    protected Transform AnimationTarget {
      get {
        if (animationTarget == null){
          return transform;
        }else{
          return animationTarget;
        }
      }
    }
    [SerializeField]
    protected Text txtTitle;
    [SerializeField]
    protected ButtonEx btnTitleClose;
    protected virtual IObservable<Unit> OnRaiseCloseEvent
    {
      get {
        // Each access builds a new chain, so every subscriber gets its own 0.5 s throttle. Without
        // a title close button, guard taps produce nothing either.
        if (btnTitleClose == null) return Observable.Never<Unit>();
        var b = btnTitleClose.OnClickAsObservable()
                .Merge(closeEventByTouchGuardUnderPopup)
                .ThrottleFirst(TimeSpan.FromSeconds(0.5f), Scheduler.MainThreadIgnoreTimeScale);

        return b.Do(_ => {
          SoundManager.Instance.PlaySE(SE.Cancel);
        });
      }
    }

    public const float CLOSE_ANIM_TIME_SEC = 0.3f;
    const float OPEN_ANIM_TIME_SEC = 0.3f;
    const Ease OPEN_EASE_TYPE = Ease.OutBack;
    const Ease CLOSE_EASE_TYPE = Ease.InBack;

    CanvasGroup _canvasGroup = null;
    CanvasGroup canvasGroup
    {
      get{
        if (_canvasGroup == null){
          _canvasGroup = GetComponent<CanvasGroup>();
        }
        if (_canvasGroup == null){
          _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        return _canvasGroup;
      }
    }
    readonly Vector3 HIDE_POSITION = new Vector3(0, -1000);
    readonly Vector3 SHOW_POSITION = Vector3.zero;
    public bool IsOpen { get; private set; }
    Action onClosed;
    public Action OnClosed{
      get => onClosed;
      set => onClosed = value;
    }
    protected Subject<Unit> closeEventByTouchGuardUnderPopup = new Subject<Unit>();
    protected Subject<Unit> closeEventByTouchGuard = new Subject<Unit>();
    protected Subject<Unit> closeEventByLoading = new Subject<Unit>();


    Tweener moveTweener = null;
    Tweener alphaTweener = null;
    bool isFirstOpen = true;

    protected virtual void Awake()
    {
      // A popup starts off-screen, transparent and inactive. The close button's own sound is muted
      // because the close stream plays the cancel sound.
      AnimationTarget.localPosition = HIDE_POSITION;
      canvasGroup.alpha = 0;
      gameObject.SetActive(false);
      if (btnTitleClose != null){
        btnTitleClose.SetSEId(SE.Mute);
      }
    }

    protected virtual void OnFirstOpen()
    {
    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnClose()
    {
    }

    protected void SetTitle(string txt)
    {
      txtTitle.text = txt;
    }

    protected virtual void OnCloseComplete()
    {
      // The callback is cleared after running, so it fires once per close.
      if (OnClosed != null){
        OnClosed();
        OnClosed = null;
      }
      gameObject.SetActive(false);
    }

    protected virtual void OnDestroy()
    {
      KillTweener();
      closeEventByTouchGuardUnderPopup.DisposeSafe();
    }

    public void Open()
    {
      if (isFirstOpen){
        OnFirstOpen();
        isFirstOpen = false;
      }

      SoundManager.Instance.PlaySE(SE.PopupOpen);

      OnOpen();

      // Killing a running close tween triggers its OnKill and deactivates the object, which is why
      // activation comes afterwards.
      KillTweener();

      AnimationTarget.localPosition = HIDE_POSITION;
      canvasGroup.alpha = 0;
      gameObject.SetActive(true);

      moveTweener = AnimationTarget.DOLocalMoveY(SHOW_POSITION.y, OPEN_ANIM_TIME_SEC)
                          .SetEase(OPEN_EASE_TYPE)
                          .OnComplete(() => {
                            IsOpen = true;
                          })
                          .SetUpdate(true);
      alphaTweener = canvasGroup.DOFade(1f, OPEN_ANIM_TIME_SEC).SetUpdate(true);
    }

    public void Close()
    {
      IsOpen = false;

      OnClose();

      KillTweener();

      AnimationTarget.localPosition = SHOW_POSITION;
      canvasGroup.alpha = 1;
      moveTweener = AnimationTarget.DOLocalMoveY(HIDE_POSITION.y, CLOSE_ANIM_TIME_SEC)
                           .SetEase(CLOSE_EASE_TYPE)
                           .OnKill(() => {
                             OnCloseComplete();
                           })
                           .SetUpdate(true);
      alphaTweener = canvasGroup.DOFade(0f, CLOSE_ANIM_TIME_SEC).SetUpdate(true);
    }

    public void OnClickTouchGuardUnderPopup()
    {
      closeEventByTouchGuardUnderPopup.OnNext(Unit.Default);
    }

    public void OnClickTouchGuard()
    {
      closeEventByTouchGuard.OnNext(Unit.Default);
    }

    public void OnClickLoading()
    {
      closeEventByLoading.OnNext(Unit.Default);
    }

    void KillTweener()
    {
      if (moveTweener != null){
        moveTweener.Kill(false);
        moveTweener = null;
      }
      if (alphaTweener != null){
        alphaTweener.Kill(false);
        alphaTweener = null;
      }
    }
  }
}
