/*
 * Plays a horizontal slide in which element1 moves into the centre while element2 moves out, as
 * one DOTween sequence.
 */
using System;
using DG.Tweening;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Jallalio.UI
{
    public class Switcher
    {
        /// <summary>
        /// inをelemnet1、outをelement2とした時
        /// t = 0～durationの時とdurationのち1.0sでelemnet1を50px左から中央に、element2を中央から50px右にアニメーションしつつ見切れるように移動する処理です
        /// 移動し終えたらonKillを呼びます
        /// </summary>
        public static void MoveView(RectTransform element1, RectTransform element2, bool forward, Action onStart, Action onKill, float duration = 0.2f, float delayStartAfter = 0f)
        {
            var width = element1.rect.width * (forward ? 1 : -1);
            var tween = DOTween.Sequence()
                .OnStart(() =>
                {
                    onStart?.Invoke();
                    // element1 is placed in OnStart, which DOTween runs after the delay, so
                    // element1 stays where it was during delayStartAfter.
                    element1.anchoredPosition = new Vector3(width, 0f);
                })
                .SetDelay(delayStartAfter)
                .Append(element1.DOAnchorPos(Vector2.zero, duration))
                .Join(element2.DOAnchorPos(new Vector2(-width, 0f), duration))
                .OnKill(() => { onKill?.Invoke(); });

            tween.Play();
        }
        
        /// <summary>
        /// Same slide as the overload above, but the distance comes from baseWidth instead of
        /// element1's rect. For example, baseWidth 400 and forward false moves element1 from -400
        /// to 0 and element2 to +400.
        /// </summary>
        public static void MoveView(RectTransform element1, RectTransform element2, bool forward, float baseWidth, Action onStart, Action onKill, float duration = 0.2f, float delayStartAfter = 0f)
        {
            var width = baseWidth * (forward ? 1 : -1);
            var tween = DOTween.Sequence()
                .OnStart(() =>
                {
                    onStart?.Invoke();
                    element1.anchoredPosition = new Vector3(width, 0f);
                })
                .SetDelay(delayStartAfter)
                .Append(element1.DOAnchorPos(Vector2.zero, duration))
                .Join(element2.DOAnchorPos(new Vector2(-width, 0f), duration))
                .OnKill(() => { onKill?.Invoke(); });

            tween.Play();
        }
    }
}
