/*
 * Shows the result of an evolution and decides where to go next. Open takes a ready
 * UnitEvolveResultModel from the page data, hides the header and accordion menu, builds the view
 * once and plays a sound. The back button either opens the avatar overlay or leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home;
using Jallalio.Master;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveResultPage : PageBase, IDisposable
	{
		public const string DATA_KEY_RESULT = "evolve_result";

		private UnitEvolveResultView view;

		private UnitEvolveResultModel model;

		private CompositeDisposable disposable = new CompositeDisposable();

		public override PageType PageType => PageType.UnitEvolveResult;

		public override void Open(Dictionary<string, object> data)
		{
			try
			{
				// A missing entry or an entry of the wrong type throws; the error is logged and
				// the page stays unchanged.
				model = (UnitEvolveResultModel)data["evolve_result"];
			}
			catch (Exception ex)
			{
				Debug.LogError("error : " + ex.Message);
				return;
			}
			CommonHeaderPresenter.Instance.Hide();
			AccordionMenuPresenter.Instance.SetActive(false);
			if (view == null)
			{
				view = UnitEvolveResultView.Create();
				Initialize();
			}
			UpdateView();
			SoundManager.Instance.PlaySE("RankUp");
		}

		/// <summary>
		/// Registers nothing, so this page does not add itself to the back stack.
		/// </summary>
		public override void RegisterToBackStack()
		{
		}

		public override void Close(PageType destination)
		{
			AccordionMenuPresenter.Instance.SetActive(true);
			view.Hide();
		}

		private void Initialize()
		{
			disposable.Add(view.OnBackToTop.Subscribe(delegate
			{
				// The overlay opens only if one of the unit's evolve character entries has a
				// rarity equal to the unit's current rarity.
				if (UnitEvolveCharacter.Get(this.model.UnitID).Where((UnitEvolveCharacter chara) => chara.rarity == this.model.UserUnit.CurrentRarity).Count() > 0)
				{
					OpenGetAvatar();
				}
				else
				{
					// This is the same exit that runs after the avatar overlay closes.
					BackManager.Remove();
					BackManager.Back();
				}
			}));
		}

		private void OpenGetAvatar()
		{
			UnitEvolveGetAvatarOverlayPage unitEvolveGetAvatarOverlayPage = new UnitEvolveGetAvatarOverlayPage();
			unitEvolveGetAvatarOverlayPage.Open(model.UserUnit.EvolveAvatarName);
			unitEvolveGetAvatarOverlayPage.OnCloseEvent += delegate
			{
				BackManager.Remove();
				BackManager.Back();
			};
		}

		private void UpdateView()
		{
			view.SetView(model);
			view.Show();
		}

		public void Dispose()
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
