/*
 * Emits OnRender each time Unity is about to render this object with a camera whose name equals
 * targetCameraName.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.UI
{
    public class ObservableRenderEvent : MonoBehaviour
    {
        public string targetCameraName = default;
        private Subject<Unit> onRender = new Subject<Unit>();

        public IObservable<Unit> OnRender => onRender;

        private void OnWillRenderObject()
        {
            if (Camera.current.name == targetCameraName)
            {
                onRender.OnNext(Unit.Default);
            }
        }
    }
}
