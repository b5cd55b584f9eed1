/*
 * Base for transition effects: PageOut returns a stream for the caller to wait on, while PageIn
 * returns nothing.
 */
namespace Jallalio
{
    using System;
    using UniRx;
    using UnityEngine;

    /// <summary> 画面切り替えのエフェクトを再生、管理するベース </summary>
    public abstract class PageTransitionBase : MonoBehaviour
    {
        public abstract IObservable<Unit> PageOut(bool immediate);
        public abstract void PageIn();
    }
}
