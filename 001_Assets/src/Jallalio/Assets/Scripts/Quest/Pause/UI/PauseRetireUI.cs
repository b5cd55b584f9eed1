/*
 * Exposes the retire button's clicks as a stream and lets callers show or hide the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Async;
using Jallalio.UI;
using Jallalio.Home;

namespace Jallalio.Quest.Pause.UI
{
    public class PauseRetireUI : MonoBehaviour
    {
        [SerializeField] ButtonEx btn = default;

        public IObservable<UniRx.Unit> OnRetire => this.btn.OnClickAsObservable();

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }
    }
}
