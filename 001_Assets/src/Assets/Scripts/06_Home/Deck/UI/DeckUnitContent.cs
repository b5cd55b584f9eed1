/*
 * One unit's panel within a deck member. SetData stores the unit id, pushes id, style and weapon
 * type into the image components, and writes level and stats into texts. SetActive shows or hides
 * those parts together for an empty slot. OnSelectUnit maps each button click to the stored unit
 * id.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Deck.UI
{
    /// <summary>
    /// デッキメンバー情報の内の、ユニット情報の表示
    /// </summary>
    public class DeckUnitContent : MonoBehaviour
    {
        [SerializeField]
        private UnitCardMini unitCardMini = default;
        [SerializeField]
        private StyleIconImage styleIconImage = default;
        [SerializeField]
        private WeaponTypeImage weaponTypeImage = default;
        [SerializeField]
        private Text txtLv = default;
        [SerializeField]
        private Text txtAttackValue = default;
        [SerializeField]
        private Text txtDefenseValue = default;
        [SerializeField]
        private Text txtSpeedValue = default;
        [SerializeField]
        private ButtonEx btnSelectUnit = default;       //ﾕﾆｯﾄ画像（ｻﾑﾈｲﾙ）
        /// <summary>
        /// 0 until SetData runs; DeckDetailPage ignores clicks that carry 0.
        /// </summary>
        int unitId = default;
        
        /// <summary>
        /// The id is read at click time, so a later SetData changes what existing subscribers
        /// receive.
        /// </summary>
        public IObservable<int> OnSelectUnit =>
            btnSelectUnit.OnClickAsObservable()
            .Select( _ => unitId );

        /// <summary>
        /// データのセット
        /// </summary>
        public void SetData(int unitId, int style, int weaponType, int lv, int attack, int defense, int speed)
        {
            this.unitId = unitId;
            // Setting these reactive values is how the card, style icon and weapon icon pick what
            // they show.
            unitCardMini.unitID.Value = unitId;
            styleIconImage.style.Value = style;
            weaponTypeImage.type.Value = weaponType;
            txtLv.text = lv.ToString();
            txtAttackValue.text = attack.ToString();
            txtDefenseValue.text = defense.ToString();
            txtSpeedValue.text = speed.ToString();
        }

        /// <summary>
        /// ﾕﾆｯﾄを渡さない場合の見た目
        /// </summary>
        public void SetActive(bool active)
        {
            // Toggles the card, icons and texts as a group; btnSelectUnit is not part of this
            // group.
            unitCardMini.gameObject.SetActive(active);
            styleIconImage.gameObject.SetActive(active);
            weaponTypeImage.gameObject.SetActive(active);
            txtLv.gameObject.SetActive(active);
            txtAttackValue.gameObject.SetActive(active);
            txtDefenseValue.gameObject.SetActive(active);
            txtSpeedValue.gameObject.SetActive(active);
        }
    }
}
