/*
 * Holds the chapter entries the chapter select page builds, one per visible chapter. Each entry
 * carries the progress flags the view uses to draw its button, and Dispose has nothing to release.
 */
using System;
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.MainQuest.Model
{
    public class MainQuestChapterSelectPageModel : IDisposable
    {
        public struct ChapterGroupDTO : IQuestGroupDTO
        {
            MainquestChapter _mMainquestChapter;

            public int ChapterId { get; set; }
            public bool IsRelease { get; set; }
            public bool IsView { get; set; }

            public bool IsNew { get; set; }
            public bool IsClear { get; set; }
            public bool IsComplete { get; set; }


            /// <summary>
            /// Looks up the chapter master by ChapterId on first read and caches it in the struct.
            /// </summary>
            public MainquestChapter mMainquestChapter
            {
                get
                {
                    if (_mMainquestChapter == null)
                    {
                        _mMainquestChapter = MainquestChapter.Get(ChapterId);
                    }
                    return _mMainquestChapter;
                }
            }
        }

        public ChapterGroupDTO[] ChapterGroupDTOs;

        public void Dispose()
        {
        }
    }
}
