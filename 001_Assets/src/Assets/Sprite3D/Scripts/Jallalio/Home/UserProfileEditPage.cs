/*
 * Lets a list page sort and filter the local user's units, and keeps the page's choices in
 * PlayerPrefs. SortContentModel turns a sort enum into (id, label) pairs and stores the selected
 * id under a key built from the page name. UnitListWithFilterSort pairs that sort with three
 * filters. Initialize must run before Load, Save, Clear or UpdateFilter, because those methods use
 * the filters and sort it creates. UpdateFilter rebuilds the filtered sequence from the full unit
 * list. DisplayModels then orders that sequence by the selected sort key and the current
 * direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Jallalio.Master;
using Jallalio.Home;
using DG.Tweening;

namespace Jallalio.Model
{

    public class SortContentModel
    {
        /// <summary>
        /// A static readonly value is read once, during the type's static initialization, and every
        /// factory below shares it. A word looked up later for the same key is never picked up.
        /// </summary>
        static readonly string title = WordManager.GetWord("title_sort");
        public SortContentModel(string title, System.Tuple<int, string>[] pairs)
        {
            this.Title = title;
            this.Pairs = pairs;
        }
        public string Title { get; private set; }
        public System.Tuple<int, string>[] Pairs { get; private set; }
        /// <summary>
        /// Stays 0 until SetID or Load runs, and 0 is also what Load falls back to when no key is
        /// stored.
        /// </summary>
        public int SelectedID { get; private set; }
        public void SetID(int id)
        {
            this.SelectedID = id;
        }
        /// <summary>
        /// デフォルトは0
        /// </summary>
        public void Load(string pageName)
        {
            // For a pageName of "UnitList" the key is "Jallalio_Sort_UnitList", so each page keeps
            // its own selection.
            var id = PlayerPrefs.GetInt(string.Format("Jallalio_Sort_{0}", pageName), 0);
            this.SelectedID = id;
        }
        public void Save(string pageName)
        {
            var id = SelectedID;
            // SetInt only stages the value; UnitListWithFilterSort.Save calls PlayerPrefs.Save
            // afterwards to write it to disk.
            PlayerPrefs.SetInt(string.Format("Jallalio_Sort_{0}", pageName), id);
        }
        public void Clear(string pageName)
        {
            // Only the stored key is removed; SelectedID in memory keeps its value until the next
            // Load, which then yields 0.
            PlayerPrefs.DeleteKey(string.Format("Jallalio_Sort_{0}", pageName));
        }

        /// <summary>
        /// Each pair is the enum member's int value and its GetString label, in the order
        /// Enum.GetValues returns, which is by numeric value. The five factories differ only in the
        /// enum they read.
        /// </summary>
        public static SortContentModel UnitSort()
        {
            var enumArray = System.Enum.GetValues(typeof(Jallalio.Home.UnitSortType));
            var pairs = new System.Tuple<int, string>[enumArray.Length];
            var i = 0;
            // The post-increment fills slots 0 to Length-1 exactly once, so no slot stays null.
            foreach (Jallalio.Home.UnitSortType value in enumArray) pairs[i++] = new System.Tuple<int, string>((int)value, value.GetString());
            return new SortContentModel(title, pairs);
        }

        public static SortContentModel RecipeSort()
        {
            var enumArray = System.Enum.GetValues(typeof(Jallalio.Home.RecipeSortType));
            var pairs = new System.Tuple<int, string>[enumArray.Length];
            var i = 0;
            foreach (Jallalio.Home.RecipeSortType value in enumArray) pairs[i++] = new System.Tuple<int, string>((int)value, value.GetString());
            return new SortContentModel(title, pairs);
        }

        public static SortContentModel WeaponSort()
        {
            var enumArray = System.Enum.GetValues(typeof(Jallalio.Home.WeaponSortType));
            var pairs = new System.Tuple<int, string>[enumArray.Length];
            var i = 0;
            foreach (Jallalio.Home.WeaponSortType value in enumArray) pairs[i++] = new System.Tuple<int, string>((int)value, value.GetString());
            return new SortContentModel(title, pairs);
        }

        public static SortContentModel ItemSort()
        {
            var enumArray = System.Enum.GetValues(typeof(Jallalio.Home.ItemSortType));
            var pairs = new System.Tuple<int, string>[enumArray.Length];
            var i = 0;
            foreach (Jallalio.Home.ItemSortType value in enumArray) pairs[i++] = new System.Tuple<int, string>((int)value, value.GetString());
            return new SortContentModel(title, pairs);
        }

        public static SortContentModel BGSort()
        {
            var enumArray = System.Enum.GetValues(typeof(Jallalio.Home.BGSortType));
            var pairs = new System.Tuple<int, string>[enumArray.Length];
            var i = 0;
            foreach (Jallalio.Home.BGSortType value in enumArray) pairs[i++] = new System.Tuple<int, string>((int)value, value.GetString());
            return new SortContentModel(title, pairs);
        }
    }

    public class UnitListWithFilterSort : ListWithFilterSortBase<UserUnitModel>
    {
        public UnitListWithFilterSort() { }

        public FilterContentModel StyleFilter { get; private set; }
        public FilterContentModel RarityFilter { get; private set; }
        public FilterContentModel DivisionFilter { get; private set; }
        public override IEnumerable<UserUnitModel> BaseModels()
        {
            // This is deferred LINQ over the live dictionary, so each enumeration sees the user's
            // current units, in UnitID order.
            return LocalUser.Instance.UserUnitList.Values.OrderBy(unit => unit.UnitID);
        }

        public override IEnumerable<UserUnitModel> DisplayModels()
        {
            // True means ascending. The bool goes to the two-argument OrderBy extension in place
            // of choosing OrderByDescending.
            var sortOrder = this.CurrentSortOrder == SortOrder.Ascending;
            // SelectedID can come from PlayerPrefs, so it may hold an int that matches no case;
            // such a value falls to default and sorts by level.
            switch ((Jallalio.Home.UnitSortType)this.Sort.SelectedID)
            {
                case Jallalio.Home.UnitSortType.Level:
                    return this.filteredModels.OrderBy(unit => unit.Level, sortOrder);
                case Jallalio.Home.UnitSortType.Rarity:
                    return this.filteredModels.OrderBy(unit => unit.DisplayRarity, sortOrder);
                case Jallalio.Home.UnitSortType.HP:
                    return this.filteredModels.OrderBy(unit => unit.GetTotalParameter.hp, sortOrder);
                case Jallalio.Home.UnitSortType.SP:
                    return this.filteredModels.OrderBy(unit => unit.GetTotalParameter.sp, sortOrder);
                case Jallalio.Home.UnitSortType.Attack:
                    return this.filteredModels.OrderBy(unit => unit.GetTotalParameter.attack, sortOrder);
                case Jallalio.Home.UnitSortType.Defense:
                    return this.filteredModels.OrderBy(unit => unit.GetTotalParameter.defense, sortOrder);
                case Jallalio.Home.UnitSortType.Speed:
                    return this.filteredModels.OrderBy(unit => unit.GetTotalParameter.speed, sortOrder);
                case Jallalio.Home.UnitSortType.Search:
                    return this.filteredModels.OrderBy(unit => unit.GetTotalParameter.search, sortOrder);
                case Jallalio.Home.UnitSortType.GetOrder:
                    return this.filteredModels.OrderBy(unit => unit.ObtainedTime, sortOrder);
                case Jallalio.Home.UnitSortType.CharacterId:
                    return this.filteredModels.OrderBy(unit => unit.Character.character_id, sortOrder);
                default:
                    return this.filteredModels.OrderBy(unit => unit.Level, sortOrder);
            }
        }
        /// <summary>
        /// Creates fresh filter and sort models with nothing loaded; call Load afterwards to
        /// restore a page's saved choices.
        /// </summary>
        public override void Initialize()
        {
            this.StyleFilter = FilterContentModel.Style();
            this.RarityFilter = FilterContentModel.Rarity();
            this.DivisionFilter = FilterContentModel.Division();
            this.Sort = SortContentModel.UnitSort();
        }

        public override void Load(string pageName)
        {
            this.StyleFilter.Load(pageName);
            this.RarityFilter.Load(pageName);
            this.DivisionFilter.Load(pageName);
            this.Sort.Load(pageName);
            // The sort direction is persisted separately, through the base class helpers.
            LoadSortOrder(pageName);
        }

        public override void Save(string pageName)
        {
            this.StyleFilter.Save(pageName);
            this.RarityFilter.Save(pageName);
            this.DivisionFilter.Save(pageName);
            this.Sort.Save(pageName);
            SaveSortOrder(pageName);
            // Flushes all the staged SetInt writes above in one disk write.
            PlayerPrefs.Save();
        }

        public override void Clear(string pageName)
        {
            this.StyleFilter.Clear(pageName);
            this.RarityFilter.Clear(pageName);
            this.DivisionFilter.Clear(pageName);
            this.Sort.Clear(pageName);
            // No PlayerPrefs.Save here, so the deletions reach disk only at the next save or at
            // app quit.
            ClearSortOrder(pageName);
        }

        public override void UpdateFilter()
        {
            // Starts again from the full list on every call, so filters from earlier calls don't
            // stack up.
            this.filteredModels = this.BaseModels();

            // A filter with nothing selected lets every unit through, and selected filters combine
            // with AND. With Rarity {3,4} and Division {2}, a rarity-3 unit in division 2 passes,
            // while a rarity-5 unit is dropped.
            if (this.StyleFilter.IsSelected)
                this.filteredModels = filteredModels.Where(userUnit => this.StyleFilter.SelectedIDList.Contains(userUnit.Unit.style));

            if (this.RarityFilter.IsSelected)
                this.filteredModels = filteredModels.Where(userUnit => this.RarityFilter.SelectedIDList.Contains(userUnit.DisplayRarity));

            if (this.DivisionFilter.IsSelected)
                this.filteredModels = filteredModels.Where(userUnit => this.DivisionFilter.SelectedIDList.Contains(userUnit.Character.division_id));
        }

        public Jallalio.Home.UnitSortType GetCurrentSortType
        {
            get { return (Jallalio.Home.UnitSortType)this.Sort.SelectedID; }
        }
    }
}
