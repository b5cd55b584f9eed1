/*
 * One division row. Create or CreateSmall instantiates the large or small prefab, and SetData
 * fills it from a group of characters keyed by division id. SetData creates one SelectCharacter
 * child per character and merges their clicks into OnClickCharacter, which stays null until
 * SetData runs, so subscribe only after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ContentList.CharacterList
{
    // 隊
    public class SelectDivision : MonoBehaviour
    {
        [SerializeField]
        private DivisionLargeImage divImage = default;
        [SerializeField]
        private Text txtDivisionName = default;
        [SerializeField]
        private Transform characterParent = default;
        /// <summary>
        /// Appended to by SetData and never cleared, so a second SetData call keeps the earlier
        /// buttons and includes their clicks in the new merge.
        /// </summary>
        public List<SelectCharacter> contents = new List<SelectCharacter>();
        /// <summary>
        /// 生成用メソッド
        /// </summary>
        /// <returns>生成したオブジェクトを返す</returns>
        public static SelectDivision Create(Transform parent)
        {
            var filePath = "Prefabs/UI/Content/SelectDivision";
            return UICreator.Create<SelectDivision>(filePath, parent);
        }

        /// <summary>
        /// 生成用メソッド
        /// </summary>
        /// <returns>生成したオブジェクトを返す</returns>
        public static SelectDivision CreateSmall(Transform parent)
        {
            var filePath = "Prefabs/UI/Content/SelectDivisionSmall";
            return UICreator.Create<SelectDivision>(filePath, parent);
        }

        public IObservable<int> OnClickCharacter { get; private set; }
        public int DivisionID { get; private set; }
        /// <summary>
        /// セレクトボタンの中にあるデータのセット
        /// </summary>
        /// <param name="group"></param>
        /// 画像のセット
        public void SetData(IGrouping<int, Character> group)
        {
            DivisionID = group.Key;
            divImage.divisionId.Value = DivisionID;
            // The group key is looked up in the division master data to get the display name.
            txtDivisionName.text = Division.Get(DivisionID).name;
            group.ForEach(chara =>
            {
                var selectCharacter = SelectCharacter.Create(characterParent);
                selectCharacter.SetData(chara.character_id, chara.name);
                contents.Add(selectCharacter);
            });

            // The merge covers the list as it stands at this moment; a later SetData replaces the
            // property with a new merge over the whole list.
            OnClickCharacter = Observable.Merge(contents.Select(content => content.OnClick));
        }
    }
}
