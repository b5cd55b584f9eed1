/*
 * Displays one gimmick row in the quest book. SetData shows the gimmick's name and icon, then
 * scans the quest's waves for this gimmick and draws one icon for each distinct consequence it
 * carries. SetUnknown hides both icon areas and shows a placeholder and a localized unknown name.
 * Create instantiates the row prefab under the list parent.
 */
using Jallalio.Model;
using Jallalio.Master;
using System;
using UniRx;
using Jallalio.Quest;
using Jallalio.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestBookElementGimmick : MonoBehaviour
    {
        [SerializeField]
        private Transform gimmickIconParent = null;

        [SerializeField]
        private GameObject unknownImage = null;

        [SerializeField]
        private Text txtName = null;

        [SerializeField]
        private Transform effectIconParent = null;

        /// <summary>
        /// インスタンスの生成。
        /// </summary>
        /// <returns>The create.</returns>
        public static QuestBookElementGimmick Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/QuestInfo/QuestBookElementGimmick");
            var obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<QuestBookElementGimmick>();
        }

        public void SetData(int gimmickId, int questId)
        {
            var gimmick = Master.QuestGimmick.Get(gimmickId);
            var questWaves = QuestWave.Gets(questId);
            var questGimmickDetails = new List<QuestGimmickDetail>();

            unknownImage.SetActive(false);
            txtName.text = gimmick.gimmick_name;

            // Both icon areas are re-enabled here because SetUnknown hides them.
            gimmickIconParent.gameObject.SetActive(true);

            foreach (Transform child in gimmickIconParent)
            {
                Destroy(child.gameObject);
            }

            var enemyIcon = GimmickIcon.Create(gimmickIconParent);
            enemyIcon.SetDataPlane(gimmick.gimmick_id);
            enemyIcon.SetButtonEnable(false);

            effectIconParent.gameObject.SetActive(true);

            foreach (Transform child in effectIconParent)
            {
                Destroy(child.gameObject);
            }

            // Only waves of type 1 whose value_id_1 is this gimmick contribute. Each such wave's
            // value_id_2 selects a QuestGimmickDetail for the gimmick, so a gimmick placed in
            // several waves yields several details.
            foreach (var questWave in questWaves)
            {
                if (questWave.wave_type != 1)
                {
                    continue;
                }

                if (questWave.value_id_1 != gimmick.gimmick_id)
                {
                    continue;
                }

                questGimmickDetails.Add(QuestGimmickDetail.Get(gimmick.gimmick_id, questWave.value_id_2));
            }

            // Each detail is read as a tuple of failure type, effect type and effect value, taken
            // in order from effect_value_1 to effect_value_3.
            var questGimmickDetailDataEnumerable = questGimmickDetails.Select(m => new Tuple<GimmickFailedType, EffectType, int>((GimmickFailedType)m.effect_value_1, (EffectType)m.effect_value_2, m.effect_value_3));
            // These flags and the list deduplicate icons: at most one battle icon, one damage
            // icon, and one icon per ailment type. For example, details Battle, Battle, Damage,
            // ailment A, ailment A produce three icons in that order.
            bool isDisplayBattle = false;
            bool isDisplayDamage = false;
            var displayAilments = new List<StatusAilmentType>();
            foreach (var questGimmickDetailData in questGimmickDetailDataEnumerable)
            {
                if (questGimmickDetailData.Item1 == GimmickFailedType.Battle)
                {
                    if (isDisplayBattle)
                    {
                        continue;
                    }

                    var gimmickEffectIcon = GimmickEffectIcon.Create(effectIconParent);
                    gimmickEffectIcon.SetBattle();
                    gimmickEffectIcon.SetButtonEnable(false);
                    isDisplayBattle = true;
                }
                else if (questGimmickDetailData.Item1 == GimmickFailedType.Effect)
                {
                    // An Effect failure whose effect type is neither Damage nor StatusAilment adds
                    // no icon.
                    if (questGimmickDetailData.Item2 == EffectType.Damage)
                    {
                        if (isDisplayDamage)
                        {
                            continue;
                        }

                        var gimmickEffectIcon = GimmickEffectIcon.Create(effectIconParent);
                        gimmickEffectIcon.SetDamage();
                        gimmickEffectIcon.SetButtonEnable(false);
                        isDisplayDamage = true;
                    }
                    else if (questGimmickDetailData.Item2 == EffectType.StatusAilment)
                    {
                        // For ailments the third value is an EffectStatusAilment id. Deduplication
                        // uses that row's ailment type, so two effect rows with the same ailment
                        // give one icon.
                        var effect = EffectStatusAilment.Get(questGimmickDetailData.Item3);
                        var ailmentType = (StatusAilmentType)effect.status_ailment_type;
                        if (displayAilments.Contains(ailmentType))
                        {
                            continue;
                        }

                        var icon = StatusEffectIcon.Create(effectIconParent);
                        icon.SetAilment(effect.status_ailment_type);
                        icon.SetButtonEnable(false);
                        displayAilments.Add(ailmentType);
                    }
                }
                else
                {
                    // Any failure type other than Battle or Effect throws, which stops the row
                    // after the icons already drawn.
                    throw new NotImplementedException();
                }
            }
        }

        public void SetUnknown()
        {
            unknownImage.SetActive(true);
            gimmickIconParent.gameObject.SetActive(false);
            effectIconParent.gameObject.SetActive(false);

            txtName.text = WordManager.GetWord("unknown");
        }
    }
}
