/*
 * Holds one quest's archive state from the server, its quest id and whether it has been read. On
 * demand it fills category, chapter and order details from master tables. SetDetail tries the
 * master lookups in a fixed order (main quest, sub quest, event adv, archive event, character
 * quest) and keeps the first one that has a row for QuestID. The detail fields keep their default
 * values until such a match is found.
 */
using Spy.Common;
using Jallalio.Master;

namespace Jallalio.Model
{
    /// <summary>
    /// クエスト情報のモデルクラス
    /// </summary>
    public class UserArchiveModel
    {
        //----------------------------------------------
        #region サーバーから取得する値

        /// <summary>
        /// クエストID
        /// </summary>
        public int QuestID { get; private set; }

        /// <summary>
        /// 詳細を見たフラグ
        /// </summary>
        public bool ReadFlag { get; private set; }
        #endregion
        //----------------------------------------------

        private bool IsSetDetail;
        /// <summary>
        /// The meaning of ChapterId depends on Category: it holds a chapter id for main and sub
        /// quests, an event id for events, and a character id for character quests.
        /// </summary>
        public QuestCategory Category;
        public int SubQuestId;
        /// <summary>
        /// Set only when the quest is found as a sub quest.
        /// </summary>
        public string SubQuestBannerFileName;
        public int ChapterId;
        /// <summary>
        /// Set only when the quest is found as a main quest.
        /// </summary>
        public string ChapterName;
        public int Order;


        public UserArchiveModel(TUserArchive t_user_archive)
        {
            QuestID = t_user_archive.QuestId;
            // The server sends the flag as an int, and only exactly 1 counts as read.
            ReadFlag = t_user_archive.ReadFlag == 1;
        }

        /// <summary>
        /// Only the read flag is refreshed; QuestID keeps the value from the constructor.
        /// </summary>
        public void Update(TUserArchive t_user_archive)
        {
            ReadFlag = t_user_archive.ReadFlag == 1;
        }

        /// <summary>
        /// マスターからQuestIDをもとに詳細データをセットする
        /// </summary>
        public void SetDetail()
        {
            // IsSetDetail latches once a table matches, so later calls skip every lookup. When no
            // table matches, the flag stays false and each call repeats all five lookups.
            if (IsSetDetail)
            {
                return;
            }

            // The order of checks decides the category when an id appears in more than one table,
            // for example main wins over sub.
            var mainquestMission = MainquestMission.GetByQuestId(QuestID);
            if (mainquestMission != null)
            {
                Category = QuestCategory.Main;
                ChapterId = mainquestMission.chapter_id;
                Order = mainquestMission.order;
                ChapterName = MainquestChapter.Get(ChapterId).chapter_name;
                IsSetDetail = true;
                return;
            }

            var subquestMission = SubquestMission.GetByQuestId(QuestID);
            if (subquestMission != null)
            {
                Category = QuestCategory.Sub;
                SubQuestId = subquestMission.sub_quest_id;
                SubQuestBannerFileName = Subquest.Get(SubQuestId).banner_img;
                ChapterId = subquestMission.chapter_id;
                Order = subquestMission.order;
                IsSetDetail = true;
                return;
            }

            // Both event tables map to the Event category and store event_id in ChapterId.
            var eventAdv = EventAdv.GetByQuestId(QuestID);
            if (eventAdv != null)
            {
                Category = QuestCategory.Event;
                ChapterId = eventAdv.event_id;
                Order = eventAdv.order;
                IsSetDetail = true;
                return;
            }

            var archiveEventMission = ArchiveEventMission.GetByQuestId(QuestID);
            if (archiveEventMission != null)
            {
                Category = QuestCategory.Event;
                ChapterId = archiveEventMission.event_id;
                Order = archiveEventMission.order;
                IsSetDetail = true;
                return;
            }

            var characterquestMission = CharacterquestMission.GetByQuestId(QuestID);
            if (characterquestMission != null)
            {
                // For character quests, ChapterId stores the character id.
                Category = QuestCategory.Character;
                ChapterId = characterquestMission.character_id;
                Order = characterquestMission.order;
                IsSetDetail = true;
                return;
            }
        }
    }
}
