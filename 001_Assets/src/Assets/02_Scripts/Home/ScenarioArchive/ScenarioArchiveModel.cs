/*
 * Builds the lists that the scenario archive screen shows, from the local user's archive entries
 * and from master data. The constructor and Update rebuild the archive detail, and the static
 * Display properties then read LocalUser.Instance.UserArchive.archiveList through DisplayCategory.
 * The character and event lists pair each id with a flag that is true only when all of that id's
 * entries are read or complete. Every result is a deferred LINQ query, so it is recomputed from
 * the current user state each time it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Home.ContentList.CharacterList;
using Jallalio.Home.QuestSelect.CharacterQuest.UI;

namespace Jallalio.Home.ScenarioArchive
{
    public class ScenarioArchiveModel
    {
        /// <summary>
        /// Creating the model refreshes the archive detail through Update, and the page does this
        /// before it reads the Display properties.
        /// </summary>
        public ScenarioArchiveModel()
        {
            Update();
        }

        public void Update()
        {
            CreateDetail();
        }

        void CreateDetail()
        {
            LocalUser.Instance.UserArchive.CreateDetail();
        }

        public CategoryType CurrentCategory { get; set; }

        public static IEnumerable<UserArchiveModel> DisplayMain
        {
            // DisplayCategory returns Main entries with the highest Order first, and the key-based
            // Distinct on ChapterId then collapses entries that share a chapter.
            get { return DisplayCategory(QuestCategory.Main).Distinct(archive => archive.ChapterId); }
        }

        public static IEnumerable<UserArchiveModel> DisplaySub
        {
            get { return DisplayCategory(QuestCategory.Sub).Distinct(archive => archive.SubQuestId); }
        }

        /// <summary>
        /// Friendly characters keep the flag from releaseFriendlyCharacterIds. Character-category
        /// archives are grouped by ChapterId, which serves as the character id here, and ids that
        /// are already friendly are skipped. Each remaining id is flagged true only when every
        /// entry has ReadFlag. Distinct removes equal tuples, and OrderBy sorts the tuples by id
        /// first and then by flag.
        /// </summary>
        public static IEnumerable<Tuple<int, bool>> DisplayCharacterIds
        {
            get
            {
                // フレンドリーで解放したキャラ
                var friendlyCharacterIds = releaseFriendlyCharacterIds();

                // ids is a lazy projection, so each Contains check below runs the friendly query
                // again.
                var ids = friendlyCharacterIds.Select(t => t.Item1);

                // フレンドリー 以外で解放したキャラ
                var uniqueCharacterIds = DisplayCategory(QuestCategory.Character)
                    .GroupBy(archiveModel => archiveModel.ChapterId)
                    .Where(group => !ids.Contains(group.Key))
                    .Select(group => new Tuple<int, bool>(group.Key, !group.Any(u => !u.ReadFlag)));


                // 2つを連結し、order順に並び替えて Distinct で重複を削除する
                return friendlyCharacterIds.ConcatSafe(uniqueCharacterIds).Distinct().OrderBy(id => id);
            }
        }

        /// <summary>
        /// For example, event archives for chapter 3 that are all read give (3,true). Closed events
        /// {3,5} then add only (5,false), so the result is (3,true),(5,false). Closed events
        /// outside the archive are always treated as unread.
        /// </summary>
        public static IEnumerable<Tuple<int, bool>> DisplayEventIds
        {
            get
            {
                // 開催中で解放しているイベント
                var releaseEvents = DisplayCategory(QuestCategory.Event)
                    .GroupBy(archiveModel => archiveModel.ChapterId)
                    .Select(group => new Tuple<int, bool>(group.Key, !group.Any(u => !u.ReadFlag)));
                var ids = releaseEvents.Select(t => t.Item1);

                // 終了している解放済みのイベント
                var otherEventIds = releaseEventIdOutTerm().Where(id => !ids.Contains(id)).Select(id => new Tuple<int, bool>(id, false));

                // releaseEvents + otherEvents をorderで並び替え、Distinct で重複削除
                return releaseEvents.ConcatSafe(otherEventIds).Distinct().OrderBy(t => t.Item1);
            }
        }

        /// <summary>
        /// Each tip inside its start/end period becomes a TipsDTO whose flag says whether its id is
        /// in AlreadyShowTipsIdList. Because the query is lazy, that list is read at enumeration
        /// time, not when the property is accessed.
        /// </summary>
        public IEnumerable<TipsDTO> DisplayTips => Tips.GetAll().Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at)).Select(tips =>
        {
            var checkFlag = LocalUser.Instance.AlreadyShowTipsIdList.Contains(tips.tips_id);
            return new TipsDTO(tips.tips_id, tips.image, tips.title, checkFlag);
        });
        
        /// <summary>
        /// Main is sorted by Order in descending order and every other category in ascending order,
        /// and DisplayMain depends on this.
        /// </summary>
        static IEnumerable<UserArchiveModel> DisplayCategory(QuestCategory category)
        {
            // Mainのみ降順で並び替える
            if(category == QuestCategory.Main)
                return LocalUser.Instance.UserArchive.archiveList.Where(archive => archive.Category == category).OrderByDescending(archive => archive.Order);
            
            return LocalUser.Instance.UserArchive.archiveList.Where(archive => archive.Category == category).OrderBy(archive => archive.Order);
        }

        /// <summary>
        /// Scans archive entries of every category for friendly adventure quests, and each match
        /// yields both characters of its CharacterFriendly pair together with that quest's
        /// completion. Grouping by character id means that, for example, a character in two
        /// friendly quests with only one complete becomes (id,false).
        /// </summary>
        static IEnumerable<Tuple<int, bool>> releaseFriendlyCharacterIds()
        {
            // 全体から圧縮クエストを取得
            var advCharacters = LocalUser.Instance.UserArchive.archiveList.SelectMany(archive => CharacterFriendlyAdv.GetByQuestId(archive.QuestID));

            // 解放されているかチェック
            var friendly = advCharacters.Select(
                adv => new
                {
                    friendly = CharacterFriendly.Get(adv.friendly_id),
                    readFlag = LocalUser.Instance.UserArchive.IsCompleteArchive(adv.quest_id)
                });

            // フレンドリー2体のIDを返す
            var idAndRead = friendly.SelectMany(a => new[]
            {
                new Tuple<int, bool>(a.friendly.character_id_1, a.readFlag),
                new Tuple<int, bool>(a.friendly.character_id_2, a.readFlag)
            });


            return idAndRead.GroupBy(t => t.Item1).Select(group => new Tuple<int, bool>(group.Key, group.All(t => t.Item2)));
        }

        /// <summary>
        /// A closed event chapter counts when FindUnit finds any of its four units for the user. An
        /// event id can appear once per matching chapter, and DisplayEventIds merges these equal
        /// (id,false) tuples with Distinct.
        /// </summary>
        static IEnumerable<int> releaseEventIdOutTerm()
        {
            // 終了してるもので自分が使ったことがあるフレンドのみ
            return ArchiveEventChapter.GetClosedAll().Where(
                archive => LocalUser.Instance.FindUnit(archive.unit_id_1) != null ||
                           LocalUser.Instance.FindUnit(archive.unit_id_2) != null ||
                           LocalUser.Instance.FindUnit(archive.unit_id_3) != null ||
                           LocalUser.Instance.FindUnit(archive.unit_id_4) != null).Select(
                archive => archive.event_id);
        }
    }
}
