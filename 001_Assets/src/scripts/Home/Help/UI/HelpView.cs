/*
 * Holds the help page's category list: Clear removes existing categories, CreateCategory adds a
 * collapsed HelpCategory on each call, and two cached streams report clicks on any category and on
 * any element inside any category. Both streams rebuild their merge whenever the category count
 * changes, so categories added after subscription are covered.
 */
using System;
using System.Linq;
using Jallalio.UI;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jallalio.Home.Help.Model;

namespace Jallalio.Home.Help.UI
{
    public class HelpView : MonoBehaviour, IDisposable
    {
        [SerializeField] GameObject root;
        [SerializeField] Transform categoryParent;

        public static HelpView Create()
        {
            return UICreator.CreatePage<HelpView>("Prefabs/UI/Help/HelpUI");
        }

        private ReactiveCollection<HelpCategory> createdCategories = new ReactiveCollection<HelpCategory>();

        IObservable<HelpCategory> _onClickCategory;
        public IObservable<HelpCategory> OnClickCategory
        {
            get
            {
                // Follows the same pattern as the element stream in each category: the current
                // count is emitted on subscribe, every change merges again, Switch drops the old
                // merge, and RefCount shares one upstream.
                return _onClickCategory ?? (_onClickCategory = createdCategories.ObserveCountChanged(true)
                    .Select(_ => createdCategories.Select(c => c.OnClick).Merge())
                    .Switch()
                    .Publish()
                    .RefCount());
            }
        }

        IObservable<HelpElement> _onClickElement;
        public IObservable<HelpElement> OnClickElement
        {
            get
             {
                // Merges each category's own OnClickElement, so element clicks pass through two
                // levels of merging.
                return _onClickElement ?? (_onClickElement = createdCategories.ObserveCountChanged(true)
                    .Select(_ => createdCategories.Select(c => c.OnClickElement).Merge())
                    .Switch()
                    .Publish()
                    .RefCount());
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void Clear()
        {
            for (int i = 0; i < categoryParent.childCount; i++)
            {
                Destroy(categoryParent.GetChild(i).gameObject);
            }
            createdCategories.Clear();
        }

        public void CreateCategory(HelpCategoryDTO category, IEnumerable<HelpContentDTO> includeContents)
        {
            HelpCategory createdCategory = HelpCategory.Create(categoryParent);
            createdCategory.Init(category, includeContents.ToArray());
            // Categories start collapsed and are added only after Init, so the new merge sees each
            // category with its elements already built.
            createdCategory.Switch(false);
            createdCategories.Add(createdCategory);
        }

        public void Dispose()
        {
            createdCategories.ForEach(c => c.DisposeSafe());
            createdCategories.DisposeSafe();
        }

        public void OnDestroy()
        {
            Dispose();
        }

    }
}
