/*
 * Lists all Character master rows, narrowed by the divisions chosen in a division filter model.
 * Initialize must run before UpdateFilter, because DivisionFilter is null until then. UpdateFilter
 * rebuilds filteredModels from the full list on each call.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;

namespace Jallalio.Model
{
    /// <summary>
    /// キャラクターリストのフィルター・ソート情報のクラス。
    /// </summary>
	public class CharacterListWithFilterSort : ListWithFilterSortBase<Character>
    {
        public CharacterListWithFilterSort()
            : base()
        {
        }
        
        public FilterContentModel DivisionFilter {
            get;
            private set;
        }

        public override IEnumerable<Character> BaseModels()
        {
            return Character.GetAll();
        }

        public override IEnumerable<Character> DisplayModels()
        {
            return filteredModels;
        }

        public override void Initialize()
        {
            DivisionFilter = FilterContentModel.Division();
        }

        public override void UpdateFilter()
        {
            filteredModels = BaseModels();
            if (DivisionFilter.IsSelected) {
                // Where is deferred, so SelectedIDList is checked when the result is enumerated.
                // When nothing is selected, this step is skipped and every character is kept.
                filteredModels = filteredModels.Where (character => DivisionFilter.SelectedIDList.Contains(character.division_id));
            }
        }
    }
}
