/*
 * Gates actions on the local user's state before running them. Each judge reads LocalUser values,
 * then invokes either the caller's execute callback, or its failure callback followed by a popup.
 * Resource checks cover stamina, crystals and gold. Weapon checks compare owned weapons against
 * MaxWeaponCount, for the home screen or for the mission unit picker. Spy checks look up unit ids
 * in the expedition's spy list. The public weapon overloads only build the popup's button actions
 * and pass them to private overloads that do the counting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home;
using Jallalio.Home.Campaign;
using Jallalio.Home.WeaponList.Sell;
using Jallalio.ItemPurchase;
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio {
/// <summary>
/// 実行前の条件判断処理を担う
/// DialogクラスにFormを持っているので、Form→Dialog→utilとする
/// </summary>
public static class JudgeCondition {
    /// <summary>
    /// 資源保有判断
    /// </summary>
    public static void JudgeHaveResource(ResourcePair resourcePair, Action onExecute, Action onFailed) {
        // Only Stamina, Crystal and Gold are handled, and any other type throws
        // NotImplementedException. On failure, onFailed runs first, then the type's own follow-up
        // UI, if it has one.
        switch(resourcePair.resource_type) {
        case ResourceType.Stamina:
            var isJudgeSuccess1 = LocalUser.Instance.CurrentStamina.Value >= resourcePair.amount;
            if(isJudgeSuccess1) {
                if(onExecute != null) onExecute();
            } else {
                if(onFailed != null) onFailed();
                // Passes the full cost to the recovery screen, not the shortfall: a cost of 10
                // with 4 in hand still passes 10.
                var staminaRecoverHandler = StaminaRecoverHandler.Instance;
                var needStamina = resourcePair.amount;
                staminaRecoverHandler.Show(needStamina);
            }
        break;
        case ResourceType.Crystal:
            var isJudgeSuccess2 = true;
            // resource_id 3 is compared with CrystalTotal and 1 with CrystalPay. Any other id
            // throws before either callback runs.
            if(resourcePair.resource_id == 3) {
                isJudgeSuccess2 = LocalUser.Instance.CrystalTotal.Value >= resourcePair.amount;
            } else if(resourcePair.resource_id == 1) {
                isJudgeSuccess2 = LocalUser.Instance.CrystalPay.Value >= resourcePair.amount;
            } else {
                throw new System.NotImplementedException("対応していないResourceId " + resourcePair.resource_id);
            }

            if(isJudgeSuccess2) {
                if(onExecute != null) onExecute();
            } else {
                if(onFailed != null) onFailed();
                NotEnoughCrystal();
            }
        break;
        case ResourceType.Gold:
            var isJudgeSuccess3 = LocalUser.Instance.Gold.Value >= resourcePair.amount;
            if(isJudgeSuccess3) {
                if(onExecute != null) onExecute();
            } else {
                // Gold has no follow-up popup, so only onFailed tells the caller.
                if(onFailed != null) onFailed();
            }
        break;
        default:
            throw new System.NotImplementedException("対応していないリソースタイプ " + resourcePair.resource_type);
        }
    }
    /// <summary>
    /// Asks whether to buy crystals. Yes closes this popup before opening the purchase screen, and
    /// No just closes it.
    /// </summary>
    static void NotEnoughCrystal() {
        var onFinishPurchase = new Action(() => {
            PopupManager.CloseLatest();
            ItemPurchaseManager.Open();
        });
        var onCancel = new Action(() => {
            PopupManager.CloseLatest();
        });
        UICreator.OpenPopup(
            WordManager.GetWord("msg_not_enough_crystal_confirm_buy"),
            Constants.BUTTON_YES,
            Constants.BUTTON_NO,
            onFinishPurchase,
            onCancel);
    }
    /// <summary>
    /// 戦闘ユニットがいっぱい判定
    /// </summary>
    public static void JudgeWeaponCountInHome(Action onExcute, Action onFailed = null, WeaponJudgeType judgeType = WeaponJudgeType.AndOver) {
        // The popup's shop and sell buttons switch the home page. The five-argument call below
        // resolves to the private overload.
        var toShop = new Action(() => {
            HomePresenter.Instance.ChangePage(PageType.Shop);
        });
        var toSell = new Action(() => {
            HomePresenter.Instance.ChangePage(PageType.WeaponSell);
        });
        JudgeWeaponCountInHome(toShop, toSell, onExcute, onFailed, judgeType);
    }

    /// <summary>
    /// 戦闘ユニットがいっぱい判定(ミッション出開前のユニット選択で使用)
    /// </summary>
    public static void JudgeWeaponCountInMission(Action onExcute, Action onFailed, Action onClose, WeaponJudgeType judgeType = WeaponJudgeType.AndOver) {
        // In the mission flow, selling happens in an overlay that receives onClose. The cancel
        // button gets null, so it only closes the popup.
        var toSell = new Action(() => {
            var weaponSellOverlayPage = new WeaponSellOverlayPage();
            weaponSellOverlayPage.Open(onClose);
        });
        JudgeWeaponCountInMission(toSell, null, onExcute, onFailed, judgeType);
    }

    /// <summary>
    /// 戦闘ユニットがいっぱい判定
    /// <param name="toShop">店へボタンを押した時の処理</param>
    /// <param name="toSell">売却ボタンを押した時の処理</param>
    /// <param name="onExcute">条件を満たした時の処理</param>
    /// <param name="onFailed">条件を満たさない時の処理</param>
    /// </summary>
    static void JudgeWeaponCountInHome(Action toShop, Action toSell, Action onExcute, Action onFailed, WeaponJudgeType judgeType) {
        var weaponCount = LocalUser.Instance.WeaponCount;
        var maxWeaponCount = LocalUser.Instance.MaxWeaponCount;
        // True here means the box is full, which leads to onFailed and the popup instead of
        // onExcute.
        var isJudgeSuccess = false;

        // AndOver blocks at the limit, and MoreThan only beyond it. With 50 weapons and a max of
        // 50, AndOver blocks, while MoreThan still runs the action until there are 51.
        if(judgeType == WeaponJudgeType.AndOver) {
            isJudgeSuccess = weaponCount >= maxWeaponCount;
        } else if(judgeType == WeaponJudgeType.MoreThan) {
            isJudgeSuccess = weaponCount > maxWeaponCount;
        }

        if(isJudgeSuccess) {
            if(onFailed != null) onFailed();
            // Each button closes the popup first, then runs the caller's action if one was given.
            var toShopOnTouch = new Action(() => {
                PopupManager.CloseLatest();
                if(toShop != null) toShop();
            });
            var toSellOnTouch = new Action(() => {
                PopupManager.CloseLatest();
                if(toSell != null) toSell();
            });
            UICreator.OpenPopup(
                WordManager.GetWord("msg_weapon_count_over"),
                Constants.BUTTON_TO_SHOP,
                Constants.BUTTON_TO_SELL_WEAPON,
                toShopOnTouch,
                toSellOnTouch);
        } else {
            if(onExcute != null) onExcute();
        }
    }

    /// <summary>
    /// 戦闘ユニットがいっぱい判定
    /// <param name="toSell">売却ボタンを押した時の処理</param>
    /// <param name="onExcute">条件を満たした時の処理</param>
    /// <param name="onFailed">条件を満たさない時の処理</param>
    /// </summary>
    static void JudgeWeaponCountInMission(Action toSell, Action onCancel, Action onExcute, Action onFailed, WeaponJudgeType judgeType) {
        var inUnitCount = LocalUser.Instance.UnitWeaponList.Count();

        //  general_weapon_room_countには特殊ユニットの数も含んでいるので、
        //  ゲーム内で使用可能なユニットのみ補正する処理
        var allUnitCount = LocalUser.Instance.UserWeaponList.Count();

        // 装備武器の数も所持可能武器数に含んでいるので、ここで戦闘ユニットのみの数を出す
        var maxWeaponCount = LocalUser.Instance.MaxWeaponCount;

        var isJudgeSuccess = false;

        if(judgeType == WeaponJudgeType.AndOver) {
            // Weapons already placed in the unit are left out of the count. For example, 60 owned
            // with 10 placed gives 50, which blocks under AndOver against a max of 50.
            isJudgeSuccess = (allUnitCount - inUnitCount) >= maxWeaponCount;
        } else if(judgeType == WeaponJudgeType.MoreThan) {
            isJudgeSuccess = (allUnitCount - inUnitCount) > maxWeaponCount;
        }

        if(isJudgeSuccess) {
            if(onFailed != null) onFailed();
            // Cancel closes the popup, then runs onCancel if it is set.
            var onCancelOverride = new Action(() => {
                PopupManager.CloseLatest();
                if(onCancel != null) onCancel();
            });
            var toSellOnTouch = new Action(() => {
                PopupManager.CloseLatest();
                if(toSell != null) toSell();
            });
            UICreator.OpenPopup(
                WordManager.GetWord("msg_weapon_count_over"),
                Constants.BUTTON_CANCEL,
                Constants.BUTTON_TO_SELL_WEAPON,
                onCancelOverride,
                toSellOnTouch);
        } else {
            if(onExcute != null) onExcute();
        }
    }

    /// <summary>
    /// ユニットがスパイ中かどうか判定
    /// </summary>
    public static bool JudgeSpying(int unitId) {
        var SpyUnitIdList = LocalUser.Instance.UserExpedition.SpyUnitIdList;
        // A null or empty spy list means no unit can be spying.
        if(SpyUnitIdList.IsNullOrNotAny()) return false;
        return SpyUnitIdList.Contains(unitId);
    }

    public static bool JudgeSpying(IEnumerable<int> unitIds) {
        var isSpying = false;
        var spyIds = LocalUser.Instance.UserExpedition.SpyUnitIdList;
        if(spyIds.IsNullOrNotAny()) return false;

        // Every id is checked with no early exit, and the result is true if at least one id is in
        // the spy list.
        unitIds.ForEach(id => {
            if(spyIds.Contains(id)) isSpying = true;
        });
        return isSpying;
    }

    /// <summary>
    /// AndOver treats reaching the limit as full (&gt;=), while MoreThan needs the limit to be
    /// exceeded (&gt;).
    /// </summary>
    public enum WeaponJudgeType {
        AndOver,
        MoreThan,
    }
}
}
