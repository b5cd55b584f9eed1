/*
 * Holds one visit's state for the quest info page: the selected book tab, quest id, book and
 * mission data, the three mission clear flags and the back-navigation target, all filled by the
 * page's Prepare.
 */
using System;
using Jallalio.Master;
using Jallalio.Quest;
using UniRx;

namespace Jallalio.Home.QuestSelect
{
    public class QuestInfoModel : IDisposable
    {
        public ReactiveProperty<BookType> currentTab = new ReactiveProperty<BookType>();
        public int questId;

        public QuestBookModel questBookModel;

        public QuestMissionModel questMissionModel;

        public bool isClearMission1;
        public bool isClearMission2;
        public bool isClearMission3;

        public BackToHomeModel backToHomeModel;

        public void Dispose()
        {
            currentTab.DisposeSafe();
        }
    }
}
