/*
 * Shows the result of levelling up a unit. Open reads the unit id, previous level, level-up flag
 * and server result from the page data, builds a UnitLvupResultModel, shows the view and animates
 * the experience gained. That gain is the server's new Exp for the unit minus the Exp still held
 * by LocalUser, and it is fed into a SimulateLvup. SetLvExp binds the simulator's level,
 * remaining-exp and total-exp values to the view's text and gauge. Every subscription goes into
 * one CompositeDisposable that Open recreates. Close is where the server result is finally written
 * to LocalUser.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spy.Common;
using Jallalio;
using Jallalio.UI;
using Jallalio.Model;
using Jallalio.Home.Campaign;
using UniRx;
using UnityEngine;

public class UnitLvupResultModel : Jallalio.Home.UnitSettings.UnitPageModelBase
{
    /// <summary>
    /// Simulate is built from the unit as LocalUser holds it now, before the server result is
    /// applied.
    /// </summary>
    public UnitLvupResultModel(int unitID, bool isLvup, int beforeLv, UpdateResourceResult result) : base(unitID)
    {
        Simulate = new SimulateLvup(LocalUser.Instance.FindUnit(unitID));
        IsLvup = isLvup;
        BeforeLevel = beforeLv;
        ResultResponse = result;
    }

    public SimulateLvup Simulate { get; private set; }
    public bool IsLvup { get; private set; }
    public int BeforeLevel { get; private set; }
    public UpdateResourceResult ResultResponse { get; private set; }
}

namespace Jallalio.Home.UnitSettings
{
    public class UnitLvupResultPage : PageBase, IDisposable
    {
        public const string DATA_KEY_UNIT_ID = "unit_id";
        public const string DATA_KEY_IS_LVUP = "is_lvup";
        public const string DATA_KEY_BEFORE_LV = "before_lv";
        public const string DATA_KEY_ADD_EXP = "add_exp";
        public const string DATA_KEY_CLEAR_RESPONSE = "clear_response";
        public const float LERP_DURATION = 1.5f;

        private UnitLvupResultView view;
        private UnitLvupResultModel model;
        private CompositeDisposable disposable = new CompositeDisposable();

        public override PageType PageType => PageType.UnitLvupResult;

        public override void Open(Dictionary<string, object> data)
        {
            try
            {
                // A missing key or a value of the wrong type throws here; the catch logs it and
                // leaves Open before the view is touched, so the earlier model stays in place.
                int unitID = (int)data[DATA_KEY_UNIT_ID];
                int beforeLv = (int)data[DATA_KEY_BEFORE_LV];
                bool isLvup = (bool)data[DATA_KEY_IS_LVUP];
                UpdateResourceResult result = (UpdateResourceResult)data[DATA_KEY_CLEAR_RESPONSE];

                // A model left by an earlier Open is disposed before it is replaced.
                if (model != null)
                {
                    model.Dispose();
                    model = null;
                }

                model = new UnitLvupResultModel(unitID, isLvup, beforeLv, result);
            }
            catch (Exception e)
            {
                Debug.LogError("error : " + e.Message);
                return;
            }

            // Replacing the container cancels the lerp and button subscriptions from a previous
            // Open, because they were added to the old one.
            disposable?.Dispose();
            disposable = new CompositeDisposable();

            CommonHeaderPresenter.Instance.Hide();
            AccordionMenuPresenter.Instance.SetActive(false);

            // The view is created once and reused on later opens.
            if (view == null)
            {
                view = UnitLvupResultView.Create();
            }

            view.Show();
            view.SetInitParameter(model);
            SoundManager.Instance.PlaySE("Complete");

            //ユーザユニットモデルと入力情報からシミュレート情報を生成
            UserUnitModel userUnit = LocalUser.Instance.FindUnit(model.UnitID);
            SimulateLvup simulateLvup = new SimulateLvup(userUnit);
            // This second SimulateLvup, separate from model.Simulate, is the one bound to the view
            // and the only one that receives UpdateAddExp below.
            SetLvExp(simulateLvup, userUnit.Level, view.LvContentUI);

            // The response must contain this unit. addExp is its new Exp minus the local one, e.g.
            // 1200 after and 900 local gives 300.
            TUserUnit afterUU = model.ResultResponse.TUserUnitList.Find(t_user => t_user.UnitId == model.UnitID);

            int addExp = afterUU.Exp - userUnit.Exp;
            CriAtomExPlayback se = SoundManager.Instance.PlaySE("GaugeUp");

            // Lerp(0, addExp, LERP_DURATION) feeds successive values to UpdateAddExp, and the
            // GaugeUp sound handle is stopped when the stream completes.
            Observable
                .Lerp(0, addExp, LERP_DURATION)
                .DoOnCompleted(() => SoundManager.Instance.StopSE(se))
                .Subscribe(exp =>
                {
                    simulateLvup.UpdateAddExp(exp);
                }).AddTo(disposable);

            // The view merges the back and confirm buttons, so either one leaves through
            // BackManager.
            view.OnBackToTop.Subscribe(_ =>
                {
                    BackManager.Back();
                }).AddTo(disposable);
        }

        public override void Close(PageType destination)
        {
            // The server result reaches LocalUser only on leaving, which keeps the Exp difference
            // taken in Open measured against pre-update data.
            LocalUser.Instance.UpdateResource(model.ResultResponse);
            AccordionMenuPresenter.Instance.SetActive(true);
            view.Hide();
        }

        /// <summary>
        /// Seeds the remaining-exp text and the gauge with the simulator's current values, then
        /// subscribes so that every later change from UpdateAddExp redraws them.
        /// </summary>
        private void SetLvExp(SimulateLvup simulateLvup, int startLv, LvExpContentUI contentUI)
        {
            contentUI.TextRemainExpValue.text = string.Format("{0}", simulateLvup.SimulateRemainExp.Value);
            contentUI.Gauge.CurrentValue.Value = simulateLvup.SimulateTotalExp.Value;

            simulateLvup.SimulateLevel.Subscribe(level =>
            {
                contentUI.TextLevel.text = level.ToString();
                // Once the simulated level passes startLv, the text turns emerald and the stat
                // rows are redrawn against model.BeforeLevel. For example, start 10 and level 11
                // calls UpdateParameter(model, 11).
                contentUI.TextLevel.color = startLv < level ? ColorExtensions.Emerald : ColorExtensions.CharcoalGrey;
                if (startLv < level)
                {
                    view.UpdateParameter(model, level);
                }
            }).AddTo(disposable);
            simulateLvup.SimulateRemainExp.SubscribeToText(contentUI.TextRemainExpValue, value => string.Format("{0}", value)).AddTo(disposable);
            simulateLvup.SimulateTotalExp.Subscribe(value => contentUI.Gauge.CurrentValue.Value = value).AddTo(disposable);
        }

        /// <summary>
        /// Only the subscriptions are released here; the model and view are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
