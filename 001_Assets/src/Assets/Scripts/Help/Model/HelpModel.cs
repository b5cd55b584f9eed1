/*
 * Turns a help list response into view data. The category list becomes an array of category DTOs
 * in response order, and each help entry becomes a content DTO filed under its category number.
 * Entries within one category keep the order they arrive in, and neither collection is sorted by
 * Order here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Help;
using static Spy.Help.ResponseList.Types;

namespace Jallalio.Home.Help.Model
{
    public class HelpModel : IDisposable
    {
        public readonly HelpCategoryDTO[] HelpCategories;
        /// <summary>
        /// Read-only view over the grouped lists; a category with no entries has no key, so look it
        /// up with TryGetValue or ContainsKey.
        /// </summary>
        public IReadOnlyDictionary<int, List<HelpContentDTO>> HelpContents
        {
            get
            {
                return _helpContents;
            }
        }

        Dictionary<int, List<HelpContentDTO>> _helpContents = new Dictionary<int, List<HelpContentDTO>>();

        public HelpModel(Spy.Help.ResponseList response)
        {
            HelpCategories =
                response.MHelpCategoryList
                    .Select((m) => new HelpCategoryDTO(m))
                    .ToArray();

            var helpContents = response.MHelpList
                    .Select((m) => new HelpContentDTO(m));

            // The first entry of a category creates its list and later ones append to it. For
            // example, entries in categories 2, 1, 2 give key 2 with two entries and key 1 with
            // one.
            foreach (var helpContent in helpContents)
            {
                if (_helpContents.ContainsKey(helpContent.Category))
                {
                    _helpContents[helpContent.Category].Add(helpContent);
                }
                else
                {
                    _helpContents.Add(
                        helpContent.Category,
                        new List<HelpContentDTO>() { helpContent }
                    );
                }
            }
        }

        public void Dispose()
        {

        }
    }

    public class HelpCategoryDTO
    {
        /// <summary>
        /// Copies the category number, sort order and name out of the response message.
        /// </summary>
        public HelpCategoryDTO(MHelpCategory mHelpCategory)
        {
            Category = mHelpCategory.Category;
            Order = mHelpCategory.Order;
            Name = mHelpCategory.Name;
        }
        public int Category { get; private set; }
        public int Order { get; private set; }
        public string Name { get; private set; }
    }

    public class HelpContentDTO
    {
        public HelpContentDTO(MHelp mHelp)
        {
            ID = mHelp.Id;
            Category = mHelp.Category;
            Order = mHelp.Order;
            Title = mHelp.Title;
            Contents = mHelp.Contents;
        }

        public int ID { get; private set; }
        public int Category { get; private set; }
        public int Order { get; private set; }
        public string Title { get; private set; }
        public string Contents { get; private set; }
    }
}
