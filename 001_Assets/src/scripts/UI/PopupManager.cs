/*
 * Keeps popups in a stack, shows only the top one, and drives the shared touch guard drawn beneath
 * them. Opening closes the current top, then pushes and opens the new popup and shows the guard.
 * Closing pops the top and either reopens the popup beneath or, when nothing usable is left, hides
 * the guard after the close animation. All stack changes go through StackPush, StackPop and
 * StackClear, so the observable StackCount stays equal to the stack size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;


namespace Jallalio.UI
{
  public static class PopupManager
  {
    static IDisposable touchGuardControllDisposable = null;

    static Stack<PopupBase> stack = new Stack<PopupBase>();

    public static Stack<PopupBase> PopupStack {
      get => stack;
    }

    static IntReactiveProperty stackCount = new IntReactiveProperty();
    public static IReadOnlyReactiveProperty<int> StackCount
    {
      get => stackCount;
    }

    /// <summary>
    /// Pops entries without closing them; Stack.Pop throws if count exceeds the number of entries.
    /// </summary>
    public static void RemoveStack(int count)
    {
      for (int i=0; i<count; i++){
        StackPop();
      }
    }

    public static void Open(PopupBase popup)
    {
      lock (stack){
        if (stack.Any()){
          var curt = stack.Peek();
          if (curt != null){
            curt.Close();
          }
        }
        StackPush(popup);
        popup.Open();

        // Any hide scheduled by an earlier close is cancelled, so it won't hide the guard under
        // the new popup.
        touchGuardControllDisposable.DisposeSafe();
        TouchGuardUnderPopup.Instance.Show();
      }
    }

    public static void CloseLatest()
    {
      CloseLatest(null);
    }

    public static void CloseLatest(Action onClosed)
    {
      lock (stack){
        if (!stack.Any()) {
          Debug.LogError("なにもStackされていないのにPopupをCloseしようとした");
          return;
        }

        touchGuardControllDisposable.DisposeSafe();

        var curt = StackPop();
        curt.OnClosed = onClosed;
        // If the entry beneath is null, it is popped as well, and the guard is hidden as for an
        // empty stack.
        if (stack.Any()){
          var next = stack.Peek();
          if (next != null){
            curt.Close();

            next.Open();
          }else{
            //nextがnull
            //プレハブが削除されているのかstack.Push時にnullを突っ込んでる
            touchGuardControllDisposable = Observable.ReturnUnit()
                    .Delay(TimeSpan.FromSeconds(PopupBase.CLOSE_ANIM_TIME_SEC))
                    .Subscribe(_ => {
                      TouchGuardUnderPopup.Instance.Hide();
                    });

            curt.Close();

            StackPop();
          }
        }else{

          touchGuardControllDisposable = Observable.ReturnUnit()
                  .Delay(TimeSpan.FromSeconds(PopupBase.CLOSE_ANIM_TIME_SEC))
                  .Subscribe(_ => {
                    TouchGuardUnderPopup.Instance.Hide();
                  });

          curt.Close();
        }
      }
    }

    /// <summary>
    /// Each CloseLatest reopens the popup beneath, so intermediate popups briefly start opening
    /// before the next call closes them.
    /// </summary>
    public static void Close(int closeCount)
    {
      for(int i=0; i<closeCount; i++){
        CloseLatest();
      }
    }

    public static void CloseByTouchGuardUnderPopup()
    {
      if (!stack.Any()) return;

      var popupPeek = stack.Peek();
      // Taps are ignored until the top popup's slide-in has finished and once its close has begun.
      if (!popupPeek.IsOpen) return;

      popupPeek.OnClickTouchGuardUnderPopup();
    }

    public static void CloseByTouchGuard()
    {
      if (!stack.Any()) return;

      var popupPeek = stack.Peek();
      if (!popupPeek.IsOpen) return;

      popupPeek.OnClickTouchGuard();
    }

    public static void CloseByLoading()
    {
      if (!stack.Any()) return;

      var popupPeek = stack.Peek();
      if (!popupPeek.IsOpen) return;

      popupPeek.OnClickLoading();
    }

    public static void CloseAll()
    {
      lock (stack){
        touchGuardControllDisposable.DisposeSafe();

        var withoutNullPopup = stack.Where(p => p != null);
        if (!withoutNullPopup.Any()){
          TouchGuardUnderPopup.Instance.Hide();
          StackClear();

          return;
        }

        foreach (var popup in withoutNullPopup){
          popup.Close();
        }
        // The Max over a constant always yields CLOSE_ANIM_TIME_SEC. The check above makes the
        // sequence non-empty, so Max does not throw. The lazy query reads the stack again here,
        // which is why StackClear comes after.
        touchGuardControllDisposable = Observable.ReturnUnit()
                .Delay(TimeSpan.FromSeconds(withoutNullPopup.Max<PopupBase>(p => PopupBase.CLOSE_ANIM_TIME_SEC)))
                .Subscribe(_ => {
                  TouchGuardUnderPopup.Instance.Hide();
                });

        StackClear();
      }
    }

    /// <summary>
    /// Stack enumerates from the top, so First is the latest popup; it throws on an empty stack.
    /// </summary>
    public static PopupBase GetCurrentPopup(){
      return stack.First();
    }

    static void StackPush(PopupBase popup)
    {
      stack.Push(popup);
      stackCount.Value = stack.Count;
    }

    static PopupBase StackPop()
    {
      var popup = stack.Pop();
      stackCount.Value = stack.Count;
      return popup;
    }

    static void StackClear()
    {
      stack.Clear();
      stackCount.Value = stack.Count;
    }
  }
}
