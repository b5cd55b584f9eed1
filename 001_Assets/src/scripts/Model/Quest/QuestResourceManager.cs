/*
 * Static helpers that turn quest data into lists of asset-bundle paths or sound cue-sheet names
 * and hand them to the shared loaders. Every asset route ends in PreLoadAsset, which checks each
 * path and then calls ResourceLoader.LoadAssetBundles with the GameObject that callers pass as the
 * unload owner. Every sound route ends in PreLoadSound, which hands the names to
 * SoundManager.Instance. Each method returns an IObservable<float> of load progress.
 * PreLoadQuestResources and the three-argument PreLoadQuestSound gather a whole quest's needs from
 * the master data for its waves, used items and deck or tutorial members.
 */
using System;
using System.Collections.Generic;
using Jallalio.Model;
using Jallalio.Tutorial;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    public static class QuestResourceManager
    {
        /// <summary>
        /// Passes the names straight to the sound manager, which downloads and registers the cue
        /// sheets and reports progress.
        /// </summary>
        public static IObservable<float> PreLoadSound(string[] cueSheetNames)
        {
            return SoundManager.Instance.DownLoadAndRegisterCueSheets(cueSheetNames);
        }

        /// <summary>
        /// The existence loop only logs an error for each missing path. The full array, missing
        /// paths included, is still passed to the loader.
        /// </summary>
        public static IObservable<float> PreLoadAsset(string[] assetPaths, GameObject reference)
        {
            // The check is skipped when IsNullOrNotAny reports true, so a null or empty array goes
            // to the loader unchecked.
            if (assetPaths.IsNullOrNotAny() == false)
            {
                foreach (string assetPath in assetPaths)
                {
                    if (AssetBundleManagerEx.IsExist(assetPath) == false)
                    {
                        Debug.LogError($"{assetPath}が存在しません.");
                    }
                }
            }

            return ResourceLoader.LoadAssetBundles(assetPaths, reference);
        }

        /// <summary>
        /// Builds one path list in a fixed order: used-item skill effects, then per-wave stage,
        /// floor, gimmick and battle resources, then the fixed buff, recovery and status-ailment
        /// effects, then unit resources. No deduplication is done, so a stage shared by two waves
        /// is listed twice.
        /// </summary>
        public static IObservable<float> PreLoadQuestResources(int questId, DeckMemberModel[] members, int[] itemIds, TutorialQuestData tutorialData, GameObject unloadObject)
        {
            List<string> assetPath = new List<string>();
            foreach (int itemId in itemIds)
            {
                // Each item's value_1 is used as a skill id, and that skill's performance_id
                // selects the effect prefab.
                var itemQuest = Jallalio.Master.ItemQuest.Get(itemId);
                var skill = Jallalio.Master.Skill.Get(itemQuest.value_1);

                assetPath.Add(SkillEffect.GetPrefabPath(skill.performance_id.ToString()));
            }

            Jallalio.Master.QuestWave[] questWavaMaster = Jallalio.Master.QuestWave.Gets(questId);

            foreach (Jallalio.Master.QuestWave wave in questWavaMaster)
            {
                assetPath.Add(AssetPath.GetStagePrefabPath(wave.background_id, wave.action_id));

                // A floor_id of 0 means the wave has no floor, so no floor prefab is added.
                if (wave.floor_id != 0)
                {
                    assetPath.Add(AssetPath.GetFloorPrefabPath(wave.floor_id));
                }

                // Gimmick waves use value_id_1 as the gimmick id and (value_id_1, value_id_2) as
                // the detail key. They load the gimmick prefab and the icon of the gimmick's
                // item_id.
                if (wave.wave_type == (int) WaveType.Gimmick)
                {
                    var questGimmickMaster = Jallalio.Master.QuestGimmick.Get(wave.value_id_1);
                    var questGimmickDetailMaster = Jallalio.Master.QuestGimmickDetail.Get(wave.value_id_1, wave.value_id_2);
                    assetPath.Add(AssetPath.GetGimmickPrefabPath(wave.value_id_1));
                    assetPath.Add(AssetPath.GetItemIconPath(questGimmickMaster.item_id));

                    if (questGimmickDetailMaster.effect_value_1 == 1)
                    {
                        // Hit時に、エネミースポーンならエネミーのリソースを読み込む
                        assetPath.AddRange(AssetPath.GetBattleResourcesPath(questGimmickDetailMaster.effect_value_2));
                    }
                }
                else if (wave.wave_type == (int) WaveType.Action)
                {
                    // For action waves, value_id_1 is the id handed to GetBattleResourcesPath.
                    assetPath.AddRange(AssetPath.GetBattleResourcesPath(wave.value_id_1));
                }
            }

            // These shared battle effects are added for every quest, whatever its waves or deck
            // contain.
            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_BUFF));
            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_DEBUFF));

            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_RECOVERY));
            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_ADD_HP_RECOVERY));
            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_STATE_HP_RECOVERY));
            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_ADD_SP_RECOVERY));
            assetPath.Add(SkillEffect.GetPrefabPath(Constants.BATTLE_EFFECT_NAME_STATE_SP_RECOVERY));

            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetAddEffectName(StatusAilmentType.Paralysis)));
            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetStateEffectName(StatusAilmentType.Paralysis)));
            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetAddEffectName(StatusAilmentType.Dark)));
            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetStateEffectName(StatusAilmentType.Dark)));
            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetAddEffectName(StatusAilmentType.Poison)));
            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetStateEffectName(StatusAilmentType.Poison)));
            assetPath.Add(SkillEffect.GetPrefabPath(Jallalio.EnumsExtension.GetAddEffectName(StatusAilmentType.Lock)));

            // A null tutorialData means a normal quest that uses the player's deck members.
            // Otherwise the tutorial's fixed buddies are used.
            if (tutorialData == null)
            {
                foreach (DeckMemberModel member in members)
                {
                    // A member with no main unit is skipped entirely, so its sub unit is never
                    // read. A sub unit is loaded only alongside a main unit.
                    if (member.MainUserUnit == null) continue;
                    assetPath.AddRange(AssetPath.GetUnitResourcesPath(member.MainUserUnit));
                    if (member.SubUserUnit == null) continue;
                    assetPath.AddRange(AssetPath.GetUnitResourcesPath(member.SubUserUnit));
                }
            }
            else
            {
                foreach (TutorialQuestBuddy tutorialQuestBuddy in tutorialData.Members)
                {
                    // An id of 0 marks an empty slot. Units are built from the id at the
                    // tutorial's shared UnitLv only to resolve their resource paths.
                    if (tutorialQuestBuddy.MainId == 0) continue;
                    UserUnitModel mainUnit = new UserUnitModel(tutorialQuestBuddy.MainId, tutorialData.UnitLv);
                    assetPath.AddRange(AssetPath.GetUnitResourcesPath(mainUnit));
                    if (tutorialQuestBuddy.SubId == 0) continue;
                    UserUnitModel subUnit = new UserUnitModel(tutorialQuestBuddy.SubId, tutorialData.UnitLv);
                    assetPath.AddRange(AssetPath.GetUnitResourcesPath(subUnit));
                }
            }

            return PreLoadAsset(assetPath.ToArray(), unloadObject);
        }

        /// <summary>
        /// Loads the two common quest cue sheets, which are needed by every quest.
        /// </summary>
        public static IObservable<float> PreLoadQuestSound()
        {
            string[] sheetNames = {
                CueSheetName.GetQuestCommon(),
                CueSheetName.GetQuestGimmick()
            };

            return PreLoadSound(sheetNames);
        }

        /// <summary>
        /// Gathers cue sheets from the waves in the same way PreLoadQuestResources gathers assets,
        /// then the unit sheets for the deck or tutorial buddies. It loads the common sheets first
        /// and the gathered ones after them.
        /// </summary>
        public static IObservable<float> PreLoadQuestSound(int questId, DeckMemberModel[] members, TutorialQuestData tutorialData)
        {
            List<string> sheetNames = new List<string>();
            Jallalio.Master.QuestWave[] questWavaMaster = Jallalio.Master.QuestWave.Gets(questId);

            foreach (Jallalio.Master.QuestWave wave in questWavaMaster)
            {
                // Waves with an empty or null cue_sheet add nothing.
                if (string.IsNullOrEmpty(wave.cue_sheet) == false)
                {
                    sheetNames.Add(wave.cue_sheet);
                }

                if (wave.wave_type == (int) WaveType.Gimmick)
                {
                    var questGimmickDetailMaster = Jallalio.Master.QuestGimmickDetail.Get(wave.value_id_1, wave.value_id_2);

                    if (questGimmickDetailMaster.effect_value_1 == 1)
                    {
                        // Hit時に、エネミースポーンならエネミーのリソースを読み込む
                        sheetNames.AddRange(AssetPath.GetBattleCueSheetNames(questGimmickDetailMaster.effect_value_2));
                    }
                }
                else if (wave.wave_type == (int) WaveType.Action)
                {
                    sheetNames.AddRange(AssetPath.GetBattleCueSheetNames(wave.value_id_1));
                }
            }

            if (tutorialData == null)
            {
                foreach (DeckMemberModel member in members)
                {
                    if (member.MainUserUnit == null) continue;
                    sheetNames.AddRange(AssetPath.GetUnitCueSheetNames(member.MainUserUnit));
                    if (member.SubUserUnit == null) continue;
                    sheetNames.AddRange(AssetPath.GetUnitCueSheetNames(member.SubUserUnit));
                }
            }
            else
            {
                foreach (TutorialQuestBuddy tutorialQuestBuddy in tutorialData.Members)
                {
                    if (tutorialQuestBuddy.MainId == 0) continue;
                    UserUnitModel mainUnit = new UserUnitModel(tutorialQuestBuddy.MainId, tutorialData.UnitLv);
                    sheetNames.AddRange(AssetPath.GetUnitCueSheetNames(mainUnit));
                    if (tutorialQuestBuddy.SubId == 0) continue;
                    UserUnitModel subUnit = new UserUnitModel(tutorialQuestBuddy.SubId, tutorialData.UnitLv);
                    sheetNames.AddRange(AssetPath.GetUnitCueSheetNames(subUnit));
                }
            }

            // Observable.Create defers the work, so nothing is loaded until the result is
            // subscribed. Disposing that subscription disposes the inner chain.
            return Observable.Create<float>(observer =>
            {
                // Progress is merged into one 0–1 scale. The common sheets map to 0–0.2 and the
                // quest sheets to 0.2–1.0, so 50% of the second stage reports 0.2 + 0.5 × 0.8 =
                // 0.6. AsSingleUnitObservable waits for the first load to finish before SelectMany
                // starts the second.
                return Observable.Do(PreLoadQuestSound(), p => { observer.OnNext(p * 0.2f); }).AsSingleUnitObservable().SelectMany(
                    Observable.Do(PreLoadSound(sheetNames.ToArray()), p => { observer.OnNext(0.2f + p * 0.8f); })).DoOnCompleted(() => { observer.OnCompleted(); }).Subscribe();
            });
        }

        /// <summary>
        /// Each tuple is read as (background id, action id) for GetStagePrefabPath.
        /// </summary>
        public static IObservable<float> PreLoadStageResources(Tuple<int, int>[] stageList, GameObject unloadObject)
        {
            List<string> assetPath = new List<string>();

            foreach (Tuple<int, int> stage in stageList)
            {
                assetPath.Add(AssetPath.GetStagePrefabPath(stage.Item1, stage.Item2));
            }

            return PreLoadAsset(assetPath.ToArray(), unloadObject);
        }

        /// <summary>
        /// Wraps a single stage in a one-element array so it takes the same path as the list
        /// version.
        /// </summary>
        public static IObservable<float> PreLoadStageResource(int backgroundId, int actionId, GameObject unloadObject)
        {
            var stageList = new[]
            {
                new Tuple<int, int>(backgroundId, actionId)
            };
            return PreLoadStageResources(stageList, unloadObject);
        }

        /// <summary>
        /// Maps each floor id to its floor prefab path and loads them all together.
        /// </summary>
        public static IObservable<float> PreLoadFloorGimmickResources(int[] ids, GameObject unloadObject)
        {
            List<string> assetPath = new List<string>();

            foreach (int id in ids)
            {
                assetPath.Add(AssetPath.GetFloorPrefabPath(id));
            }

            return PreLoadAsset(assetPath.ToArray(), unloadObject);
        }

        /// <summary>
        /// Maps each gimmick id to its gimmick prefab path and loads them all together.
        /// </summary>
        public static IObservable<float> PreLoadGimmickResources(int[] ids, GameObject unloadObject)
        {
            List<string> assetPath = new List<string>();

            foreach (int id in ids)
            {
                assetPath.Add(AssetPath.GetGimmickPrefabPath(id));
            }

            return PreLoadAsset(assetPath.ToArray(), unloadObject);
        }

        public static IObservable<float> PreLoadGimmickResource(int id, GameObject unloadObject)
        {
            var ids = new[]
            {
                id
            };
            return PreLoadGimmickResources(ids, unloadObject);
        }

        /// <summary>
        /// Always adds the skeleton data and animator for each avatar. The skill skeleton is added
        /// only if the asset bundle manager reports it exists, which keeps it out of PreLoadAsset's
        /// missing-path errors.
        /// </summary>
        public static IObservable<float> PreLoadEnemySpineResources(string[] avatarNames, GameObject unloadObject)
        {
            List<string> assetPath = new List<string>();

            foreach (var avatarName in avatarNames)
            {
                assetPath.Add(AssetPath.GetEnemySkeletonDataPath(avatarName));
                assetPath.Add(AssetPath.GetEnemyAnimatorPath(avatarName));

                var skillSkeletonDataPath = AssetPath.GetEnemySkillSkeletonDataPath(avatarName);
                if (AssetBundleManagerEx.IsExist(skillSkeletonDataPath))
                {
                    assetPath.Add(skillSkeletonDataPath);
                }
            }

            return PreLoadAsset(assetPath.ToArray(), unloadObject);
        }

        public static IObservable<float> PreLoadEnemySpineResource(string avatarName, GameObject unloadObject)
        {
            var avatarNames = new[]
            {
                avatarName
            };
            return PreLoadEnemySpineResources(avatarNames, unloadObject);
        }

        /// <summary>
        /// One battle cue sheet is loaded per character id.
        /// </summary>
        public static IObservable<float> PreLoadCharacterSound(List<int> charIds)
        {
            List<string> sheetNames = new List<string>();
            foreach (var charId in charIds)
            {
                sheetNames.Add(CueSheetName.GetBattleCharacter(charId));
            }

            return PreLoadSound(sheetNames.ToArray());
        }

        /// <summary>
        /// One burst cue sheet is loaded per unit id.
        /// </summary>
        public static IObservable<float> PreLoadUnitSound(List<int> unitIds)
        {
            List<string> sheetNames = new List<string>();
            foreach (var unitId in unitIds)
            {
                sheetNames.Add(CueSheetName.GetBattleJallalioBurst(unitId));
            }

            return PreLoadSound(sheetNames.ToArray());
        }

        public static IObservable<float> PreLoadEnemySound(List<int> enemyIds)
        {
            List<string> sheetNames = new List<string>();
            // enemyが登場するシートは、エネミーリソースで読み込んでいる
            // マスターから参照すればできないことはないが、全読込と同じ対策になるので、しない

            return PreLoadSound(sheetNames.ToArray());
        }
    }
}
