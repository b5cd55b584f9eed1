/*
 * Takes its characters from ids the caller supplies instead of checking ownership; the emptied
 * Update leaves characters and DivisionIds null until UpdateCharacters runs.
 */
using System;
using System.Collections.Generic;
using Jallalio.Master;
using System.Linq;

namespace Jallalio.Home.ContentList.CharacterList
{
    public class CharacterListModelInArchive : CharacterListModel
    {
        public void UpdateCharacters(IEnumerable<Tuple<int, bool>> characterIds)
        {
            // Only each tuple's id is used, and zero ids and repeats drop out, so
            // (5,true),(0,false),(5,false) yields character 5 once.
            this.characters = characterIds.Select(data => data.Item1)
                .Where(id => id != 0).Distinct().Select(Character.Get);

            this.DivisionIds = this.characters.GroupBy(chara => chara.division_id)
                .OrderBy(group => group.Key).Select(group => group.Key)
                .Distinct()
                .ToArray();
        }

        public override void Update()
        {
            //fetch時に非負荷でデータアクセスされるのを防ぐため、updateteの処理を殺す
        }
    }
}
