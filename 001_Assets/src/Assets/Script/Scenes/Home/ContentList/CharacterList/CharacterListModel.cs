/*
 * Holds the owned characters and the ascending list of their division ids, and filters them by the
 * division chosen in DivisionIdRP, where a null choice shows every character.
 */
using System;
using System.Collections.Generic;
using Jallalio.Master;
using System.Linq;
using UniRx;

namespace Jallalio.Home.ContentList.CharacterList
{
    public class CharacterListModel : IDisposable
    {
        // DivisionIdを選べばそれで表示されるものが変わる
        public ReactiveProperty<int?> DivisionIdRP = new ReactiveProperty<int?>();
        public IEnumerable<Master.Character> characters;

        public int[] DivisionIds { get; protected set; }

        virtual public void Update()
        {
            // characters stays a lazy query, so GetAll and the ownership check run again each time
            // it is enumerated, while DivisionIds below is fixed at Update time.
            this.characters = Master.Character.GetAll().Where(chara => LocalUser.Instance.IsHaveCharacter(chara.character_id));

            // Owned characters in divisions 3, 1, 3 give DivisionIds [1, 3].
            this.DivisionIds = this.characters.GroupBy(chara => chara.division_id)
                .OrderBy(group => group.Key).Select(group => group.Key)
                .Distinct()
                .ToArray();
        }

        public CharacterListModel()
        {
            Update();
        }

        /// <summary>
        /// 表示用の値を返す。
        /// 表示用の値はDivisionIdでフィルタされている。
        /// </summary>
        public IEnumerable<Master.Character> DisplayModels()
        {
            if (DivisionIdRP.Value.HasValue)
                return characters.Where(chara => chara.division_id == DivisionIdRP.Value.Value);
            return characters;
        }

        public void Dispose()
        {
            DivisionIdRP.Dispose();
        }
    }
}
