/*
 * Holds the chapter entries for the sub-quest chapter page. Each entry carries a sub-quest id, a
 * chapter id and progress flags, and looks up its master chapter record on first read. Dispose
 * releases nothing.
 */
using UnityEngine;
using System;

namespace Jallalio.Home.QuestSelect.SubQuest.Model
{
    public class SubQuestChapterSelectPageModel : IDisposable
    {
        public ChapterGroupDTO[] ChapterGroupDTOs;

        public void Dispose()
        {
        }
    }

    public class ChapterGroupDTO : IQuestGroupDTO
    {
        public int SubQuestId { get; set; }
        public int ChapterId { get; set; }

        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }

        private Jallalio.Master.SubquestChapter _mSubQuestChapter;
        public Jallalio.Master.SubquestChapter mSubQuestChapter {
            get {
                // The lookup runs once per instance, and a null result is looked up again on the
                // next read.
                if (_mSubQuestChapter == null) {
                    _mSubQuestChapter = Jallalio.Master.SubquestChapter.Get(SubQuestId, ChapterId);
                }
                return _mSubQuestChapter;
            }
        }
    }
}
