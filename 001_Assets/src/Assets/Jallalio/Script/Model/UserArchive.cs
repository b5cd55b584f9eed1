/*
 * Holds the archive entries for one character, one UserArchiveModel per quest id, and answers
 * lookups on them. Server rows go through Update, which adds a model for an unseen QuestId or
 * refreshes the read flag of the existing one. CreateDetail then fills each model's details from
 * master data. Every lookup is a linear scan by QuestID, and the completion checks read ReadFlag.
 */
using System.Collections.Generic;
using System.Linq;
using Spy.Common;

namespace Jallalio.Model
{
    /// <summary>
    /// 1キャラクター分のユーザーデータ
    /// </summary>
    public class UserArchive
    {
        /// <summary>
        /// クエスト一覧
        /// </summary>
        public List<UserArchiveModel> archiveList = new List<UserArchiveModel>();

        /// <summary>
        /// 初期化
        /// </summary>
        public UserArchive() {}

        /// <summary>
        /// ユーザーの資料情報のアップデート
        /// </summary>
        public void Update(IEnumerable<TUserArchive> t_user_archive_list)
        {
            // Each row goes through the single-row Update, so repeated quest ids in one batch
            // collapse into one entry.
            foreach (var userArchive in t_user_archive_list)
            {
                Update(userArchive);
            }
        }

        /// <summary>
        /// ユーザーの資料情報のアップデート
        /// </summary>
        public void Update(TUserArchive t_user_archive)
        {
            // Picks the first entry with the same QuestID; null means the quest is not stored yet.
            var userArchive = archiveList.Find(archive => archive.QuestID == t_user_archive.QuestId);

            //なければ追加
            if (userArchive == null)
            {
                var model = new UserArchiveModel(t_user_archive);
                archiveList.Add(model);
            }
            //あれば更新
            else
            {
                userArchive.Update(t_user_archive);
            }
        }

        /// <see cref="UserArchiveModel.SetDetail()"/>
        public void CreateDetail()
        {
            // Models that already have their detail return early from SetDetail. Models added
            // after this call get their detail only on a later call.
            archiveList.ForEach(archive => {archive.SetDetail();});
        }

        /// <summary>
        /// 指定クエストが見つかるか
        /// </summary>
        public UserArchiveModel Find(int questId)
        {
            // Returns null when the quest is not in the list.
            return archiveList.FirstOrDefault(archive => archive.QuestID == questId);
        }

        /// <summary>
        /// 指定クエストが含まれているか
        /// </summary>
        public bool Contains(int questId)
        {
            var userArchive = archiveList.Find(archive => archive.QuestID == questId);
            return userArchive != null;
        }

        /// <summary>
        /// 指定クエストがクリアされているか
        /// </summary>
        public bool IsCompleteArchive(int questId)
        {
            var userArchive = archiveList.Find(archive => archive.QuestID == questId);
            if (userArchive != null)
            {
                // A stored entry answers with its read flag, while a quest that is not stored
                // counts as not complete.
                return userArchive.ReadFlag;
            }

            return false;
        }

        /// <summary>
        /// 指定クエストすべてがクリアされているか
        /// </summary>
        public bool IsCompleteChapter(IEnumerable<int> questIdList)
        {
            // Stops at the first quest that is either missing or unread. An empty id list returns
            // true. Example: ids {1, 2} with 1 read and 2 absent returns false when it reaches 2.
            foreach (var questId in questIdList)
            {
                var userArchive = archiveList.Find(archive => archive.QuestID == questId);
                if (userArchive == null)
                {
                    return false;
                }

                if (!userArchive.ReadFlag)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
