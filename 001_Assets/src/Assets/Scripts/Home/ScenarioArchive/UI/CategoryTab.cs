/*
 * Represents one archive category tab. It exposes the tab button's click stream and shows either
 * its on-objects or its off-objects, depending on whether the tab is selected.
 */
using System;
using UniRx;
using UnityEngine;
using Jallalio.UI;

// ReSharper disable once CheckNamespace
namespace Jallalio.Home.ScenarioArchive.UI
{
    public class CategoryTab : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private GameObject[] onObjects;
        [SerializeField] private GameObject[] offObjects;

        public IObservable<Unit> OnClick => btn.OnClickAsObservable();

        /// <summary>
        /// Hides or shows the whole tab through root. This is separate from the selected look that
        /// Switch sets.
        /// </summary>
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// true shows every onObject and hides every offObject; false does the reverse.
        /// </summary>
        public void Switch(bool on)
        {
            onObjects.ForEach(g => g.SetActive(on));
            offObjects.ForEach(g => g.SetActive(!on));
        }
    }
}
