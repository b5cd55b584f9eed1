/*
 * Holds the page's unit quest groups keyed by unit id, and the DTO that each unit button is given.
 * The DTO carries flags computed by the page, plus titles looked up lazily from master data and
 * cached.
 */
using Jallalio.Home.ScenarioArchive;
using Jallalio.Master;
using System;
using System.Collections.Generic;

namespace Jallalio.Home.QuestSelect.CharacterQuest.Model {
    public class CharacterQuestUnitSelectPageModel : IDisposable {
        public Dictionary<int, UnitQuestGroupDTO> UnitQuests = new Dictionary<int, UnitQuestGroupDTO>();

        public void Dispose() {
        }

        public class UnitQuestGroupDTO : IQuestGroupDTO {
            // キャッシュ
            private CharacterquestChapter _mCharacterquestChapter;
            private Unit _mUnit;

            // 開放
            public bool IsRelease { get; set; }
            // 表示
            public bool IsView { get; set; }
            // 「NEW」が付与される
            public bool IsNew { get; set; }
            // クリア状態
            public bool IsClear { get; set; }
            // コンプリート状態
            public bool IsComplete { get; set; }
            // ユニットID
            public int UnitId { get; set; }
            public int Id { get; set; }
            // キャラクターのユニットクエストマスタ
            public CharacterquestChapter mCharacterquestChapter {
                get {
                    if (this._mCharacterquestChapter == null) {
                        this._mCharacterquestChapter = CharacterquestChapter.GetByUnitId(UnitId);
                    }
                    return this._mCharacterquestChapter;
                }
            }
            public Unit mUnit {
                get {
                    if (this._mUnit == null) {
                        this._mUnit = Unit.Get(UnitId);
                    }
                    return this._mUnit;
                }
            }
            /// <summary>
            /// Title1 is the unit's nickname and Title2 is its chapter description, both read
            /// through the cached lookups.
            /// </summary>
            public string Title1 => mUnit.nickname;
            public string Title2 => mCharacterquestChapter.chapter_description;
        }

        /// <summary>
        /// Adds scenario type, character, chapter and archive title fields on top of a unit quest
        /// group.
        /// </summary>
        public class CharacterArchiveGroupDTO : UnitQuestGroupDTO {
            public CharacterScenarioType ScenarioType { get; set; }
            public int CharacterId { get; set; }
            public int ChapterId { get; set; }
            public string TitleArchive1 { get; set; }
            public string TitleArchive2 { get; set; }
        }
    }
}
