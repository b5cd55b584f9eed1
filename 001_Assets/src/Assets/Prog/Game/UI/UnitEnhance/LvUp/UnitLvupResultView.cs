/*
 * A prefab-backed view for the level-up result. SetInitParameter fills the unit card, the level
 * content and six stat rows from BeforeLevel. UpdateParameter later rewrites those rows as
 * before/after pairs whenever the page reports a higher level. OnBackToTop merges the back and
 * confirm buttons into one click stream.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;
using Jallalio.Model;
using DG.Tweening;

namespace Jallalio.Home.UnitSettings
{
    public class UnitLvupResultView : ViewBase
    {
        [SerializeField]
        private UnitCard unitCard;
        [SerializeField]
        private LvExpContentUI lvContent;
        [SerializeField]
        private LvupParameterContentUI hpContent;
        [SerializeField]
        private LvupParameterContentUI spContent;
        [SerializeField]
        private LvupParameterContentUI attackContent;
        [SerializeField]
        private LvupParameterContentUI defenseContent;
        [SerializeField]
        private LvupParameterContentUI speedContent;
        [SerializeField]
        private LvupParameterContentUI searchContent;
        [SerializeField]
        private ButtonEx btnBackToTop;
        [SerializeField]
        private ButtonEx btnConfirm;
        [SerializeField]
        private SwitchComponent switchTitle;

        public static UnitLvupResultView Create()
        {
            var path = "Prefabs/UI/UnitSettings/UnitLvupResultView";
            return UICreator.CreatePage<UnitLvupResultView>(path);
        }

        public LvExpContentUI LvContentUI => lvContent;

        /// <summary>
        /// Each read builds a new merged stream, and a click on either button emits once.
        /// </summary>
        public IObservable<Unit> OnBackToTop => Observable.Merge(btnBackToTop.OnClickAsObservable(),
                                                            btnConfirm.OnClickAsObservable());

        public void SetInitParameter(UnitLvupResultModel model)
        {
            unitCard.SetUnit(model.UnitID, true);
            lvContent.SetView(model.UserUnit);

            Parameter unitParam = Calculator.UnitParameterByLevel(model.UnitID, model.BeforeLevel);
            // userParam is the same value as unitParam, so each row first shows the before-level
            // stat on both sides, e.g. hp 500 and 500.
            Parameter userParam = unitParam;

            hpContent.SetValue(WordManager.GetWord("unit_status_hp"), unitParam.hp, userParam.hp);
            spContent.SetValue(WordManager.GetWord("unit_status_sp"), unitParam.sp, userParam.sp);
            attackContent.SetValue(WordManager.GetWord("unit_status_attack"), unitParam.attack, userParam.attack);
            defenseContent.SetValue(WordManager.GetWord("unit_status_defense"), unitParam.defense, userParam.defense);
            speedContent.SetValue(WordManager.GetWord("unit_status_speed"), unitParam.speed, userParam.speed);
            searchContent.SetValue(WordManager.GetWord("unit_status_search"), unitParam.search, userParam.search);
            // switchTitle picks its title variant from IsLvup.
            switchTitle.Switch(model.IsLvup);
        }

        /// <summary>
        /// Runs once for each level the animation crosses. Each call replays LvupEffect and
        /// replaces the rows with BeforeLevel stats against afterLv stats.
        /// </summary>
        public void UpdateParameter(UnitLvupResultModel model, int afterLv)
        {
            Parameter beforeParam = Calculator.UnitParameterByLevel(model.UnitID, model.BeforeLevel);
            Parameter afterParam = Calculator.UnitParameterByLevel(model.UnitID, afterLv);

            lvContent.LvupEffect();

            hpContent.SetValue(beforeParam.hp, afterParam.hp);
            spContent.SetValue(beforeParam.sp, afterParam.sp);
            attackContent.SetValue(beforeParam.attack, afterParam.attack);
            defenseContent.SetValue(beforeParam.defense, afterParam.defense);
            speedContent.SetValue(beforeParam.speed, afterParam.speed);
            searchContent.SetValue(beforeParam.search, afterParam.search);
        }
    }
}
