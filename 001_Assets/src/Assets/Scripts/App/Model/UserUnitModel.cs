/*
 * Describes one unit the user owns, or a preview unit built from an ID and a level, by joining
 * master records for the unit, character, skills, growth and default weapon with per-user values
 * from the server. Stats are put together on demand: BaseParameter comes from the unit and its
 * level, the equipped weapon's contribution is computed from that base, the unit board adds its
 * bonus, and quest totals also add a friendship bonus. That bonus exists only after one of the
 * SetFriendlyParameter overloads has run. Many getters read LocalUser.Instance at call time, so
 * their results follow the shared user state.
 */
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Model
{
    public class UserUnitModel
    {
        /// <summary>
        /// Created on the first Update and reused after that, so later server updates only refresh
        /// its evolve group and rarity bounds.
        /// </summary>
        public EvolveModel evolve;

        /// <summary>
        /// Master records are loaded before Update because Update reads Unit for the evolve group,
        /// the maximum rarity and the base stats.
        /// </summary>
        public UserUnitModel(TUserUnit t_user_unit)
        {
            UnitID = t_user_unit.UnitId;
            Unit = Unit.Get(UnitID);
            Character = Character.Get(Unit.character_id);
            UnitSkill = UnitSkill.Get(Unit.unit_id);
            UnitGrowth = UnitGrowth.Get(Unit.level_growth_type);
            // Stores the weapon master's category for the unit's default weapon; CanEquip compares
            // it with the integer value of a WeaponType.
            DefaultWeaponType = Jallalio.Master.Weapon.Get(Unit.default_weapon_id).category;
            Update(t_user_unit);
        }

        /// <summary>
        /// Builds a preview without calling Update, so evolve, LvExp, MaxLevel, Exp, CurrentRarity,
        /// ObtainedTime and UnitBoard keep their default values, and AvatarRarity takes the master
        /// rarity.
        /// </summary>
        public UserUnitModel(int unitId, int lv)
        {
            UnitID = unitId;
            Unit = Unit.Get(UnitID);
            Character = Character.Get(Unit.character_id);
            UnitSkill = UnitSkill.Get(Unit.unit_id);
            UnitGrowth = UnitGrowth.Get(Unit.level_growth_type);
            Level = lv;
            AvatarRarity = Unit.rarity;
            DefaultWeaponType= Jallalio.Master.Weapon.Get(Unit.default_weapon_id).category;
            BaseParameter = new Parameter(Unit, Level);
        }

        #region マスターパラメーター
        /// <summary>
        /// ユニットId
        /// </summary>
        public int UnitID { get; private set; }

        /// <summary>
        /// ユニットパラメーター
        /// </summary>
        public Unit Unit { get; private set; }

        /// <summary>
        /// キャラクター
        /// </summary>
        public Character Character { get; private set; }

        /// <summary>
        /// ユニットスキル
        /// </summary>
        public UnitSkill UnitSkill { get; private set; }

        /// <summary>
        /// ユニットの成長テーブル
        /// </summary>
        public UnitGrowth UnitGrowth { get; private set; }

        /// <summary>
        /// キャラ名
        /// </summary>
        public string CharacterName { get { return Character.name; } }

        /// <summary>
        /// コードネーム
        /// </summary>
        public string CodeName { get { return Character.code_name; } }

        /// <summary>
        /// CV
        /// </summary>
        public string CV { get { return Character.cv; } }

        /// <summary>
        /// 身長
        /// </summary>
        public string Height { get { return Character.height; } }

        /// <summary>
        /// 誕生日
        /// </summary>
        public string Birthday { get { return Character.birthday; } }

        /// <summary>
        /// 種別
        /// </summary>
        public string DivisionName { get { return Division.Get(Character.division_id).name; } }

        /// <summary>
        /// ユニット名
        /// </summary>
        public string UnitName { get { return Unit.Name; } }

        /// <summary>
        /// ルビ
        /// </summary>
        public string Ruby { get { return Character.ruby; } }

        /// <summary>
        /// ニックネーム
        /// </summary>
        public string Nickname { get { return Unit.nickname; } }

        /// <summary>
        /// 説明
        /// </summary>
        public string Description { get { return Character.description; } }

        /// <summary>
        /// フォーム
        /// </summary>
        public int Style { get { return Unit.style; } }

        /// <summary>
        /// 最初のレアリティ
        /// </summary>
        public int InitialRarity { get { return Unit.rarity; } }

        #endregion

        #region オーナーのパラメーター



        /// <summary>
        /// レベル
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// レベルMax
        /// </summary>
        public int MaxLevel { get; private set; }

        /// <summary>
        /// 経験値
        /// </summary>
        public int Exp { get; private set; }

        /// <summary>
        /// アバターレアリティ
        /// </summary>
        public int AvatarRarity { get; private set; }

        /// <summary>
        /// 装備武器
        /// </summary>
        public UserWeaponModel EquipWeapon
        {
            get
            {
                // Looked up again on every read from the unit ID and the default weapon ID; the
                // parameter totals, IsEquipDefault and the normal-attack skill all go through this
                // property.
                return LocalUser.Instance.FindUnitWeapon(Unit.unit_id, Unit.default_weapon_id);
            }
        }

        /// <summary>
        /// ユニットが開放しているボード
        /// </summary>
        public UserBoardModel UnitBoard { get; private set; }

        /// <summary>
        /// ユニットの親密度
        /// </summary>
        public UserCharacterFriendlyModel CharacterFriendly { get; private set; }

        /// <summary>
        /// ベースパラメーター
        /// </summary>
        public Parameter BaseParameter { get; private set; }

        /// <summary>
        /// 武器増加値
        /// </summary>
        public Parameter EquipParameter { get { return EquipWeapon.parameter; } }

        /// <summary>
        /// ユニットボードの増加値
        /// </summary>
        public Parameter BoardUnitParameter { get { return UnitBoard != null ? UnitBoard.AddParemeter : Parameter.ZeroParameter(); } }

        /// <summary>
        /// 親密度のボード増加値
        /// フレンドリーボードの取得方法が違うことに注意！
        /// </summary>
        public Parameter FriendlyParameter { get; private set; }

        /// <summary>
        /// フレンドリーボードの増加値を入れる（デッキ）
        /// トップとクエスト結果でしか使われない
        /// </summary>
        public void SetFriendlyParameter(int deckNo)
        {
            // 所持デッキからデッキIndexの情報を取り出し
            var targetDeckNo = LocalUser.Instance.UserDeckList.Where(x => x.Value.id == deckNo).FirstOrDefault();
            // When no deck matches, FirstOrDefault returns a default KeyValuePair, and comparing
            // against that default detects the miss.
            if (targetDeckNo.Equals(default(KeyValuePair<int, DeckModel>)))
            {
                FriendlyParameter = Parameter.ZeroParameter();
                return;
            }

            // 取得情報をもとに、現在のデッキ主人公のIDを割り出す
            var mainUnitCharacterId = Character.character_id;
            // Matches the first deck member that uses this unit as either its main unit or its sub
            // unit.
            var member = targetDeckNo.Value.members.Find(x => x.MainUnitID == UnitID || x.SubUnitID == UnitID);
            if (member == null)
            {
                FriendlyParameter = Parameter.ZeroParameter();
                return;
            }

            // The bonus is computed by the deck member, so it reflects that member's pairing and
            // not this unit on its own.
            FriendlyParameter = member.GetFriendlyParameter();
        }

        /// <summary>
        /// フレンドリーボードの増加値を入れる（デッキ）
        /// トップとクエスト結果でしか使われない
        /// </summary>
        public void SetFriendlyParemeter(Jallalio.Model.DeckModel deck)
        {
            // 現在のデッキ主人公のIDを割り出す
            var member = deck.members.Find(x => x.MainUnitID == UnitID || x.SubUnitID == UnitID);
            // Unlike the deck-number overload, this one uses the deck it is given instead of
            // searching the user's decks.
            if (member == null)
            {
                FriendlyParameter = Parameter.ZeroParameter();
                return;
            }

            FriendlyParameter = member.GetFriendlyParameter();
        }

        /// <summary>
        /// スパイスバーストボード
        /// </summary>
        public bool IsReleaseJallalioBurst
        {
            get
            {
                // Always returns true, whatever the state of the board.
                return true;
            }
        }

        /// <summary>
        /// スパイスバーストスキルの強化数
        /// </summary>
        public int JallalioBurstPowerupCount
        {
            get
            {
                // Without a board the count is 0, which GetSkill passes on to choose the burst
                // skill ID.
                return UnitBoard != null ? UnitBoard.JallalioBurstPowerupCount : 0;
            }
        }
        #endregion

        #region 装備、アバターの取得
        /// <summary>
        /// 表示用のレアリティ（初期レアリティ）
        /// </summary>
        public int DisplayRarity { get { return InitialRarity; } }

        /// <summary>
        /// 現在のアバターのレアリティ
        /// 進化回数に応じて加算される
        /// </summary>
        public int CurrentRarity { get; private set; }

        /// <summary>
        /// ユニットレアリティがMAXならTrue
        /// </summary>
        public bool IsRarityMax { get { return CurrentRarity >= Unit.max_rarity; } }

        /// <summary>
        /// ゲットした時間
        /// </summary>
        public int ObtainedTime { get; private set; }

        /// <summary>
        /// 派遣に出されているかどうか
        /// </summary>
        public bool IsSpying { get { return LocalUser.Instance.UserExpedition.SpyUnitIdList.Contains(UnitID); } }

        /// <summary>
        /// デフォルトの武器タイプ
        /// </summary>
        public int DefaultWeaponType { get; private set; }

        /// <summary>
        /// 現在のアバター名
        /// </summary>
        public string AvatarName { get { return IsAvatarChanged ? EvolveAvatarName : DefaultAvatarName; } }

        /// <summary>
        /// デフォルトのアバター名
        /// </summary>
        public string DefaultAvatarName { get { return UnitID.ToString(); } }

        /// <summary>
        /// 進化後のアバター名
        /// </summary>
        public string EvolveAvatarName { get { return string.Format("{0}{1}", UnitID, "_e"); } }

        /// <summary>
        /// 進化アバターを利用するかどうか
        /// </summary>
        public bool IsAvatarChanged { get { return false; } }
        #endregion

        #region レベル取得

        /// <summary>
        /// レベルに関わる情報
        /// </summary>
        public LvExpModel LvExp { get; private set; }

        /// <summary>
        /// レベルが最大ならTrue
        /// </summary>
        public bool IsLevelMax { get { return Level == MaxLevel; } }
        #endregion

        /// <summary>
        /// 進化回数
        /// </summary>
        public int EvolveCount { get { return CurrentRarity - InitialRarity; } }

        /// <summary>
        /// 武器が進化時に戻される処理に使われる
        /// </summary>
        public bool IsEquipDefault { get { return EquipWeapon.weapon.weapon_id == Unit.default_weapon_id; } }

        /// <summary>
        /// 任意のスキルを取得する
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public Skill GetSkill(SkillCategory category)
        {
            // A skill ID of 0 means there is no skill; both unlisted categories and master IDs set
            // to 0 make the method return null.
            int skillID = 0;
            switch (category)
            {
                case SkillCategory.NormalAttack:
                    // The normal attack comes from the equipped weapon, not from the unit's skill
                    // table.
                    skillID = EquipWeapon.weapon.normal_attack_id;
                    break;
                case SkillCategory.ActiveSkill:
                    skillID = UnitSkill.active_skill_id;
                    break;
                case SkillCategory.FollowSkill:
                    skillID = UnitSkill.follow_skill_id;
                    break;
                case SkillCategory.PassiveSkill:
                    skillID = UnitSkill.passive_skill_id;
                    break;
                case SkillCategory.JallalioBurst:
                    // The burst skill ID changes with the board's power-up count, so unlocking
                    // board squares can change the skill this returns.
                    skillID = UnitSkill.GetSBSkillId(JallalioBurstPowerupCount);
                    break;
                case SkillCategory.FriendSkill:
                    skillID = UnitSkill.friend_skill_id;
                    break;
                case SkillCategory.CounterSkill:
                    skillID = UnitSkill.counter_skill_id;
                    break;
            }

            if (skillID == 0)
            {
                return null;
            }

            var skill = Skill.Get(skillID);
            return skill;
        }

        /// <summary>
        /// 任意のスキルのSPを取得する
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
		public int GetSP(SkillCategory category)
		{
			// Only the active and burst skills report SP. Any exception returns 0: for example, a
			// burst skill ID of 0 makes GetSkill return null, so reading .sp throws and the catch
			// handles it.
			try
			{
				switch (category)
				{
					case SkillCategory.ActiveSkill:
						return Skill.Get(UnitSkill.active_skill_id).sp;
					case SkillCategory.JallalioBurst:
						return GetSkill(SkillCategory.JallalioBurst).sp;
					default:
						return 0;
				}
			}
			catch
			{
				//エラーの場合、デバック確認しやすいようにフェールセーブとして０を返却する
				//NOTE: ServerのデータにNullMasterとして引かかっている場合もここに来るので注意 
				return 0;
			}
		}

        /// <summary>
        /// 距離装備できるかどうか
        /// </summary>
        public bool CanEquip(WeaponType type)
        {
            // デフォルトならtrue
            if (DefaultWeaponType == (int)type) return true;

            // 非デフォルトなら、カテゴリIDを元にボード上の取れる場所を探す
            if (UnitBoard != null)
            {
                // Finds board squares of the type that matches this weapon type; only the first
                // square's open state decides the result.
                var ids = UnitBoard.IsExistIds(type.BoardSquareTypeFromWeaponType());
                // 空のリストならfalse
                if (!ids.IsNullOrNotAny()) return UnitBoard.IsOpen(ids.First());
            }

            // Having no board, or having no square of the matching type, means a non-default
            // weapon type cannot be equipped.
            return false;
        }

        public IEnumerable<WeaponType> CanEquipTypeList()
        {
            // Tests every WeaponType value; the Where is lazy, so CanEquip runs against the board
            // state at the time the result is enumerated.
            var equipTypes = System.Enum.GetValues(typeof(WeaponType));
            var types = equipTypes.OfType<WeaponType>();
            return types.Where(type => CanEquip(type));
        }

        /// <summary>
        /// パラメーターを取得する
        /// </summary>
        public Parameter GetParameter
        {
            get
            {
                // Returns only the level-based stats, without the weapon or board bonuses.
                return BaseParameter;
            }
        }

        /// <summary>
        /// 武器と、ボードの増加分を含んだ合計値を計算する
        /// </summary>
        public Parameter GetTotalParameter
        {
            get
            {
                // The weapon's contribution is computed from BaseParameter, so Update must have
                // set the current level before this is read.
                var addParam = EquipWeapon.GetAddStatus(BaseParameter);
                var boardParam = BoardUnitParameter;
                return addParam + boardParam;
            }
        }

        /// <summary>
        /// 武器と、ボードの増加分を含んだ合計値をクエスト用に計算する
        /// </summary>
        public Parameter GetTotalQuestParameter
        {
            get
            {
                var addParam = EquipWeapon.GetAddStatus(BaseParameter);
                var boardParam = BoardUnitParameter;
                // Holds whatever the last SetFriendlyParameter call left, and stays null if
                // neither overload has been called.
                var friendlyParam = FriendlyParameter;
                return addParam + boardParam + friendlyParam;
            }
        }

        

        /// <summary>
        /// 武器による増加のレート値
        /// </summary>
        public Parameter GetEquipEffectRate
        {
            get
            {
                // Both the rate part and the flat part of the weapon bonus are derived from the
                // same BaseParameter.
                return EquipWeapon.RateParameter(BaseParameter);
            }
        }

        /// <summary>
        /// 武器による増加のAdd値
        /// </summary>
        public Parameter GetEquipEffectAdd
        {
            get
            {
                return EquipWeapon.AddParameter(BaseParameter);
            }
        }

        /// <summary>
        /// サーバーからユーザーモデルを更新する
        /// </summary>
        public void Update(TUserUnit t_user_unit)
        {
            // Rarity, level and experience are copied first because the evolve, level and
            // parameter steps below read them.
            CurrentRarity = t_user_unit.Rarity;
            Level = t_user_unit.Lv;
            MaxLevel = t_user_unit.MaxLv;
            Exp = t_user_unit.Exp;
            AvatarRarity = t_user_unit.AvatarRarity;
            ObtainedTime = t_user_unit.ObtainedTime;

			if (evolve == null)
            {
                // For example, a current rarity of 3 with a maximum of 5 gives the evolve model a
                // target rarity of 4 and a cap of 5.
                evolve = new EvolveModel(Unit.evolve_group_id, CurrentRarity + 1, Unit.max_rarity);
            }
            else
            {
                evolve.Update(Unit.evolve_group_id, CurrentRarity + 1, Unit.max_rarity);
            }

            if (LvExp == null)
            {
                // LvExpModel is given this instance after Level, MaxLevel and Exp are assigned, so
                // it sees the new values.
                LvExp = new LvExpModel(this);
            }
            else
            {
                LvExp.Update(this);
            }

            // Rebuilt on every update so that the stats follow the new level.
            BaseParameter = new Parameter(Unit, Level);

            // The board master is looked up by unit ID; if there is no entry or its unit_id is
            // null, UnitBoard keeps its previous value, which is null on the first update.
            var board = Jallalio.Master.Board.Get(UnitID);
            var unitBoardId = board?.unit_id;
            if (unitBoardId != null)
            {
                // The board is taken from the local user, which creates it if it does not exist
                // yet.
                UnitBoard = LocalUser.Instance.FindOrCreateBoard(unitBoardId.Value);
            }
        }
    }
}
