/*
 * Base class for the scrolling archive lists. It pools entries by index, creates them through the
 * subclass's Create, and merges every entry's click into OnContentClick. Subclasses fill the
 * entries in their own SetView.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class ArchiveListViewBase : MonoBehaviour
    {
        [SerializeField] protected ScrollRect scrollview;
        [SerializeField] protected ContentSizeFitter fitter;
        [SerializeField] protected Transform parent;
        [SerializeField] protected GameObject goNoData;

        protected ReactiveCollection<ArchiveContentBase> contents = new();
        
        /// <summary>
        /// Stays null until the first entry is created. It is replaced with a new merged stream
        /// each time an entry is added, so a subscription taken earlier does not hear clicks from
        /// entries added afterwards.
        /// </summary>
        public IObservable<int> OnContentClick { get; private set; }
        
        private void Awake()
        {
        }

        /// <summary>
        /// Returns the pooled entry at index if there is one. Otherwise it creates an entry and
        /// appends it. Because the entry is appended at position Count rather than at index,
        /// callers must ask for indices in order. For example, with 2 entries pooled, asking for
        /// index 2 appends the entry at position 2.
        /// </summary>
        protected virtual ArchiveContentBase GetOrCreate(int index)
        {
            if (contents.Count > index) return contents.ElementAt(index);

            var created = Create();
            contents.Add(created);

            if (OnContentClick == null)
            {
                OnContentClick = created.OnClick;
            }
            else
            {
                // Publish().RefCount() shares one underlying subscription among all subscribers of
                // the merged click stream.
                OnContentClick = Observable
                    .Merge(OnContentClick, created.OnClick)
                    .Publish()
                    .RefCount();
            }

            return created;
        }

        protected virtual ArchiveContentBase Create()
        {
            return null;
        }

        private void OnEnable()
        {
            // A vertical normalized position of 1 is the top, so the list returns to the top every
            // time it is enabled.
            scrollview.verticalNormalizedPosition = 1f;
        }

        private void OnDestroy()
        {
            // Disposes the collection of pooled entries when this view is destroyed.
            contents?.Dispose();
        }
    }
}
