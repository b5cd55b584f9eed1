/*
 * Specializes the character list for the scenario archive: each division row is built from the
 * small division prefab, and the empty-state text uses the scenario-specific no-data message.
 */
using UnityEngine;

namespace Jallalio.Home.ContentList.CharacterList
{
    /// <summary>
    /// シナリオ一覧の表示コンテンツ
    /// </summary>
    public class CharacterListViewInScenarioArchive : CharacterListView
    {
        #region Funcs
        /// <summary>
        /// セレクト隊ボタンの生成
        /// </summary>
        /// <returns>生成されたセレクト隊ボタン</returns>
        protected override SelectDivision Create(Transform parent)
        {
            return SelectDivision.CreateSmall(parent);
        }

        protected override void SetNoDateText()
        {
            txtNoData.text = WordManager.GetWord("msg_no_data_scenario");
        }
        #endregion
    }
}
