/*
 * Plain data carriers that pass battle state into the pause menu. They hold each enemy's and
 * unit's HP, SP and active status effects, as well as the quest's three mission descriptions and
 * their clear flags. Constructors assign arguments straight to public fields, without checks or
 * collection copies. The presenter and the UI therefore read exactly the references the caller
 * passed in.
 */
using System.Collections.Generic;
using Jallalio.Model;

namespace Jallalio.Quest.Pause
{
    /// <summary>
    /// 中断メニュー：敵ステータスDTO.
    /// </summary>
    public class PauseEnemyDTO
    {
        public int enemyModelId;
        /// <summary>
        /// Serves as the enemy's key: the presenter finds enemies by order and marks the selected
        /// slot by it, and -1 is the model's unselected value.
        /// </summary>
        public int order;
        public string name;
        /// <summary>
        /// Written unchanged into the enemy slot's style icon value.
        /// </summary>
        public int style;
        public int currentHp;
        public int maxHp;
        /// <summary>
        /// Shown in the shared status area when this enemy is the selected one.
        /// </summary>
        public StatusEffectDTO statusEffects;

        public PauseEnemyDTO(int enemyModelId, int order, string name, int style, int currentHp, int maxHp, StatusEffectDTO statusEffects)
        {
            this.enemyModelId = enemyModelId;
            this.order = order;
            this.name = name;
            this.style = style;
            this.currentHp = currentHp;
            this.maxHp = maxHp;
            this.statusEffects = statusEffects;
        }
    }

    /// <summary>
    /// 中断メニュー：ユニットステータスDTO.
    /// </summary>
    public class PauseUnitDTO
    {
        /// <summary>
        /// Its UnitID is the key the presenter uses to select this unit and to find it again.
        /// </summary>
        public UserUnitModel model;
        public int currentHp;
        public int maxHp;
        public int currentSp;
        public int maxSp;
        public StatusEffectDTO statusEffects;

        public PauseUnitDTO(UserUnitModel model, int currentHp, int maxHp, int currentSp, int maxSp, StatusEffectDTO statusEffects)
        {
            this.model = model;
            this.currentHp = currentHp;
            this.maxHp = maxHp;
            this.currentSp = currentSp;
            this.maxSp = maxSp;
            this.statusEffects = statusEffects;
        }
    }

    /// <summary>
    /// 中断メニュー：状態変化DTO.
    /// </summary>
    public class StatusEffectDTO
    {
        /// <summary>
        /// Stored as given and not enumerated here; PauseEnemiesUI calls Select on all four
        /// sequences when it shows an enemy's effects, so none of them may be null for an enemy
        /// that gets selected.
        /// </summary>
        public IEnumerable<StatusAilmentType> ailments;
        public IEnumerable<ParameterType> buffs;
        public IEnumerable<ParameterType> debuffs;
        public IEnumerable<EffectType> otherEffects;

        public StatusEffectDTO(IEnumerable<StatusAilmentType> currentAilments, IEnumerable<ParameterType> currentBuffs, IEnumerable<ParameterType> currentDebuffs, IEnumerable<EffectType> currentOtherEffects)
        {
            this.ailments = currentAilments;
            this.buffs = currentBuffs;
            this.debuffs = currentDebuffs;
            this.otherEffects = currentOtherEffects;
        }
    }

    /// <summary>
    /// クエストミッション状態.
    /// </summary>
    public class PauseQuestMissionDTO
    {
        /// <summary>
        /// Three fixed slots, where descriptionN pairs with isClearN.
        /// </summary>
        public string description1;
        public string description2;
        public string description3;
        public bool isClear1;
        public bool isClear2;
        public bool isClear3;
        public PauseQuestMissionDTO(string description1, string description2, string description3, bool isClear1, bool isClear2, bool isClear3)
        {
            this.description1 = description1;
            this.description2 = description2;
            this.description3 = description3;
            this.isClear1 = isClear1;
            this.isClear2 = isClear2;
            this.isClear3 = isClear3;
        }
    }
}
