/*
 * Lets the player pick a unit for home slot one, home slot two or the friend slot, building on
 * UnitListPage. The caller's data picks the slot, and UpdateModel stores it in a
 * MyProfileUnitSelectModel. A click sends the matching change request, updates LocalUser from the
 * reply and then goes back. For slot two, a remove entry sends id 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jallalio.Home.UnitSettings;
using Jallalio.Home.Profile.Model;
using Jallalio.Home.Profile.UI;
using Jallalio.Networking;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Profile
{
	public class MyProfileUnitSelectPage : UnitListPage
	{
		public const string DATA_KEY_SELECT_UNIT_TYPE = "select_unit_type";

		private Coroutine coroutine;

		public MyProfileUnitSelectPage()
		{
		}

		public override PageType PageType
		{
			get
			{
				return PageType.MyProfileUnitSelect;
			}
		}

		public override void Open(Dictionary<string, object> data)
		{
			base.Open(data);
		}

		public override void Close(PageType destination)
		{
			base.Close(destination);
			this.view.Hide();
		}

		/// <summary>
		/// Overridden to do nothing.
		/// </summary>
		public override void RegisterToBackStack()
		{
		}

		protected override void InitializeOrigin()
		{
			(from id in this.view.OnClickIcon
			select id).Subscribe(delegate(int id)
			{
				// Every icon click forwards the tapped unit id.
				this.OnClickUnit(id);
			}).AddTo(this.disposable);
			(from _ in (this.view as MyProfileUnitSelectView).OnRemove
			where (this.model as MyProfileUnitSelectModel).selectUnitType == SelectUnitType.HomeUnitTwo
			select _).Subscribe(delegate(UniRx.Unit _)
			{
				// The remove entry only acts while choosing home slot two, and it sends 0 to clear
				// that slot.
				this.OnClickUnit(0);
			}).AddTo(this.disposable);
		}

		/// <summary>
		/// The model is created once. Each open then overwrites its slot type from the caller's
		/// data, which must contain the key with a SelectUnitType value.
		/// </summary>
		protected override void UpdateModel(Dictionary<string, object> data)
		{
			if (this.model == null)
			{
				this.model = new MyProfileUnitSelectModel(this.PageType.ToString());
			}
			(this.model as MyProfileUnitSelectModel).selectUnitType = (SelectUnitType)data["select_unit_type"];
		}

		protected override void UpdateView()
		{
			// The view is created and initialized only on first use; later opens just refresh it
			// from the model.
			if (this.view == null)
			{
				this.view = MyProfileUnitSelectView.Create();
				this.Initialize();
			}
			this.view.SetView(this.model);
			this.view.Show();
		}

		private void OnClickUnit(int unitId)
		{
			MyProfileUnitSelectModel myProfileUnitSelectModel = this.model as MyProfileUnitSelectModel;
			// Stops any earlier click's coroutine, so only the latest tap reaches the Back step.
			if (this.coroutine != null)
			{
				this.view.StopCoroutine(this.coroutine);
			}
			this.coroutine = this.view.StartCoroutine(this.OnClickUnitCoroutine(unitId, myProfileUnitSelectModel.selectUnitType));
		}

		/// <summary>
		/// Waits for the matching request to finish, then returns to the previous page through
		/// BackManager.Back.
		/// </summary>
		private IEnumerator OnClickUnitCoroutine(int unitId, SelectUnitType selectUnitType)
		{
			if (selectUnitType == SelectUnitType.HomeUnitOne)
			{
				yield return this.UpdateHomeUnitOne(unitId);
			}
			else if (selectUnitType == SelectUnitType.HomeUnitTwo)
			{
				yield return this.UpdateHomeUnitTwo(unitId);
			}
			else
			{
				if (selectUnitType != SelectUnitType.FriendUnit)
				{
					throw new NotImplementedException();
				}
				yield return this.UpdateFriendUnit(unitId);
			}
			BackManager.Back();
			yield break;
		}

		/// <summary>
		/// Same pattern in all three update methods: show the loader, call the slot's API, hide the
		/// loader, store the returned user in LocalUser and complete. The profile page's
		/// subscriptions pick up the change.
		/// </summary>
		private IEnumerator UpdateHomeUnitOne(int unitId)
		{
			IObservable<UniRx.Unit> stream = Observable.Create<UniRx.Unit>(delegate(IObserver<UniRx.Unit> observer)
			{
				Loading.Instance.Show(LoadingType.Mini);
				return API.UserChangeHomeUnitMain(unitId).Subscribe(delegate(RequestObject<Spy.User.ResponseChangeHomeUnitMain> res)
				{
					Loading.Instance.Hide();
					LocalUser.Instance.Update(res.Response.TUser);
					observer.OnNext(UniRx.Unit.Default);
					observer.OnCompleted();
				});
			});
			yield return stream.ToYieldInstruction<UniRx.Unit>();
			yield break;
		}

		private IEnumerator UpdateHomeUnitTwo(int unitId)
		{
			IObservable<UniRx.Unit> stream = Observable.Create<UniRx.Unit>(delegate(IObserver<UniRx.Unit> observer)
			{
				Loading.Instance.Show(LoadingType.Mini);
				return API.UserChangeHomeUnitSub(unitId).Subscribe(delegate(RequestObject<Spy.User.ResponseChangeHomeUnitSub> res)
				{
					Loading.Instance.Hide();
					LocalUser.Instance.Update(res.Response.TUser);
					observer.OnNext(UniRx.Unit.Default);
					observer.OnCompleted();
				});
			});
			yield return stream.ToYieldInstruction<UniRx.Unit>();
			yield break;
		}

		private IEnumerator UpdateFriendUnit(int unitId)
		{
			IObservable<UniRx.Unit> stream = Observable.Create<UniRx.Unit>(delegate(IObserver<UniRx.Unit> observer)
			{
				Loading.Instance.Show(LoadingType.Mini);
				return API.UserChangeFriendUnit(unitId).Subscribe(delegate(RequestObject<Spy.User.ResponseChangeFriendUnit> res)
				{
					Loading.Instance.Hide();
					LocalUser.Instance.Update(res.Response.TUser);
					observer.OnNext(UniRx.Unit.Default);
					observer.OnCompleted();
				});
			});
			yield return stream.ToYieldInstruction<UniRx.Unit>();
			yield break;
		}
	}
}
