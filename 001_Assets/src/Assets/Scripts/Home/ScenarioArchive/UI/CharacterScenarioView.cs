/*
 * The Character tab panel. It wraps a CharacterListView and passes exclamation-marker targets
 * through to it.
 */
using System.Collections.Generic;
using Jallalio.Home.ContentList.CharacterList;
using UnityEngine;

namespace Jallalio.Home.ScenarioArchive.UI
{
    public class CharacterScenarioView : MonoBehaviour
    {
        [SerializeField] private CharacterListView characterListView;

        public CharacterListView CharacterListView => characterListView;

        /// <summary>
        /// Passes the character ids on unchanged; this method adds no logic of its own.
        /// </summary>
        public void SetExclamation(IEnumerable<int> targetCharacterIds)
        {
            characterListView.SetCharacterExclamation(targetCharacterIds);
        }
    }
}
