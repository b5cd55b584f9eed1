/*
 * Shows one owned weapon's details in a popup that is created once from a prefab and reused
 * through Instance until destroyed. SetData fills the view and records the weapon for the lock and
 * sell actions. The lock button toggles the lock through the server and refreshes the view. The
 * sell button opens a confirmation popup whose Yes sells the weapon, updates local user data and
 * closes both popups. Callers react through OnCompleteLock and OnCompleteSell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy;
using Spy.Common;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.Home.WeaponList.Sell;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
  public class WeaponDetailPopup : PopupBase
  {
    private static WeaponDetailPopup instance = null;
    public static WeaponDetailPopup Instance
    {
      get
      {
        // The popup is created on first access with its title already set; OnDestroy clears this
        // field, so the next access builds a fresh one.
        if (instance == null){
          instance = Create();
        }
        return instance;
      }
    }

    private static WeaponDetailPopup Create()
    {
      string path = "Prefabs/UI/Common/Popup/WeaponDetailPopup";
      var popup = UICreator.CreatePopup<WeaponDetailPopup>(path);
      popup.SetTitle(WordManager.GetWord("popup_title_weapon_detail"));
      return popup;
    }

    [SerializeField]
    private Home.UnitSettings.EquipContentUI equipContent;
    [SerializeField]
    private Text txtLockButton;
    [SerializeField]
    private ButtonEx btnLock;
    [SerializeField]
    private ButtonEx btnSell;

    private UserWeaponModel userWeaponModel;
    private WeaponSellPopup weaponSellPopup;

    private IObservable<Unit> OnClickClose {
      get { return OnRaiseCloseEvent; }
    }

    private IObservable<Unit> OnClickLock
    {
      get { return btnLock.OnClickAsObservable(); }
    }

    public Action OnCompleteLock { get; set; }

    private IObservable<Unit> OnClickSell
    {
      get { return btnSell.OnClickAsObservable(); }
    }

    public Action OnCompleteSell { get; set; }

    public void SetData(UserWeaponModel model, bool isEquip)
    {
      userWeaponModel = model;
      equipContent.SetWeaponIcon(model, false, isEquip);
      equipContent.SetView(model);
      SetLockButtonText();
      // Selling is disabled while the weapon is locked.
      SetSellButtonInteractable(!model.IsLock);
    }

    /// <summary>
    /// Leaves the recorded weapon unchanged and hides both buttons, so only the view is shown.
    /// </summary>
    public void SetDataInMissionDrop(UserWeaponModel model)
    {
      equipContent.SetWeaponIcon(model, false, false);
      equipContent.SetView(model);
      SetDisplayButton(false, false);
    }

    public void SetDisplayButton(bool displayLock, bool displaySell)
    {
      btnLock.gameObject.SetActive(displayLock);
      btnSell.gameObject.SetActive(displaySell);
    }

    void Start()
    {
      OnClickClose
        .Subscribe(_ => {
          PopupManager.CloseLatest();
        })
        .AddTo(gameObject);

      OnClickLock
        .Subscribe(_ => {
          CallLockAPI();
        })
        .AddTo(gameObject);

      OnClickSell
        .Subscribe(_ => {
          OpenConfirmSellPopup();
        })
        .AddTo(gameObject);
    }

    void OpenConfirmSellPopup()
    {
      Jallalio.Master.Weapon weapon = LocalUser.Instance.FindWeapon(userWeaponModel.user_weapon_id).weapon;
      var weaponIds = weapon.weapon_id;
      var equipWeaponCount = LocalUser.Instance.UnitWeaponList.Count();
      var ownedWeaponCount = LocalUser.Instance.UserWeaponList.Count();
      // Example: 10 owned and 3 equipped give a current count of 7 and a maximum of 6; with 500
      // gold and a sell price of 120, the confirmation shows 620 after the sale.
      var currentSellNum = ownedWeaponCount - equipWeaponCount;
      var maxNum = currentSellNum - 1;
      var addCoin = weapon.sell_coin;

      var currentCoin = LocalUser.Instance.Gold.Value;
      var afterCoin = currentCoin + addCoin;

      // The confirmation popup and its handlers are set up only once. The Yes handler reads
      // userWeaponModel when clicked, so it sells whichever weapon this popup shows at that
      // moment.
      if (weaponSellPopup == null){
        weaponSellPopup = WeaponSellPopup.Create();

        Action onComplete = () => {
          PopupManager.CloseLatest();
          UICreator.OpenSimplePopup(WordManager.GetWord("msg_confirm_sell_complete"));
        };

        weaponSellPopup.OnClickYes.Subscribe(_ => {
          CallSellAPI(userWeaponModel.user_weapon_id, onComplete);
        }).AddTo(this);

        weaponSellPopup.OnClickNo.Subscribe(_ => {
          PopupManager.CloseLatest();
        }).AddTo(this);

        weaponSellPopup.OnClickClose.Subscribe(_ => {
          PopupManager.CloseLatest();
        }).AddTo(this);
      }

      weaponSellPopup.SetView(new int[] {weaponIds}, currentSellNum, maxNum, currentCoin, afterCoin);
      PopupManager.Open(weaponSellPopup);
    }

    void CallLockAPI()
    {
      Loading.Instance.Show(LoadingType.Mini);

      int[] userWeaponIds = new int[] {userWeaponModel.user_weapon_id };
      int lockStatus = userWeaponModel.IsLock ? 2 : 1;
      API.WeaponLock(userWeaponIds, lockStatus)
      .Take(1)
      .Subscribe(res => {
        Loading.Instance.Hide();
        LocalUser.Instance.Update(res.Response.TUserWeaponList);

        // The view and button states are rebuilt from userWeaponModel after the local user data is
        // updated.
        equipContent.SetView(userWeaponModel);
        equipContent.SetWeaponIcon(userWeaponModel);
        SetLockButtonText();
        SetSellButtonInteractable(!userWeaponModel.IsLock);

        OnCompleteLock?.Invoke();
      })
      .AddTo(gameObject);
    }

    void CallSellAPI(int userWeaponId, Action onComplete)
    {
      Loading.Instance.Show(LoadingType.Mini);

      int[] userWeaponIds = new int[] { userWeaponId };
      API.WeaponSell(userWeaponIds)
        .Take(1)
        .Subscribe(res => {
          Loading.Instance.Hide();
          // The returned user record is applied first, then the sold weapon's records, skills and
          // statuses are removed from local data.
          LocalUser.Instance.Update(res.Response.TUser);

          //削除
          LocalUser.Instance.Remove(res.Response.TUserWeaponList);
          LocalUser.Instance.Remove(res.Response.TUserWeaponSkillList);
          LocalUser.Instance.Remove(res.Response.TUserWeaponStatusList);

          //画面更新処理
          OnCompleteSell?.Invoke();
          //触り部画面は閉じる
          PopupManager.CloseLatest();
          // The CloseLatest above has by now closed the confirmation and reopened this popup, so
          // the CloseLatest inside onComplete closes this popup before the completion message is
          // shown.
          onComplete?.Invoke();
        })
        .AddTo(gameObject);
    }

    void SetLockButtonText()
    {
      txtLockButton.text = userWeaponModel.IsLock ? Constants.BUTTON_UNLOCK : Constants.BUTTON_LOCK;
    }

    void SetSellButtonInteractable(bool b)
    {
      btnSell.interactable = b;
    }
    
    protected override void OnDestroy()
    {
      base.OnDestroy();
      instance = null;
    }
  }
}
