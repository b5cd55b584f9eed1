/*
 * Serializable bundle passed along with a page transition: the target page, an optional data
 * dictionary and two flags.
 */
namespace Jallalio
{
    using System.Collections.Generic;
    using System;
    using Jallalio.Home;

    /// <summary> 画面遷移で渡す情報 </summary>
    [Serializable]
    public class TransitionData
    {
        public PageType pageType;
        public Dictionary<string, object> data;
        public bool byAccordionMenu;
        /// <summary>
        /// Defaults to true for every constructor; only the four-argument constructor can set it to
        /// false.
        /// </summary>
        public bool registerToBackStack = true;

        public TransitionData() { }

        /// <summary>
        /// Leaves data null, so readers must handle a missing dictionary.
        /// </summary>
        public TransitionData(PageType pageType)
        {
            this.pageType = pageType;
            this.data = null;
        }

        public TransitionData(PageType pageType, Dictionary<string, object> data)
        {
            this.pageType = pageType;
            this.data = data;
        }

        public TransitionData(PageType pageType, Dictionary<string, object> data, bool registerToBackStack, bool byAccordionMenu)
        {
            this.pageType = pageType;
            this.data = data;
            this.registerToBackStack = registerToBackStack;
            this.byAccordionMenu = byAccordionMenu;
        }

    }
}
