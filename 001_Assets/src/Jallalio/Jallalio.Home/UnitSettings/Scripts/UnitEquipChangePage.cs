/*
 * Lets the player choose which weapon a unit equips and saves that choice to the server. Open
 * reads the unit id from the page data and builds or refreshes the model. On the first open it
 * also creates the view, wires the subscriptions once and hands the weapon list to a presenter.
 * Clicking an icon writes its id into the model's ChoiceUserWeaponId, and that reactive value
 * drives both the icon highlight and the weapon preview. The decide button sends the current
 * choice as an equip request, first asking for confirmation when another unit already has that
 * weapon.
 */
using System;
using System.Collections.Generic;
using Spy.Common;
using Spy.Weapon;
using Jallalio.Home;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEquipChangePage : PageBase, IDisposable
	{
		/// <summary>
		/// Open casts this entry straight to int, so callers must store the unit id as a boxed int.
		/// </summary>
		public const string DATA_KEY_SELECT_UNIT_ID = "unit_id";

		private UnitEquipChangeModel model;

		private UnitEquipChangeView view;

		private WeaponListPresenterEquipChange weaponListPresenter;

		private CommonPopup confirmOtherUnitEquipPopup;

		/// <summary>
		/// Holds the page subscriptions and any save requests started later, and is released
		/// together in Dispose.
		/// </summary>
		private CompositeDisposable disposable = new CompositeDisposable();

		public override PageType PageType => PageType.UnitEquipChange;

		public override BGType BGType => BGType.User;

		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_unit_weapon_select"));
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
			int num = 0;
			// Without the key, Open returns before the model or view are touched, so the page
			// shows whatever was built last, or nothing on a first open.
			if (data.ContainsKey("unit_id"))
			{
				num = (int)data["unit_id"];
			}
			else
			{
				return;
			}
			UpdateModel(num);
			UpdateView();
		}

		public override void Close(PageType destination)
		{
			base.Close(destination);
			view.Hide();
		}

		private void Initialize()
		{
			disposable.Add(model.ChoiceUserWeaponId.Subscribe(delegate(int id)
			{
				UserWeaponModel next2 = null;
				// Id 0 means the unit's default weapon, which is looked up from the unit's
				// default_weapon_id instead of the owned weapons.
				if (id == 0)
				{
					next2 = LocalUser.Instance.FindDefaultWeapon(model.SelectUserUnit.Unit.default_weapon_id);
				}
				else
				{
					next2 = LocalUser.Instance.FindWeapon(id);
				}
				WeaponIcon icon = view.WeaponListView.Icons.Find((WeaponIcon m) => m.UserWeaponID == id);
				SetSelect(next2, icon);
				// The preview compares the equipped weapon with the newly chosen one.
				view.SetView(model.SelectUserWeapon, next2);
			}));
			disposable.Add(view.OnDecide.Subscribe(delegate
			{
				int value = model.ChoiceUserWeaponId.Value;
				// If the chosen weapon is the one already equipped, the page just goes back and
				// sends no request.
				if (value == model.SelectUserUnit.EquipWeapon.user_weapon_id)
				{
					BackManager.Back();
				}
				else
				{
					Action action = delegate
					{
						SaveUnitEquip(value, model.SelectUserUnit.UnitID);
					};
					// If any unit's weapon map already holds this weapon id, the save runs only
					// when Yes is pressed in the confirmation popup.
					if (LocalUser.Instance.UnitWeaponList.ContainsValue(value))
					{
						OpenConfirmOtherUnitEquip(action);
					}
					else
					{
						action?.Invoke();
					}
				}
			}));
		}

		private void SetSelect(UserWeaponModel userWeaponModel, WeaponIcon icon)
		{
			// The highlight reads the model's current choice, so it stays correct when it is also
			// called back on scroll-item changes.
			int id = model.ChoiceUserWeaponId.Value;
			view.WeaponListView.Icons.ForEach(delegate(WeaponIcon e)
			{
				e.SwitchSelect(id == e.UserWeaponID);
			});
		}

		private void UpdateModel(int unit_id)
		{
			if (model == null)
			{
				model = new UnitEquipChangeModel(unit_id);
			}
			else
			{
				model.Update(unit_id);
			}
		}

		/// <summary>
		/// The first call creates the view, then subscribes, then registers the scroll callback;
		/// Initialize needs the view to exist because it subscribes to view.OnDecide. Later calls
		/// only refresh.
		/// </summary>
		private void UpdateView()
		{
			if (view == null)
			{
				view = UnitEquipChangeView.Create();
				Initialize();
				view.WeaponListView.SetScrollItemChangedAction(SetSelect);
			}
			// Both arguments are the equipped weapon, so the status diff starts out comparing that
			// weapon with itself.
			view.SetView(model.SelectUserWeapon, model.SelectUserWeapon);
			ShowWeaponList(model.SelectUserUnit.UnitID);
			view.Show();
		}

		private void ShowWeaponList(int unitId)
		{
			// The presenter is built once; when it is reused, this call only passes it the new
			// unit id.
			weaponListPresenter?.UpdateModel(unitId);
			if (weaponListPresenter == null)
			{
				weaponListPresenter = new WeaponListPresenterEquipChange();
				weaponListPresenter.UpdateModel(unitId);
				weaponListPresenter.SetView(view.WeaponListView);
				weaponListPresenter.Initialize();
				weaponListPresenter.OnClickIcon = delegate(int id)
				{
					model.ChoiceUserWeaponId.Value = id;
				};
			}
			weaponListPresenter.UpdateView();
		}

		private void OpenConfirmOtherUnitEquip(Action onYes)
		{
			if (confirmOtherUnitEquipPopup == null)
			{
				confirmOtherUnitEquipPopup = CommonPopup.Create();
			}
			// Combining onYes with CloseLatest makes Yes run the save and then close this popup.
			confirmOtherUnitEquipPopup.SetData(WordManager.GetWord("popup_title_equipchange"), WordManager.GetWord("msg_confirm_other_unit_equip"), Constants.BUTTON_YES, Constants.BUTTON_NO, onYes + PopupManager.CloseLatest, PopupManager.CloseLatest);
			PopupManager.Open(confirmOtherUnitEquipPopup);
		}

		private void SaveUnitEquip(int userWeaponID, int unitID)
		{
			Loading.Instance.Show(LoadingType.Mini);
			disposable.Add(API.WeaponEquip(unitID, userWeaponID).Subscribe(delegate(RequestObject<ResponseEquip> res)
			{
				Loading.Instance.Hide();
				// The local cache gets the new unit-weapon list and the deleted entries before
				// going back, so the previous page reads the new equipment.
				LocalUser.Instance.Update((IEnumerable<TUserUnitWeapon>)res.Response.TUserUnitWeaponList);
				LocalUser.Instance.Update(res.Response.DeletedList);
				BackManager.Back();
			}));
		}

		public void Dispose()
		{
			if (disposable != null)
			{
				disposable.Dispose();
				// Setting the fields to null makes a second Dispose call do nothing.
				disposable = null;
			}
			model?.Dispose();
			model = null;
		}
	}
}
