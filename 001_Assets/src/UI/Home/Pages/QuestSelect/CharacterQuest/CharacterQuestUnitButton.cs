/*
 * A button for one unit in the unit select list, created from a prefab under a parent transform.
 * SetData stores the unit id, fills the text fields and icon, and picks one status badge. OnClick
 * emits the stored unit id.
 */
using System;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Master;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.CharacterQuest.UI {
    public class CharacterQuestUnitButton : MonoBehaviour {
        [SerializeField]
        private GameObject root;

        [SerializeField]
        protected Text txtNickname;
        [SerializeField]
        protected Text txtTitle;
        [SerializeField]
        protected CharacterQuestUnitIcon icon;
        [SerializeField]
        protected ButtonEx btn;
        [SerializeField]
        private GameObject imgNew;
        [SerializeField]
        private GameObject imgClear;
        [SerializeField]
        private GameObject imgComplete;

        protected int unitId;

        public static CharacterQuestUnitButton Create(Transform parent) {
            var path = "Prefabs/UI/QuestSelect/CharacterQuest/CharacterQuestUnitButton";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            // Passing false keeps the prefab's local layout instead of its world position, so it
            // fits the parent UI.
            go.transform.SetParent(parent, false);
            return go.GetComponent<CharacterQuestUnitButton>();
        }

        /// <summary>
        /// unitId is read when the click happens, so the id always comes from the latest SetData.
        /// </summary>
        public IObservable<int> OnClick => btn.OnClickAsObservable().Select(_ => unitId);

        public void SetActive(bool active) {
            root.SetActive(active);
        }
        
        public virtual void SetData(CharacterQuestUnitSelectPageModel.UnitQuestGroupDTO dto) {
            unitId = dto.UnitId;
            txtNickname.text = dto.Title1;
            txtTitle.text = dto.Title2;
            icon.SetData(unitId);
            // All badges are cleared first so a reused button keeps no old badge. At most one
            // badge is then shown, with priority complete, then clear, then new; a complete quest
            // that is also new shows only the complete badge.
            imgNew.SetActive(false);
            imgClear.SetActive(false);
            imgComplete.SetActive(false);
            if (dto.IsComplete) {
                imgComplete.SetActive(true);
            } else if (dto.IsClear) {
                imgClear.SetActive(true);
            } else if (dto.IsNew) {
                imgNew.SetActive(true);
            }
        }
    }
}
