/*
 * Shows a deck on one of two DeckView panels and animates between them when paging teams. The
 * panel whose isActive flag is set receives the six unit slots built from the model. The
 * drag-and-drop helper is rebuilt for that panel on every SetView, so drops call model.Change.
 * Switch flips the flags, refreshes the newly active panel and slides both across the canvas
 * width.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Jallalio.Utility.UI;
using Jallalio.UI;

namespace Jallalio.Home.Deck.UI
{
	public class DeckSelectViewBase : ViewBase
	{
		private const float MOVE_VIEW_DURATION = 0.3f;
		private const float MOVE_VIEW_DELAY_START_AFTER = 0.05f;

		[SerializeField] protected DeckView[] teamViews;
		[SerializeField] private TeamNameUI teamNameUI;
		[SerializeField] private TotalStatusUI totalStatusUI;
		[SerializeField] private ButtonEx btnToForward;
		[SerializeField] private ButtonEx btnToBack;
		[SerializeField] private ButtonEx btnDetail;
		[SerializeField] private ButtonEx btnAllRemove;

		public DragAndDropInDeck dragAndDropInDeck = new DragAndDropInDeck();

		public IObservable<int> OnOrganize
		{
			get
			{
				// Merges the click streams of both panels, so a subscriber hears whichever panel
				// raises one.
				return teamViews.Select(view => view.OnOrganaize).Merge();
			}
		}

		public IObservable<int> OnSpineUnit
		{
			get
			{
				return teamViews.Select(view => view.OnClickSpineUnit).Merge();
			}
		}

		public IObservable<UniRx.Unit> OnEditTeamName
		{ get { return teamNameUI.OnEditTeamName; } }

		public IObservable<UniRx.Unit> OnForward { get { return btnToForward.OnClickAsObservable(); } }
		public IObservable<UniRx.Unit> OnBack { get { return btnToBack.OnClickAsObservable(); } }
		public IObservable<UniRx.Unit> OnDetail { get { return btnDetail.OnClickAsObservable(); } }
		public IObservable<UniRx.Unit> OnAllRemove { get { return btnAllRemove.OnClickAsObservable(); } }

		void Awake()
		{
			// Panel 0 starts active. Switch flips both flags, so exactly one panel stays main.
			// teamViews needs at least two entries.
			teamViews.ElementAt(0).isActive = true;
			teamViews.ElementAt(1).isActive = false;
		}

		public virtual void SetView(DeckSelectModelBase model)
		{
			var mainDeck = teamViews.Where(view => view.isActive).First();

			totalStatusUI.SetView(model.TotalBattlePower, model.TotalSearch);
			teamNameUI.SetView(string.Format("{0}{1}", WordManager.GetWord("team"), model.CurrentDeckNo), model.TeamName);

			// Slots 0–2 hold each member's main unit and slots 3–5 the same members' sub unit. An
			// empty position leaves a blank DTO; for example, member 1 without a sub unit leaves
			// dtos[4] unset. TeamMemberDetails needs at least three entries.
			var dtos = new DeckUnitDTO[6];
			var cnt = 0;
			var selectedUnitIdList = new List<int>();

			// パーティ
			for (var i = 0; i < 3; i++)
			{
				var member = model.TeamMemberDetails[i];
				var dto = new DeckUnitDTO();
				dtos[cnt++] = dto;

				var unitModel = member.MainUserUnit;
				if (unitModel != null)
				{
					selectedUnitIdList.Add(unitModel.UnitID);
					dto.Set(unitModel.UnitID, unitModel.LvExp.Level, unitModel.Style,
						unitModel.EquipWeapon.weapon.category, unitModel.IsSpying, unitModel.AvatarName);
				}
			}

			// サポート
			for (var i = 0; i < 3; i++)
			{
				var member = model.TeamMemberDetails[i];
				var dto = new DeckUnitDTO();
				dtos[cnt++] = dto;

				var unitModel = member.SubUserUnit;
				if (unitModel != null)
				{
					selectedUnitIdList.Add(unitModel.UnitID);
					dto.Set(unitModel.UnitID, unitModel.LvExp.Level, unitModel.Style,
						unitModel.EquipWeapon.weapon.category, unitModel.IsSpying, unitModel.AvatarName);
				}
			}

			mainDeck.SetDeckUnits(dtos);

			// Detail and remove-all are enabled only when at least one main or sub unit is set.
			btnDetail.interactable = !selectedUnitIdList.IsNullOrNotAny();
			btnAllRemove.interactable = !selectedUnitIdList.IsNullOrNotAny();

			// 移動オブジェクトをセット
			dragAndDropInDeck.SetDraggables(mainDeck.Draggables);

			// ドロップ場所をセット
			dragAndDropInDeck.SetDroppables(mainDeck.droppableAreas);

			// 移動オブジェクトの元の親をセット
			dragAndDropInDeck.SetDraggingObjectParent(mainDeck.DraggingObjectParent);
			// Init runs after the three setters because it reads what they stored. SetChangeAction
			// must follow Init, since Init replaces the presenter it writes to.
			dragAndDropInDeck.Init();
			dragAndDropInDeck.SetChangeAction(model.Change);
		}

		public void Switch(DeckSelectModelBase model, bool forward)
		{
			// 主と副の入れ替え
			teamViews.ElementAt(0).isActive = !teamViews.ElementAt(0).isActive;
			teamViews.ElementAt(1).isActive = !teamViews.ElementAt(1).isActive;

			var mainDeck = teamViews.Where(view => view.isActive).First();
			var subDeck = teamViews.Where(view => !view.isActive).First();

			// 両方表示させて見切れないようにする
			mainDeck.gameObject.SetActive(true);
			subDeck.gameObject.SetActive(true);

			SetView(model);
			MoveView(mainDeck, subDeck, forward);
		}

		private void MoveView(DeckView main, DeckView sub, bool forward)
		{
			// Touch input is blocked for the length of the slide, and the slide distance is the
			// default canvas width.
			Action startCallback = TouchGuard.Instance.Show;
			Action endCallback = TouchGuard.Instance.Hide;
			var w = CanvasManager.Instance.DefaultCanvasRectTransform.rect.width;
			Switcher.MoveView(main.RectTransform, sub.RectTransform, forward, w, startCallback, endCallback, MOVE_VIEW_DURATION, MOVE_VIEW_DELAY_START_AFTER);
		}

		public override void Show()
		{
			base.Show();
			teamViews.ForEach(view => view.Show());
		}

		public override void Hide()
		{
			base.Hide();
			teamViews.ForEach(view => view.Hide());
		}
	}
}
