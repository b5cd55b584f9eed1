/*
 * Holds the result overlay's weapon and item panels and its skill slots. SetWeapon or SetItem
 * switches to the matching panel and fills it. OnClose merges the overlay and confirm button
 * clicks, so either button closes the result.
 */
using System;
using System.Collections.Generic;
using Jallalio.Home.UnitSettings;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;

namespace Jallalio.Home
{
    public class AtelierResultOverlayView : ViewBase
    {
        public static AtelierResultOverlayView Create()
        {
            var path = "Prefabs/UI/Facility/AtelierResultOverlayView";
            return UICreator.CreatePage<AtelierResultOverlayView>(path);
        }

        //================================================
        // イベント
        //================================================
        public IObservable<Unit> OnClose
        {
            get
            {
                // Each read builds a new merged observable; AtelierResultOverlayPage subscribes
                // with Take(1), so only the first click counts.
                return Observable.Merge(
                  btnOverlay.OnClickAsObservable(),
                  btnConfirm.OnClickAsObservable());
            }
        }

        //================================================
        // SerializeField
        //================================================
        [SerializeField]
        GameObject goParentWeapon;

        [SerializeField]
        GameObject goParentItem;

        [SerializeField]
        RecipeWeaponContentUI weaponContent;

        [SerializeField]
        SkillContentUI[] skillContents;

        [SerializeField]
        RecipeItemContentUI itemContent;

        [SerializeField]
        ButtonEx btnOverlay;

        [SerializeField]
        ButtonEx btnConfirm;


        public void SetWeapon(Weapon weapon, Skill weaponNormalAttack, IEnumerable<DispWeaponSkillModel> skillModels)
        {
            // Every skill slot is hidden first so slots from an earlier weapon do not stay
            // visible. One slot per skill model is then shown and filled.
            skillContents.ForEach(content => content.gameObject.SetActive(false));

            // Passes 0 as the recipe id and shows the weapon's sell coin instead of a recipe cost.
            weaponContent.SetView(0, weapon, weaponNormalAttack);
            weaponContent.SetCoin(weapon.sell_coin);

            goParentWeapon.gameObject.SetActive(true);
            goParentItem.gameObject.SetActive(false);

            // With no skills, the weapon panel shows with every skill slot hidden.
            if (skillModels.IsNullOrNotAny())
                return;

            skillContents.ForEachWithIncr(skillModels, (i, model) =>
            {
                skillContents[i].gameObject.SetActive(true);
                skillContents[i].SetWeaponSkill(model.iconId, model.name, model.description);
            });


        }

        public void SetItem(Item item, int amount)
        {
            // The item panel shows the item together with the crafted amount computed by
            // AtelierConfirmPage.
            itemContent.SetResultView(item, amount);

            goParentWeapon.gameObject.SetActive(false);
            goParentItem.gameObject.SetActive(true);
        }

        public void SetActive(bool b)
        {
            gameObject.SetActive(b);
        }
    }
}
