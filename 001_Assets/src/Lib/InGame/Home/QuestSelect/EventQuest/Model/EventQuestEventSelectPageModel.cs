/*
 * Holds the select page's state: the selected tab as a reactive value the page subscribes to, and
 * the sorted event entries that Open builds.
 */
using System;
using UniRx;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class EventQuestEventSelectPageModel : IDisposable
    {
        public ReactiveProperty<EventQuestEventSelectPage.TabType> CurrentTab =
            new ReactiveProperty<EventQuestEventSelectPage.TabType>();
        
        public EventQuestGroupDTO[] EventQuests;

        public void Dispose()
        {
            CurrentTab.DisposeSafe();
        }
    }
}
