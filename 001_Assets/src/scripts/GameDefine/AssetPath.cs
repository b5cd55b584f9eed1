/*
 * Builds from master data the resource paths and sound cue sheet names a quest battle needs. Small
 * static helpers format single paths. GetUnitResourcesPath and GetBattleResourcesPath gather every
 * path for one player unit or one enemy group so they can be fetched from asset bundles. Optional
 * assets are added only when AssetBundleManagerEx reports them present; the rest are added
 * unconditionally. Lists are not deduplicated, so an enemy listed twice in a group adds its paths
 * twice.
 */
using System;
using System.Collections.Generic;
using Jallalio.Master;
using Jallalio.Model;
using UnityEngine;
using UnityEngine.Networking;

namespace Jallalio.Quest
{
    public class AssetPath
    {
        public static string GetItemIconPath(int id)
        {
            return $"TextureItem/{id}";
        }

        /// <summary>
        /// The avatar name and weapon category appear both as folders and in the file name: avatar
        /// "A" with category 3 gives Quest/Actor/User/A/3/A_3_SkeletonData.
        /// </summary>
        public static string GetUserSkeletonDataPath(string avatarName, int weaponCategory)
        {
            return string.Format("Quest/Actor/User/{0}/{1}/{2}_{3}_SkeletonData", avatarName, weaponCategory,
                avatarName, weaponCategory);
        }

        public static string GetUserAnimatorPath(string avatarName, int weaponCategory)
        {
            return string.Format("Quest/Actor/User/{0}/{1}/Animator", avatarName, weaponCategory);
        }

        /// <summary>
        /// Uses the same doubled-name layout as the user path, without a weapon folder.
        /// </summary>
        public static string GetEnemySkeletonDataPath(string avatarName)
        {
            return string.Format("Quest/Actor/Enemy/{0}/{1}_SkeletonData", avatarName, avatarName);
        }

        public static string GetEnemyAnimatorPath(string avatarName)
        {
            return string.Format("Quest/Actor/Enemy/{0}/Animator", avatarName);
        }

        public static string GetEnemySkillSkeletonDataPath(string avatarName)
        {
            return string.Format("SkillEffect_Spine/Enemy/{0}/{1}_SkeletonData", avatarName, avatarName);
        }

        public static string GetWeaponTexturePath(int weaponId)
        {
            return string.Format("Quest/ActorWeapon/{0}", weaponId);
        }

        /// <summary>
        /// The face type is written as its integer value, so character 10 with a face whose enum
        /// value is 2 gives TextureSdCharacterFace/10_2.
        /// </summary>
        public static string GetCharacterIconPath(int characterId, SDCharacterFaceType faceType)
        {
            return string.Format("TextureSdCharacterFace/{0}_{1}", characterId, (int) faceType);
        }

        public static string GetEnemyFacePath(int enemyModelId)
        {
            return $"TextureSdSpecialBoss/{enemyModelId}";
        }

        public static string GetStandingEnemyPath(int enemyModelId)
        {
            return $"TextureEnemyStanding/{enemyModelId}";
        }

        public static string GetUniqueBossNamePath(int bossNameId)
        {
            return $"TextureSpecialBossName/{bossNameId}";
        }

        public static string GetSkillIconPath(int iconId)
        {
            return string.Format("TextureSkill/{0}", iconId);
        }

        public static string GetStagePrefabPath(int backgroundId, int actionId)
        {
            return string.Format("Quest/Stage/{0}/{1}/StagePrefab", backgroundId, actionId);
        }

        public static string GetFloorPrefabPath(int floorId)
        {
            return string.Format("Quest/Floor/{0}/FloorPrefab", floorId);
        }

        public static string GetGimmickPrefabPath(int gimmickId)
        {
            return string.Format("Quest/Gimmick/{0}/GimmickPrefab", gimmickId);
        }

        /// <summary> タイムライン用ユニットアイコンのパスを設定 </summary>
        public static string GetTimeLineUnitIconPath(int charId)
        {
            return $"TextureSdCharacterTimeline/{charId}";
        }

        /// <summary> タイムライン用エネミーアイコン </summary>
        public static string GetTimeLineEnemyIcon(int enemyModelId)
        {
            return $"TextureEnemyIcon/{enemyModelId}";
        }

        /// <summary> ユニット周りをアセットバンドルから取得する </summary>
        public static string[] GetUnitResourcesPath(UserUnitModel unitModel)
        {
            var list = new List<string>();

            // 各キャラクターのアイコン
            foreach (SDCharacterFaceType value in Enum.GetValues(typeof(SDCharacterFaceType)))
            {
                var path = GetCharacterIconPath(unitModel.Character.character_id, value);

                if (AssetBundleManagerEx.IsExist(path))
                    list.Add(path);
            }

            list.Add(GetTimeLineUnitIconPath(unitModel.Character.character_id));

            // 立ち絵キャラ
            list.Add(GetUserSkeletonDataPath(unitModel.AvatarName, unitModel.EquipWeapon.weapon.category));
            list.Add(GetUserAnimatorPath(unitModel.AvatarName, unitModel.EquipWeapon.weapon.category));

            // If a UnitWeaponView exists for this unit and the equipped weapon's category, its
            // weapon replaces the equipped one for the weapon texture and normal attack. The
            // skeleton and animator paths use only the category.
            var view = UnitWeaponView.Get(unitModel.UnitID, unitModel.EquipWeapon.weapon.category);
            var weapon = view == null ? unitModel.EquipWeapon.weapon : Weapon.Get(view.weapon_id);

            // 武器
            list.Add(GetWeaponTexturePath(weapon.weapon_id));

            // 通常攻撃
            var normalAttack = Skill.Get(weapon.normal_attack_id);
            // Skill effect prefabs are keyed by each skill's performance_id; the active skill and
            // burst also add their icons.
            list.Add(SkillEffect.GetPrefabPath(normalAttack.performance_id.ToString()));

            // アクティブスキル
            var activeSkill = unitModel.GetSkill(SkillCategory.ActiveSkill);
            list.Add(SkillEffect.GetPrefabPath(activeSkill.performance_id.ToString()));
            list.Add(GetSkillIconPath(activeSkill.icon_id));

            // スパイスバースト
            var jallalioBurst = unitModel.GetSkill(SkillCategory.JallalioBurst);
            list.Add(SkillEffect.GetPrefabPath(jallalioBurst.performance_id.ToString()));
            list.Add(GetSkillIconPath(jallalioBurst.icon_id));

            // 追後攻撃
            var followSkill = unitModel.GetSkill(SkillCategory.FollowSkill);
            list.Add(SkillEffect.GetPrefabPath(followSkill.performance_id.ToString()));

            // カウンター
            var counterSkill = unitModel.GetSkill(SkillCategory.CounterSkill);
            list.Add(SkillEffect.GetPrefabPath(counterSkill.performance_id.ToString()));

            return list.ToArray();
        }

        /// <summary> 敵周りをアセットバンドルから取得する </summary>
        public static string[] GetBattleResourcesPath(int enemyGroupId)
        {
            var list = new List<string>();

            // Each battle entry adds its enemy's skeleton and animator, normal attack and counter
            // effects, and the effect of every AI action for its enemy_id and enemy_detail_id. It
            // also adds the face, boss name and standing textures when present, and the timeline
            // icon.
            var battles = QuestBattle.Gets(enemyGroupId);
            foreach (var battle in battles)
            {
                var enemy = Enemy.Get(battle.enemy_id);
                // Enemy skills are looked up by enemy_id, the same key as the enemy itself.
                var enemySkill = EnemySkill.Get(battle.enemy_id);
                var enemyModelId = enemy.enemy_model_id.ToString();

                // 立ち絵キャラ
                list.Add(GetEnemySkeletonDataPath(enemyModelId));
                list.Add(GetEnemyAnimatorPath(enemyModelId));

                // The skill skeleton is kept only when its bundle exists.
                var enemySkillPath = GetEnemySkillSkeletonDataPath(enemyModelId);
                if (AssetBundleManagerEx.IsExist(enemySkillPath))
                    list.Add(enemySkillPath);

                // 通常攻撃
                var normalAttackPath = SkillEffect.GetPrefabPath(Skill.Get(enemySkill.normal_attack_id).performance_id.ToString());
                list.Add(normalAttackPath);

                // カウンター
                var counterSkillPath = SkillEffect.GetPrefabPath(Skill.Get(enemySkill.counter_skill_id).performance_id.ToString());
                list.Add(counterSkillPath);

                // 行動
                var enemyAis = EnemyAi.Gets(battle.enemy_id, battle.enemy_detail_id);
                foreach (var ai in enemyAis)
                {
                    var skillPath = SkillEffect.GetPrefabPath(Skill.Get(ai.skill_id).performance_id.ToString());
                    list.Add(skillPath);
                }

                // 各キャラクターのアイコン
                var enemyFacePath = GetEnemyFacePath(enemy.enemy_model_id);
                if (AssetBundleManagerEx.IsExist(enemyFacePath))
                    list.Add(enemyFacePath);

                // ネームプレートテクスチャ
                var uniqueBossNamePath = GetUniqueBossNamePath(enemy.boss_name_id);
                if (AssetBundleManagerEx.IsExist(uniqueBossNamePath))
                    list.Add(uniqueBossNamePath);

                // 各キャラクターのスタンディング
                var standingEnemyPath = GetStandingEnemyPath(enemy.enemy_model_id);
                if (AssetBundleManagerEx.IsExist(standingEnemyPath))
                    list.Add(standingEnemyPath);

                // タイムラインのアイコン
                list.Add(GetTimeLineEnemyIcon(enemy.enemy_model_id));
            }

            return list.ToArray();
        }

        /// <summary> ユニットキューシート名取得 </summary>
        public static string[] GetUnitCueSheetNames(UserUnitModel unitModel)
        {
            // The burst cue sheet is added only when the burst skill has is_jallalio_burst equal
            // to 1. The character and weapon sheets are always added, with the weapon resolved
            // through UnitWeaponView as in GetUnitResourcesPath.
            var list = new List<string>();

            // スパイスバースト
            var jallalioBurstPath = unitModel.GetSkill(SkillCategory.JallalioBurst);
            if (jallalioBurstPath.is_jallalio_burst == 1)
            {
                list.Add(CueSheetName.GetBattleJallalioBurst(unitModel.UnitID));
            }

            var view = UnitWeaponView.Get(unitModel.UnitID, unitModel.EquipWeapon.weapon.category);
            var weapon = view == null ? unitModel.EquipWeapon.weapon : Weapon.Get(view.weapon_id);

            list.Add(CueSheetName.GetBattleCharacter(unitModel.Character.character_id));
            list.Add(CueSheetName.GetBattleWeapon(weapon.se_cuesheet_id));

            return list.ToArray();
        }

        /// <summary> 敵キューシート名取得 </summary>
        public static string[] GetBattleCueSheetNames(int enemyGroupId)
        {
            var list = new List<string>();

            // Adds two names per battle entry, one for the enemy's cue sheet and one for its sound
            // effect sheet.
            var battles = QuestBattle.Gets(enemyGroupId);
            foreach (var battle in battles)
            {
                var enemy = Enemy.Get(battle.enemy_id);
                list.Add(CueSheetName.GetBattleEnemy(enemy.enemy_cuesheet_id));
                list.Add(CueSheetName.GetEnemySE(enemy.enemy_se_cuesheet_id));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Prefab paths for the player and enemy actor objects.
        /// </summary>
        public static readonly string MyActorPrefabPath = "Quest/MyActorPrefab";
        public static readonly string EnemyActorPrefabPath = "Quest/EnemyActorPrefab";
    }
}
