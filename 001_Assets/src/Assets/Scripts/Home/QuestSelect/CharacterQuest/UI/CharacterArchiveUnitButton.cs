/*
 * Shows one unit entry in the character scenario archive list and reports which entry was pressed.
 * CreateArchive instantiates the button prefab under the given parent. SetData copies the unit id,
 * scenario type and chapter id from the DTO and fills the two labels. OnClickArchive then emits
 * those stored values on each click, so SetData must run before any click matters.
 */
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.ScenarioArchive;
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI
{
    public class CharacterArchiveUnitButton : CharacterQuestUnitButton
    {
        private int chapterId;
        private CharacterScenarioType type;

        public static CharacterArchiveUnitButton CreateArchive(Transform parent)
        {
            var path = "Prefabs/UI/QuestSelect/CharacterQuest/CharacterArchiveUnitButton";
            var go = UnityEngine.Object.Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<CharacterArchiveUnitButton>();
        }

        public IObservable<Tuple<CharacterScenarioType, int, int>> OnClickArchive
        {
            get
            {
                return btn.OnClickAsObservable()
                    .Select(_ =>
                    {
                        // The tuple is built inside Select, so each click reports the values from
                        // the most recent SetData call, not those present when the caller
                        // subscribed.
                        return new Tuple<CharacterScenarioType, int, int>(type, unitId, chapterId);
                    });
            }
        }

        public override void SetData(CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO dto)
        {
            unitId = dto.UnitId;
            icon.SetData(unitId);

            // dto must be a CharacterArchiveGroupDTO: for any other type the as-cast gives null
            // and the next line throws.
            var dtoArchive = dto as CharacterQuestUnitSelectPageModel.CharacterArchiveGroupDTO;
            this.type = dtoArchive.ScenarioType;
            this.chapterId = dtoArchive.ChapterId;

            // P001S2 shows the base titles; every other scenario type shows the archive titles.
            if (dtoArchive.ScenarioType == CharacterScenarioType.P001S2)
            {
                txtNickname.text = dto.Title1;
                txtTitle.text = dto.Title2;
            }
            else
            {
                txtNickname.text = dtoArchive.TitleArchive1;
                txtTitle.text = dtoArchive.TitleArchive2;
            }
        }
    }
}
