/*
 * Data holders for the sub-quest story selection page. The page model keeps the story entries.
 * Each entry carries release, viewed, new, clear and complete flags plus a sub-quest id and its
 * master record.
 */
using Jallalio.Master;
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.SubQuest.Model
{
    public class SubQuestStorySelectPageModel : IDisposable
    {
        /// <summary>
        /// The constructor does not create this array; it stays null until a caller assigns it.
        /// </summary>
        public SubQuestStoryDTO[] SubQuests;
        public SubQuestStorySelectPageModel()
        {
        }
        public void Dispose()
        {
        }
    }

    public class SubQuestStoryDTO : IQuestGroupDTO
    {
        public SubQuestStoryDTO()
        {
        }
        // 解放できるか
        public bool IsRelease { get; set; }
        // 閲覧済みか
        public bool IsView { get; set; }
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        //  選択されたSubQuest
        public int SubQuestId { get; set; }
        public Subquest mSubQuest { get; set; }
    }
}
