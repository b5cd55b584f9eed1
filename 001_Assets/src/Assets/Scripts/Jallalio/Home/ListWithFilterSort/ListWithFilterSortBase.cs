/*
 * Shared base for list screens that filter and sort user data. Subclasses supply BaseModels,
 * narrow it into filteredModels in UpdateFilter, and order it in DisplayModels using Sort and
 * CurrentSortOrder. The protected helpers can store the sort order per page name in PlayerPrefs.
 * The virtual Load, Save and Clear methods do nothing by default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Model
{
    public abstract class ListWithFilterSortBase<T>
    {
        /// <summary>
        /// The page name is formatted into the key, so each page name reads and writes its own
        /// stored order.
        /// </summary>
        private const string SORT_KEY = "Jallalio_SortOrder_{0}";

        public SortOrder CurrentSortOrder { get; private set; } = SortOrder.Descending;
        protected ListWithFilterSortBase()
        {
        }

        public SortContentModel Sort { get; protected set; }

        protected IEnumerable<T> filteredModels;

        public virtual void Load(string pageName) { }
        public virtual void Save(string pageName) { }
        public virtual void Clear(string pageName) { }

        public void SwitchSortOrder()
        {
            CurrentSortOrder = CurrentSortOrder == SortOrder.Descending ? SortOrder.Ascending : SortOrder.Descending;
        }


        protected void LoadSortOrder(string pageName)
        {
            // The current order is the fallback when nothing is stored, so a page that was never
            // saved keeps its present order, which starts as Descending.
            CurrentSortOrder = (SortOrder)PlayerPrefs.GetInt(string.Format(SORT_KEY, pageName), (int)CurrentSortOrder);
        }

        protected void SaveSortOrder(string pageName)
        {
            PlayerPrefs.SetInt(string.Format(SORT_KEY, pageName), (int)CurrentSortOrder);
        }
        protected void ClearSortOrder(string pageName)
        {
            PlayerPrefs.DeleteKey(string.Format(SORT_KEY, pageName));
        }

        public abstract void Initialize();
        public abstract void UpdateFilter();
        public abstract IEnumerable<T> BaseModels();
        public abstract IEnumerable<T> DisplayModels();
    }
}
