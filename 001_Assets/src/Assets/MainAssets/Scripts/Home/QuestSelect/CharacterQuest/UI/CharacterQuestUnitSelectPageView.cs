/*
 * Unity view for the unit selection page. It shows the character image, name plate and division,
 * and lays out one button per group from a pool that only grows. Each fill call hides every pooled
 * button, reuses buttons by index, creates more when needed and rebuilds a merged click stream.
 * The presenter reads that stream afterwards through OnClick or OnClickArchive.
 */
using DG.Tweening;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.ScenarioArchive;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI {
    /// <summary>
    /// キャラクター期間限定クエスト選択：ユニット選択
    /// </summary>
    public class CharacterQuestUnitSelectPageView : MonoBehaviour {
        private IObservable<int> _onClick;
        private IObservable<Tuple<CharacterScenarioType, int, int>> _onClickArchive;
        [SerializeField]
        private GameObject root;
        [SerializeField]
        public NamePlate namePlate;
        [SerializeField]
        private CharacterStandingImage characterStandingImage;
        [SerializeField]
        private DivisionLargeImage divisionImage;
        [SerializeField]
        private Transform buttonParent;
        private List<CharacterQuestUnitButton> buttons = new List<CharacterQuestUnitButton>();

        public static CharacterQuestUnitSelectPageView Create() {
            return UICreator.CreatePage<CharacterQuestUnitSelectPageView>("Prefabs/UI/QuestSelect/CharacterQuest/CharacterQuestUnitSelectPageUI");
        }

        /// <summary>
        /// Logs an error and returns null when read before SetUnitQuests has run.
        /// </summary>
        public IObservable<int> OnClick {
            get {
                if (this._onClick == null) {
                    UnityEngine.Debug.LogError("チャプターがセットされていません");
                }
                return this._onClick;
            }
        }

        public IObservable<Tuple<CharacterScenarioType, int, int>> OnClickArchive {
            get {
                if (this._onClickArchive == null) {
                    UnityEngine.Debug.LogError("チャプターがセットされていません");
                }
                return this._onClickArchive;
            }
        }

        /// <summary>
        /// Toggles the prefab's root object, not this component's own GameObject.
        /// </summary>
        public void SetActive(bool active) {
            this.root.SetActive(active);
        }

        public void SetCharacter(int characterId) {
            this.characterStandingImage.characterId.Value = characterId;
        }

        public void SetDivision(int divisionId) {
            this.divisionImage.divisionId.Value = divisionId;
        }

        /// <summary>
        /// Example: with five pooled buttons and three groups, the first three get data and are
        /// shown, and the last two stay hidden.
        /// </summary>
        public void SetUnitQuests(CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO[] unitQuests) {
            foreach (var btn in this.buttons) {
                btn.SetActive(false);
            }

            for (int i = 0; i < unitQuests.Length; i++) {
                if (i >= buttons.Count) {
                    buttons.Add(CharacterQuestUnitButton.Create(buttonParent));
                }
                var dto = unitQuests[i];
                this.buttons[i].SetData(dto);
                this.buttons[i].SetActive(true);
            }
            // Merges the clicks of every pooled button, hidden ones included, and replaces the
            // previous stream, so callers must subscribe again after each fill.
            this._onClick = this.buttons.Select(b => b.OnClick).Merge();
        }

        /// <summary>
        /// Uses the same pooling as SetUnitQuests, but the merged stream carries archive tuples and
        /// is read through OnClickArchive.
        /// </summary>
        public void SetUnitArchives(CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO[] unitArchives) {
            foreach (var btn in this.buttons) {
                btn.SetActive(false);
            }

            for (int i = 0; i < unitArchives.Length; i++) {
                if (i >= buttons.Count) {
                    var archiveButton = CharacterArchiveUnitButton.CreateArchive(buttonParent);
                    buttons.Add(archiveButton);
                }
                var dto = unitArchives[i];
                this.buttons[i].SetData(dto);
                this.buttons[i].SetActive(true);
            }
            this._onClickArchive = this.buttons.Select(b => (b as CharacterArchiveUnitButton).OnClickArchive).Merge();
        }
    }
}
