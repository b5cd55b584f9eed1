/*
 * Wraps a UnitListWithFilterSort whose filter and sort settings are loaded by page name on
 * construction and saved back by SaveFilterSort. The filtered, sorted units are exposed through
 * DisplayModels. Update and UpdateFilter both just reapply the filter, and the constructor does so
 * once at the end.
 */
using System;
using UniRx;
using System.Collections.Generic;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
    public class UnitListModel : IDisposable
    {
        public UnitListWithFilterSort ListWithFilterSort { get; private set; }

        public UnitListModel(string pageName)
        {
            ListWithFilterSort = new UnitListWithFilterSort();
            ListWithFilterSort.Initialize();
            ListWithFilterSort.Load(pageName);

            Update();
        }

        public void Update()
        {
            UpdateFilter();
        }

        public virtual void Dispose()
        {
        }

        public void SwitchSortOrder()
        {
            ListWithFilterSort.SwitchSortOrder();
        }

        public void UpdateFilter()
        {
            ListWithFilterSort.UpdateFilter();
        }

        public void SaveFilterSort(string pageName)
        {
            ListWithFilterSort.Save(pageName);
        }

        /// <summary>
        /// Calls DisplayModels() on every read, so each access reflects the current filter and
        /// sort.
        /// </summary>
        public virtual IEnumerable<UserUnitModel> DisplayModels => ListWithFilterSort.DisplayModels();
        public UnitSortType GetSortType => ListWithFilterSort.GetCurrentSortType;
    }
}
