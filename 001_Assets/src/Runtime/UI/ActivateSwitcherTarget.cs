/*
 * Announces through OnActivate each time this object becomes enabled. ActivateSwitcher relies on
 * this to hide the previously active target.
 */
using UnityEngine;
using UniRx;
#pragma warning disable CS0067

namespace Jallalio.UI
{
    public class ActivateSwitcherTarget : MonoBehaviour
    {
        public Subject<ActivateSwitcherTarget> OnActivate = new Subject<ActivateSwitcherTarget>();

        public void Activate()
        {
            this.gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            OnActivate.OnNext(this);
        }

        private void OnDestroy()
        {
            OnActivate.Dispose();
        }
    }
}
