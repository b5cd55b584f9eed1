/*
 * Fills one list entry for a weapon recipe. SetView stores the recipe ID, shows the weapon icon,
 * and writes the weapon's name, its normal-attack skill name and five stats into their texts. The
 * icon is a WeaponIcon created under weaponIconParent on the first SetView and reused on later
 * calls. OnClick maps each button click to the RecipeID that is current at click time. SetEndDate
 * and OnDestroy share dateDisposable, so at most one remaining-time subscription is kept and it
 * ends with the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Home
{
    // 武器を合成したときに
    // 合成結果を表示するContentのUI
    public class RecipeWeaponContentUI : MonoBehaviour
    {
        [SerializeField] private Transform weaponIconParent;
        [SerializeField] private Text txtItemName;
        [SerializeField] private Text txtAddEffectName;
        [SerializeField] private Text txtCoin;
        [SerializeField] private Text txtEndDate;
        [SerializeField] private Text txtHp;
        [SerializeField] private Text txtAttack;
        [SerializeField] private Text txtDefense;
        [SerializeField] private Text txtSpeed;
        [SerializeField] private Text txtSearch;
        [SerializeField] private GameObject goDateParent;

        [SerializeField] private ButtonEx btn;

        /// <summary>
        /// Null until the first SetWeaponImage call creates it; after that, the same icon is
        /// updated in place.
        /// </summary>
        private WeaponIcon weaponIcon;

        // レシピ用
        public int RecipeID { get; private set; }
        public Text TextItemName { get { return txtItemName; } }

        public static RecipeWeaponContentUI Create(Transform parent)
        {
            var path = "Prefabs/UI/Content/RecipeWeaponContent";
            var contentUI = UICreator.Create<RecipeWeaponContentUI>(path, parent, Vector3.one);
            return contentUI;
        }

        // レシピ一覧用
        public IObservable<int> OnClick { get { return btn.OnClickAsObservable().Select(_ => RecipeID); } }

        // レシピデータセット用
        public void SetView(int recipeID, Weapon weapon, Skill weaponNormalAttack)
        {
            RecipeID = recipeID;
            SetWeaponImage(weapon.weapon_id);
            // Both weapon and weaponNormalAttack must be non-null, because their members are read
            // directly. Stats are shown with ToString, so an attack of 120 appears as "120".
            UIUtility.SetTextSafe(txtItemName, weapon.name.ToString());
            UIUtility.SetTextSafe(txtAddEffectName, weaponNormalAttack.name);
            UIUtility.SetTextSafe(txtHp, weapon.hp.ToString());
            UIUtility.SetTextSafe(txtAttack, weapon.attack.ToString());
            UIUtility.SetTextSafe(txtDefense, weapon.defense.ToString());
            UIUtility.SetTextSafe(txtSpeed, weapon.speed.ToString());
            UIUtility.SetTextSafe(txtSearch, weapon.search.ToString());
        }

        public void SetCoin(int coin)
        {
            txtCoin.text = coin.ToString();
        }

        //########################
        // 期限
        //########################
        private IDisposable dateDisposable;
        public void SetEndDate(DateTime endDate)
        {
            if (goDateParent != null) {
                // The row shows only when txtEndDate is set and the date is after
                // DateTime.MinValue; MinValue hides it.
                goDateParent.SetActive((txtEndDate != null) && (endDate > DateTime.MinValue));
            }
            if (txtEndDate != null) {
                if (DateTime.MinValue < endDate) {
                    // Disposing the old subscription before storing the new one keeps a single
                    // subscription on txtEndDate.
                    if (null != dateDisposable) {
                        dateDisposable.Dispose();
                    }
                    dateDisposable = UIUtility.SetTextEndDateRemain(txtEndDate, endDate, 1);
                }
            }
        }

        //########################
        // 武器データからアイコンを表示
        //########################
        private void SetWeaponImage(int id)
        {
            // Creating the icon only once stops repeated SetView calls from stacking new icons
            // under weaponIconParent.
            if (weaponIcon == null) {
                weaponIcon = WeaponIcon.Create(weaponIconParent);
                weaponIcon.GetComponent<RectTransform>().FixParent();
            }
            weaponIcon.gameObject.SetActive(true);
            weaponIcon.SetDataPlane(id);
        }

        //########################
        // Destroy
        //########################
        private void OnDestroy()
        {
            // Ends the subscription from SetEndDate together with this object.
            if (null != dateDisposable) {
                dateDisposable.Dispose();
            }
        }
    }
}
