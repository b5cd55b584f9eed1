/*
 * Holds the page's per-open state: the card DTOs keyed by character id, and an optional division
 * filter in which null means no filtering.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Jallalio.Home.QuestSelect.CharacterQuest.Model
{
    public class CharacterQuestCharacterSelectPageModel : IDisposable
    {
        public Dictionary<int, CharacterQuestGroupDTO> CharacterQuests = new Dictionary<int, CharacterQuestGroupDTO>();

        public ReactiveProperty<int?> DivisionIdFilter = new ReactiveProperty<int?>();

        public void Dispose()
        {
            DivisionIdFilter.Dispose();
        }
    }
}
