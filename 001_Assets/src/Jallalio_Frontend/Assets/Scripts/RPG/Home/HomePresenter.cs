/*
 * Routes navigation between the home scene's pages. Each page object is injected once and kept in
 * a field, and a PageType is mapped back to that object. A request first asks the target page
 * whether it may be entered. It then plays the out-transition and runs the page's Prepare together
 * with a BGM cue sheet download. Only after that does it close the old page, switch music and open
 * the new one. Three subjects publish prepare, open and close events, and a static Instance
 * exposes the presenter until OnDestroy clears it.
 */
using Jallalio.Home.Profile;
using Jallalio.Home.UnitSettings;
using Jallalio.Home.Deck;
using Jallalio.Home.Gacha;
using Jallalio.Home.Help;
using Jallalio.Home.Info;
using Jallalio.Home.QuestSelect;
using Jallalio.Home.QuestSelect.CharacterQuest;
using Jallalio.Home.QuestSelect.EventQuest;
using Jallalio.Home.QuestSelect.MainQuest;
using Jallalio.Home.QuestSelect.SubQuest;
using Jallalio.Home.Top;
using System;
using System.Collections.Generic;
using UniRx; using Unit = UniRx.Unit;
using Zenject;
using Jallalio.Master;
using Jallalio.Quest;
using Jallalio.Home.Atelier;

namespace Jallalio.Home
{
	/// <summary>
	/// A plain class built by Zenject constructor injection, so OnAwake, OnSceneInitialized and
	/// OnDestroy do nothing unless something else calls them.
	/// </summary>
	public class HomePresenter : IDisposable
	{
		/// <summary>
		/// Null until the first transition completes. It keeps pointing at the outgoing page for
		/// the whole transition and is replaced only at the very end of the completion callback, so
		/// the Close, back-stack and BGM checks there still see the old page.
		/// </summary>
		public PageBase CurrentPage { get; private set; }
		private const string HomeBGM = CueName.BGM_TOP;

		public const string TUTORIAL_STATUS = "tutorial_status";
		/// <summary>
		/// Key read by GetInitialPage from the scene data. Its value is cast to BackToHomeModel, so
		/// it must be that type or null.
		/// </summary>
		public const string TRANSITION_DATA_BACK_TO_PAGE = "back_to_home_model";

		/// <summary>
		/// Set by the constructor and cleared in OnDestroy. Constructing a second presenter simply
		/// overwrites it.
		/// </summary>
		public static HomePresenter Instance;

		TopPage topPage;
		MyProfilePage myProfilePage;
		MyProfileUnitSelectPage myProfileUnitSelectPage;
		MyProfileBGSelectPage myProfileBGSelectPage;
		FriendProfilePage friendProfilePage;
		InfoPage infoPage;
		Jallalio.Home.Help.HelpPage helpPage;
		UnitListPage unitListPage;
		UnitDetailPage unitDetailPage;
		UnitLvupSelectMaterialPage unitLvupSelectMaterialPage;
		UnitLvupResultPage unitLvupResultPage;
		UnitEvolveSelectMaterialPage unitEvolveSelectMaterialPage;
		UnitEvolveResultPage unitEvolveResultPage;
		UnitEquipChangePage unitEquipChangePage;
		DeckOrganaizePage deckOrganaizePage;
		TeamSelectUnitPage teamSelectUnitPage;
		DeckDetailPage deckDetailPage;
		DeckSelectForQuestPage deckSelectForQuestPage;
		QuestItemSettingPage questItemSettingPage;
		QuestSelectTopPage questSelectTopPage;
		MainQuestChapterSelectPage mainQuestChapterSelectPage;
		MainQuestQuestSelectPage mainQuestSelectPage;
		CharacterQuestCharacterSelectPage characterQuestCharacterSelectPage;
		CharacterQuestUnitSelectPage characterQuestUnitSelectPage;
		CharacterQuestQuestSelectPage characterQuestQuestSelectPage;
		SubQuestStorySelectPage subQuestStorySelectPage;
		SubQuestChapterSelectPage subQuestChapterSelectPage;
		SubQuestQuestSelectPage subQuestQuestSelectPage;
		EventQuestEventSelectPage eventQuestEventSelectPage;
		EventQuestMapPage eventQuestMapPage;
		EventQuestQuestSelectPage eventQuestQuestSelectPage;
		EventQuestStoryPage eventQuestStoryPage;
		DayOfWeekQuestSelectPage dayOfWeekQuestSelectPage;
		MiniEventQuestSelectPage miniEventQuestSelectPage;
		QuestInfoPage questInfoPage;
		GachaListPage gachaPage;
		GachaResultPage gachaResultPage;
		GachaEffectPage gachaEffectPage;
		TutorialGachaPage tutorialGachaPage;
		FacilityTopPage facilityTopPage;
		Jallalio.Home.Atelier.AtelierTopPage atelierTopPage;
		Jallalio.Home.Atelier.AtelierConfirmPage atelierConfirmPage;
		ItemListPage itemListPage;
		UseItemListPage useItemListPage;
		Jallalio.Home.WeaponList.Sell.WeaponSellPage weaponSellPage;
		Jallalio.Home.PossessionList.PossessionListPage possessionListPage;
		Jallalio.Home.Board.BoardPage boardPage;
		Jallalio.Home.Achievement.AchievementPage achievementPage;
		FriendListPage friendListPage;
		FriendSelectPage friendSelectPage;
		Jallalio.Home.PresentBox.PresentBoxPage presentBoxPage;
		Jallalio.Home.Shop.ShopPage shopPage;
		Jallalio.Home.Expedition.ExpeditionTopPage expeditionTopPage;
		Jallalio.Home.Expedition.ExpeditionSelectPage expeditionSelectPage;
		Jallalio.Home.Expedition.ExpeditionUnitListPage expeditionUnitListPage;
		Jallalio.Home.ScenarioArchive.ScenarioArchivePage scenarioArchivePage;
		Jallalio.Home.ScenarioArchive.MainScenarioSelectPage mainScenarioSelectPage;
		Jallalio.Home.ScenarioArchive.SubScenarioChapterSelectPage subScenarioChapterSelectPage;
		Jallalio.Home.ScenarioArchive.SubScenarioQuestSelectPage subScenarioQuestSelectPage;
		Jallalio.Home.ScenarioArchive.CharacterScenarioCharacterSelectPage characterScenarioCharacterSelectPage;
		Jallalio.Home.ScenarioArchive.CharacterScenarioChapterSelectPage characterScenarioChapterSelectPage;
		Jallalio.Home.ScenarioArchive.EventScenarioSelectPage eventScenarioSelectPage;
		Jallalio.Home.Option.OptionTopPage optionTopPage;
		Jallalio.Home.Option.Settings.SettingsPage settingsPage;
		Jallalio.UserAccount.AccountTransferSettingPage accountTransferSettingPage;
		Jallalio.UserAccount.AccountRelationSettingPage accountRelationSettingPage;
		FriendshipPage friendshipPage;
		FriendshipDetailPage friendshipDetailPage;
		/// <summary>
		/// Created in the constructor and released in Dispose together with the subjects.
		/// </summary>
		CompositeDisposable sceneDisposable;

		/// <summary>
		/// Only stores the injected pages; no page is prepared or opened here. Some parameters feed
		/// several PageType values only through GetPageInstanceByPageType, so adding a page needs a
		/// parameter, a field, an assignment and a switch case.
		/// </summary>
		public HomePresenter(
			[Inject] TopPage topPage,
			[Inject] MyProfilePage myProfilePage,
			[Inject] MyProfileUnitSelectPage myProfileUnitSelectPage,
			[Inject] MyProfileBGSelectPage myProfileBGSelectPage,
			[Inject] FriendProfilePage friendProfilePage,
			[Inject] InfoPage infoPage,
			[Inject] Jallalio.Home.Help.HelpPage helpPage,
			[Inject] UnitListPage unitListPage,
			[Inject] UnitDetailPage unitDetailPage,
			[Inject] UnitLvupSelectMaterialPage unitLvupSelectMaterialPage,
			[Inject] UnitLvupResultPage unitLvupResultPage,
			[Inject] UnitEvolveSelectMaterialPage unitEvolveSelectMaterialPage,
			[Inject] UnitEvolveResultPage unitEvolveResultPage,
			[Inject] UnitEquipChangePage unitEquipChangePage,
			[Inject] DeckOrganaizePage deckOrganizePage,
			[Inject] TeamSelectUnitPage teamSelectUnitPage,
			[Inject] DeckDetailPage deckDetailPage,
			[Inject] DeckSelectForQuestPage deckSelectForQuestPage,
			[Inject] QuestItemSettingPage questItemSettingPage,
			[Inject] QuestSelectTopPage questSelectTopPage,
			[Inject] MainQuestChapterSelectPage mainQuestChapterSelectPage,
			[Inject] MainQuestQuestSelectPage mainQuestSelectPage,
			[Inject] CharacterQuestCharacterSelectPage characterQuestCharacterSelectPage,
			[Inject] CharacterQuestUnitSelectPage characterQuestUnitSelectPage,
			[Inject] CharacterQuestQuestSelectPage characterQuestQuestSelectPage,
			[Inject] SubQuestStorySelectPage subQuestStorySelectPage,
			[Inject] SubQuestChapterSelectPage subQuestChapterSelectPage,
			[Inject] SubQuestQuestSelectPage subQuestQuestSelectPage,
			[Inject] EventQuestEventSelectPage eventQuestEventSelectPage,
			[Inject] EventQuestMapPage eventQuestMapPage,
			[Inject] EventQuestQuestSelectPage eventQuestQuestSelectPage,
			[Inject] EventQuestStoryPage eventQuestStoryPage,
			[Inject] DayOfWeekQuestSelectPage dayOfWeekQuestSelectPage,
			[Inject] MiniEventQuestSelectPage miniEventQuestSelectPage,
			[Inject] QuestInfoPage questInfoPage,
			[Inject] GachaListPage gachaPage,
			[Inject] GachaResultPage gachaResultPage,
			[Inject] GachaEffectPage gachaEffectPage,
			[Inject] TutorialGachaPage tutorialGachaPage,
			[Inject] FacilityTopPage facilityTopPage,
			[Inject] AtelierTopPage atelierTopPage,
			[Inject] AtelierConfirmPage atelierConfirmPage,
			[Inject] ItemListPage itemListPage,
			[Inject] UseItemListPage useItemListPage,
			[Inject] Jallalio.Home.WeaponList.Sell.WeaponSellPage weaponSellPage,
			[Inject] Jallalio.Home.PossessionList.PossessionListPage possessionListPage,
			[Inject] Jallalio.Home.LoginBonus.LoginBonusPage loginBonusPage,
			[Inject] Jallalio.Home.Board.BoardPage boardPage,
			[Inject] Jallalio.Home.Achievement.AchievementPage achievementPage,
			[Inject] FriendListPage friendListPage,
			[Inject] FriendSelectPage friendSelectPage,
			[Inject] Jallalio.Home.PresentBox.PresentBoxPage presentBoxPage,
			[Inject] Jallalio.Home.Shop.ShopPage shopPage,
			[Inject] Jallalio.Home.Expedition.ExpeditionTopPage expeditionTopPage,
			[Inject] Jallalio.Home.Expedition.ExpeditionSelectPage expeditionSelectPage,
			[Inject] Jallalio.Home.Expedition.ExpeditionUnitListPage expeditionUnitListPage,
			[Inject] Jallalio.Home.ScenarioArchive.ScenarioArchivePage scenarioArchivePage,
			[Inject] Jallalio.Home.ScenarioArchive.MainScenarioSelectPage mainScenarioSelectPage,
			[Inject] Jallalio.Home.ScenarioArchive.SubScenarioChapterSelectPage subScenarioChapterSelectPage,
			[Inject] Jallalio.Home.ScenarioArchive.SubScenarioQuestSelectPage subScenarioQuestSelectPage,
			[Inject] Jallalio.Home.ScenarioArchive.CharacterScenarioCharacterSelectPage characterScenarioCharacterSelectPage,
			[Inject] Jallalio.Home.ScenarioArchive.CharacterScenarioChapterSelectPage characterScenarioChapterSelectPage,
			[Inject] Jallalio.Home.ScenarioArchive.EventScenarioSelectPage eventScenarioSelectPage,
			[Inject] Jallalio.Home.Option.OptionTopPage optionTopPage,
			[Inject] Jallalio.Home.Option.Settings.SettingsPage settingsPage,
			[Inject] Jallalio.UserAccount.AccountTransferSettingPage accountTransferSettingPage,
			[Inject] Jallalio.UserAccount.AccountRelationSettingPage accountRelationSettingPage,
			[Inject] FriendshipPage friendshipPage,
			[Inject] FriendshipDetailPage friendshipDetailPage
			)
		{
			this.topPage = topPage;

			this.infoPage = infoPage;
			this.helpPage = helpPage;

			this.myProfilePage = myProfilePage;
			this.myProfileUnitSelectPage = myProfileUnitSelectPage;
			this.myProfileBGSelectPage = myProfileBGSelectPage;
			this.friendProfilePage = friendProfilePage;

			this.unitListPage = unitListPage;
			this.unitDetailPage = unitDetailPage;
			this.unitLvupSelectMaterialPage = unitLvupSelectMaterialPage;
			this.unitLvupResultPage = unitLvupResultPage;
			this.unitEvolveSelectMaterialPage = unitEvolveSelectMaterialPage;
			this.unitEvolveResultPage = unitEvolveResultPage;
			this.unitEquipChangePage = unitEquipChangePage;
			this.deckOrganaizePage = deckOrganizePage;
			this.teamSelectUnitPage = teamSelectUnitPage;
			this.deckDetailPage = deckDetailPage;
			this.deckSelectForQuestPage = deckSelectForQuestPage;
			this.questItemSettingPage = questItemSettingPage;
			this.questSelectTopPage = questSelectTopPage;
			this.mainQuestChapterSelectPage = mainQuestChapterSelectPage;
			this.mainQuestSelectPage = mainQuestSelectPage;
			this.characterQuestCharacterSelectPage = characterQuestCharacterSelectPage;
			this.characterQuestUnitSelectPage = characterQuestUnitSelectPage;
			this.characterQuestQuestSelectPage = characterQuestQuestSelectPage;
			this.subQuestStorySelectPage = subQuestStorySelectPage;
			this.subQuestChapterSelectPage = subQuestChapterSelectPage;
			this.subQuestQuestSelectPage = subQuestQuestSelectPage;
			this.eventQuestEventSelectPage = eventQuestEventSelectPage;
			this.eventQuestMapPage = eventQuestMapPage;
			this.eventQuestQuestSelectPage = eventQuestQuestSelectPage;
			this.eventQuestStoryPage = eventQuestStoryPage;
			this.dayOfWeekQuestSelectPage = dayOfWeekQuestSelectPage;
			this.miniEventQuestSelectPage = miniEventQuestSelectPage;
			this.questInfoPage = questInfoPage;
			this.gachaPage = gachaPage;
			this.gachaResultPage = gachaResultPage;
			this.gachaEffectPage = gachaEffectPage;
			this.tutorialGachaPage = tutorialGachaPage;
			this.facilityTopPage = facilityTopPage;
			this.atelierTopPage = atelierTopPage;
			this.atelierConfirmPage = atelierConfirmPage;

			this.itemListPage = itemListPage;
			this.useItemListPage = useItemListPage;

			this.weaponSellPage = weaponSellPage;
			this.possessionListPage = possessionListPage;

			this.boardPage = boardPage;

			this.achievementPage = achievementPage;

			this.friendListPage = friendListPage;
			this.friendSelectPage = friendSelectPage;

			this.presentBoxPage = presentBoxPage;
			this.shopPage = shopPage;

			this.expeditionTopPage = expeditionTopPage;
			this.expeditionSelectPage = expeditionSelectPage;
			this.expeditionUnitListPage = expeditionUnitListPage;


			this.scenarioArchivePage = scenarioArchivePage;
			this.mainScenarioSelectPage = mainScenarioSelectPage;
			this.subScenarioChapterSelectPage = subScenarioChapterSelectPage;
			this.subScenarioQuestSelectPage = subScenarioQuestSelectPage;
			this.characterScenarioCharacterSelectPage = characterScenarioCharacterSelectPage;
			this.characterScenarioChapterSelectPage = characterScenarioChapterSelectPage;
			this.eventScenarioSelectPage = eventScenarioSelectPage;

			this.presentBoxPage = presentBoxPage;
			this.shopPage = shopPage;

			this.optionTopPage = optionTopPage;
			this.settingsPage = settingsPage;
			this.accountTransferSettingPage = accountTransferSettingPage;
			this.accountRelationSettingPage = accountRelationSettingPage;

			this.friendshipPage = friendshipPage;
			this.friendshipDetailPage = friendshipDetailPage;

			// Created before Instance is published, so Dispose never finds it null on a
			// constructed presenter.
			sceneDisposable = new CompositeDisposable();

			Instance = this;
		}

		/// <summary>
		/// Emits the type of the page whose Prepare and BGM download have finished, right after
		/// PageIn and before the old page is closed. OnSceneInitialized waits on its first
		/// emission.
		/// </summary>
		Subject<PageType> onPagePrepareComplete = new Subject<PageType>();
		public IObservable<PageType> OnPagePrepareComplete { get { return this.onPagePrepareComplete; } }

		/// <summary>
		/// Emits both after a real open and when ChangePage is asked for the page already shown,
		/// where nothing is reopened.
		/// </summary>
		Subject<PageType> onPageOpen = new Subject<PageType>();
		public IObservable<PageType> OnPageOpen { get { return this.onPageOpen; } }

		/// <summary>
		/// Emits the outgoing page's type after its Close, even when Close threw, because that
		/// exception is logged and swallowed.
		/// </summary>
		Subject<PageType> onPageClose = new Subject<PageType>();
		public IObservable<PageType> OnPageClose { get { return this.onPageClose; } }

		/// <summary>
		/// Subscription to the in-flight out-transition and prepare chain. Each new request
		/// disposes it first, so a superseded preparation never reaches its completion callback.
		/// </summary>
		IDisposable pagePrepareDisposable = null;
		/// <summary>
		/// Subscription waiting for the target page's IsTransition answer. It is replaced on every
		/// request, so only the latest request's answer can start a transition.
		/// </summary>
		IDisposable isTransitionDisposable = null;

		/// <summary>
		/// Turns touch effects on for the home scene.
		/// </summary>
		public void OnAwake()
		{
			TouchEffectManager.Instance.SetEnabled(true);
		}

		/// <summary>
		/// The first transition is started immediately, not when the result is subscribed. The
		/// returned observable emits one Unit and completes on the first prepare-complete seen
		/// after subscription. Because the subject is hot and does not replay, subscribe before the
		/// first page finishes preparing, or the emission is missed and the result waits for a
		/// later transition.
		/// </summary>
		public IObservable<Unit> OnSceneInitialized(IReadOnlyDictionary<string, object> data)
		{
			ChangePage(GetInitialPage(data));

			return Observable.Create<Unit>(observer =>
			{
				// 遷移が終わって最初に開くページのPrepareが終わったら、
				// シーン全体のPrepareが終わったものとする
				return onPagePrepareComplete
					.First()
					.Subscribe(_ =>
					{
						// First() already limits this to one value; OnCompleted lets awaiting
						// callers finish.
						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					});
			});
		}

		/// <summary>
		/// Delegates to the current page. Before any page has opened there is nothing to go back
		/// from, so it answers true at once.
		/// </summary>
		public IObservable<bool> IsBackTransition(PageType destination)
			=> this.CurrentPage != null
				? this.CurrentPage.IsBackTransition(destination)
				: Observable.Return(true);

		/// <summary>
		/// Unpacks TransitionData. forceTransition is not carried, so it stays false and a request
		/// for the page already shown does nothing but raise OnPageOpen.
		/// </summary>
		public void ChangePage(TransitionData transitionData)
		{
			ChangePage(transitionData.pageType, transitionData.data, transitionData.registerToBackStack, transitionData.byAccordionMenu);
		}

		/// <summary>
		/// Public entry for navigation. It runs the same-page check, cancels pending work and
		/// clears history when byAccordionMenu is set. It then picks the close animation, resolves
		/// the page object and gates on its IsTransition before the private overload does the
		/// actual switch.
		/// </summary>
		public void ChangePage(PageType type, Dictionary<string, object> data = null, bool registerToBackStack = true, bool byAccordionMenu = false, bool forceTransition = false)
		{
			// CurrentPage changes only when a transition completes. For example, while going from
			// Top to Gacha, a second Gacha request compares against Top, is not treated as the
			// same page, and restarts the preparation.
			if (CurrentPage != null && CurrentPage.PageType == type && !forceTransition)
			{
				// 同じページなら、何もしない（Openによる再起動すら行わない）
				onPageOpen.OnNext(type);
				return;
			}

			// This runs before the IsTransition check, so a new request cancels the pending
			// preparation even if the new target later refuses the transition.
			if (pagePrepareDisposable != null)
			{
				pagePrepareDisposable.Dispose();
			}

			// By this point the pending preparation has already been cancelled, and clearing the
			// back stack here also happens before the target page is resolved.
			if (byAccordionMenu)
			{
				// アコーディオンメニューからの遷移の場合は
				// Backstackなどを完全にクリアする
				BackManager.Clear();
			}

			// Accordion-menu navigation closes the menu with the fast animation; every other
			// request resets it to normal, since the mode is set on the shared menu instance each
			// time.
			var closeAnimationMode = byAccordionMenu
				? AccordionMenuPresenter.CloseAnimationMode.Fast
				: AccordionMenuPresenter.CloseAnimationMode.Normal;
			AccordionMenuPresenter.Instance.SetAnimationMode(closeAnimationMode);

			PageBase nextPage = null;
			// GetPageInstanceByPageType throws for any PageType without a case. That is turned
			// into a popup, and the method returns with the current page left open, though the
			// steps above have already run.
			try
			{
				nextPage = GetPageInstanceByPageType(type);
			} catch(Exception)
			{
				// Empty title, a message text and a single OK button that closes the most recent
				// popup.
				var commonPopup = Jallalio.UI.CommonPopup.Create();
				commonPopup.SetData(
					"",
					"未実装です",
					"OK",
					() =>
					{
						Jallalio.UI.PopupManager.CloseLatest();
					}
					);

				Jallalio.UI.PopupManager.Open(commonPopup);
				return;
			}

			// Drops the wait for an earlier request's IsTransition answer so a slow reply cannot
			// start a stale transition.
			isTransitionDisposable?.Dispose();
			// Only the first answer counts. A false answer passes nothing through Where, so the
			// request ends silently without any guard, loading or page change.
			isTransitionDisposable = nextPage.IsTransition()
					.Take(1)
					.Where(b => b)
					.Subscribe(b =>
					{
						// Captures this request's data and flags; the private overload does all
						// the visual and lifecycle work.
						ChangePage(nextPage, data, registerToBackStack, byAccordionMenu);
					});
		}

		/// <summary>
		/// Shows the touch guard and mini loading before anything asynchronous starts. Both are
		/// hidden only inside the completion callback, so they stay up until a transition finishes.
		/// </summary>
		private void ChangePage(PageBase nextPage, Dictionary<string, object> data, bool registerToBackStack, bool byAccordionMenu)
		{
			// ページ遷移中はタッチ出来ないようにする
			TouchGuard.Instance.Show();
			// ローディング表示
			Loading.Instance.Show(LoadingType.Mini);

			// BGMがあるページの場合は、BGMのキューシートをダウンロードしておく
			IObservable<Unit> prepareBGM = Observable.ReturnUnit();
			// An empty cue sheet name means the page has no BGM to fetch, and prepareBGM stays an
			// immediately completing unit.
			var bgmCueSheet = CueSheetName.GetBGM(nextPage.BGMType);
			if (!string.IsNullOrEmpty(bgmCueSheet))
			{
				prepareBGM = SoundManager.Instance.DownLoadAndRegisterCueSheet(bgmCueSheet).AsSingleUnitObservable();
			}

			// 遷移アニメーションを選択
			PageTransitionBase pageTransition;
			// Accordion-menu jumps and any move to Top use the overlay transition; all other moves
			// use the light one.
			if (byAccordionMenu || nextPage.PageType == PageType.Top)
				pageTransition = PageTransitionOverlay.Instance;
			else
				pageTransition = PageTransitionLight.Instance;

			//				【ページ遷移する時の処理】
			// 1. 現在のページのアニメーション

			// 現在表示中の（古い）ページがある時だけアニメーションする
			// （homeシーン起動時には１回目のページ遷移時には古いページが無いため）

			// 2. 現在のページアニメーション終了後
			// ・移動先ページのデータを読み込む（ページのPrepareを実行する）
			// ・移動先ページのアセットをダウンロードする（ページのPrepareを実行する）
			pagePrepareDisposable = pageTransition
				.PageOut(CurrentPage == null)
				.SelectMany(
					Observable.Zip(
						nextPage.Prepare(data),
						prepareBGM))
				.DoOnCompleted(() =>
				{
					// Runs from DoOnCompleted, so only after PageOut has finished and Zip has
					// paired a value from Prepare with one from the BGM download and completed. If
					// any of these errors, this block is skipped. Disposing pagePrepareDisposable
					// before completion also skips it.
					pageTransition.PageIn();
					Loading.Instance.Hide();
					// Fired before the old page is closed and before CurrentPage changes, so
					// listeners still see the old page as current.
					onPagePrepareComplete.OnNext(nextPage.PageType);

					// CurrentPage is null only on the first transition of the scene, when there is
					// nothing to register or close.
					if (CurrentPage != null)
					{
						// Registering before Close lets a later back action return to the page
						// being left; callers pass false for moves that should not be recorded.
						if (registerToBackStack)
						{
							CurrentPage.RegisterToBackStack();
						}

						// Close時点ではまだ改ページされていない
						try {
							// Close is given the destination type. An exception is logged and the
							// transition carries on, so one failing page cannot block navigation.
							CurrentPage.Close(nextPage.PageType);
						}catch(Exception e) {
							UnityEngine.Debug.LogException(e);
						}
						onPageClose.OnNext(CurrentPage.PageType);
					}

					// Touch is released before BGM and Open, so the new page's Open runs with
					// input already enabled.
					TouchGuard.Instance.Hide();

					// BGM再生
					if (nextPage.BGMType != BGMType.None &&
						(CurrentPage == null || CurrentPage.BGMType != nextPage.BGMType))
					{
						// 違うBGMであれば、サウンドを停止して再生を開始する
						var cueName = CueName.GetBGM(nextPage.BGMType);
						// Playback restarts only when the sound manager reports a different cue.
						// For example, going from Top with cue A through a page with None keeps A
						// playing, since None skips this block. Returning to a page with A then
						// passes the type check, but the cue matches, so A is not restarted.
						if (SoundManager.Instance.GetCurrentBGMCueName() != cueName)
						{
							SoundManager.Instance.PlayBGM(cueName);
						}
					}

					try
					{
						// PreOpen always runs before Open with the same data. An exception in
						// either is logged, and OnPageOpen and the CurrentPage update still
						// happen.
						nextPage.PreOpen(data);
						nextPage.Open(data);
					} catch(Exception e)
					{
						UnityEngine.Debug.LogException(e);
					}
					onPageOpen.OnNext(nextPage.PageType);

					// Assigned last so every earlier step in this callback could still refer to
					// the outgoing page.
					CurrentPage = nextPage;
				})
				.Subscribe();
		}

		/// <summary>
		/// Maps each PageType to the injected page. Several names differ from their types, such as
		/// QuestTeamSelect to the deck selection page. Any type without a case throws, which the
		/// public ChangePage turns into the popup.
		/// </summary>
		PageBase GetPageInstanceByPageType(PageType type)
		{
			switch (type)
			{
				case PageType.Top:
					return this.topPage;

				case PageType.MyProfile:
					return this.myProfilePage;

				case PageType.MyProfileUnitSelect:
					return this.myProfileUnitSelectPage;
				case PageType.MyProfileBGSelect:
					return this.myProfileBGSelectPage;

				case PageType.FriendProfile:
					return this.friendProfilePage;

				case PageType.Info:
					return this.infoPage;
				case PageType.Help:
					return this.helpPage;

				case PageType.UnitList:
					return this.unitListPage;

				case PageType.UnitDetail:
					return this.unitDetailPage;

				case PageType.UnitLvupSelectMaterial:
					return this.unitLvupSelectMaterialPage;

				case PageType.UnitLvupResult:
					return this.unitLvupResultPage;

				case PageType.UnitEvolveSelectMaterial:
					return this.unitEvolveSelectMaterialPage;

				case PageType.UnitEvolveResult:
					return this.unitEvolveResultPage;

				case PageType.UnitEquipChange:
					return this.unitEquipChangePage;

				case PageType.TeamOrganaizationTop:
					return this.deckOrganaizePage;

				case PageType.TeamOrganaizationSelectUnit:
					return this.teamSelectUnitPage;

				case PageType.DeckDetail:
					return this.deckDetailPage;

				case PageType.QuestSelectTop:
					return this.questSelectTopPage;

				case PageType.MainQuestChapterSelect:
					return this.mainQuestChapterSelectPage;
				case PageType.MainQuestQuestSelect:
					return this.mainQuestSelectPage;

				case PageType.CharacterQuestCharacterSelect:
					return this.characterQuestCharacterSelectPage;
				case PageType.CharacterQuestUnitSelect:
					return this.characterQuestUnitSelectPage;
				case PageType.CharacterQuestQuestSelect:
					return this.characterQuestQuestSelectPage;

				case PageType.SubQuestStorySelect:
					return this.subQuestStorySelectPage;
				case PageType.SubQuestChapterSelect:
					return this.subQuestChapterSelectPage;
				case PageType.SubQuestQuestSelect:
					return this.subQuestQuestSelectPage;

				case PageType.EventQuestEventSelect:
					return this.eventQuestEventSelectPage;
				case PageType.EventQuestMap:
					return this.eventQuestMapPage;
				case PageType.EventQuestQuestSelect:
					return this.eventQuestQuestSelectPage;
				case PageType.EventQuestStory:
					return this.eventQuestStoryPage;
				case PageType.DayOfWeekQuestSelect:
					return this.dayOfWeekQuestSelectPage;
				case PageType.MiniEventQuestSelect:
					return this.miniEventQuestSelectPage;

				case PageType.QuestInfo:
					return this.questInfoPage;
				case PageType.QuestTeamSelect:
					return this.deckSelectForQuestPage;
				case PageType.QuestItemSetting:
					return this.questItemSettingPage;

				case PageType.Gacha:
					return this.gachaPage;
				case PageType.GachaResult:
					return this.gachaResultPage;
				case PageType.GachaEffect:
					return this.gachaEffectPage;
				case PageType.TutorialGacha:
					return this.tutorialGachaPage;
				case PageType.FacilityTop:
					return this.facilityTopPage;

				case PageType.AtelierTop:
					return this.atelierTopPage;
				case PageType.AtelierConfirm:
					return this.atelierConfirmPage;

				case PageType.ItemList:
					return this.itemListPage;
				case PageType.UseItemList:
					return this.useItemListPage;

				case PageType.WeaponSell:
					return this.weaponSellPage;
				case PageType.PossessionList:
					return this.possessionListPage;

				case PageType.Board:
					return this.boardPage;

				case PageType.Achievement:
					return this.achievementPage;

				case PageType.FriendList:
					return this.friendListPage;
				case PageType.FriendSelect:
					return this.friendSelectPage;

				case PageType.PresentBox:
					return this.presentBoxPage;
				case PageType.Shop:
					return this.shopPage;

				case PageType.ExpeditionTop:
					return this.expeditionTopPage;
				case PageType.ExpeditionSelect:
					return this.expeditionSelectPage;
				case PageType.ExpeditionUnitList:
					return this.expeditionUnitListPage;

				case PageType.Option:
					return this.optionTopPage;
				case PageType.Setting:
					return this.settingsPage;
				case PageType.AccountTransferSetting:
					return this.accountTransferSettingPage;
				case PageType.AccountRelationSetting:
					return this.accountRelationSettingPage;

				case PageType.ScenarioArchive:
					return this.scenarioArchivePage;
				case PageType.ScenarioArchiveMainQuestSelect:
					return this.mainScenarioSelectPage;

				case PageType.ScenarioArchiveSubChapterSelect:
					return this.subScenarioChapterSelectPage;
				case PageType.ScenarioArchiveSubQuestSelect:
					return this.subScenarioQuestSelectPage;

				case PageType.ScenarioArchiveCharacterChapterSelect:
					return this.characterScenarioChapterSelectPage ;
				case PageType.ScenarioArchiveCharacterQuestSelect:
					return this.characterScenarioCharacterSelectPage;

				case PageType.ScenarioArchiveEventStorySelect:
					return this.eventScenarioSelectPage;

				case PageType.Friendship:
					return this.friendshipPage;
				case PageType.FriendshipDetail:
					return this.friendshipDetailPage;

				default:
					// Caught by ChangePage when reached through it; any other caller receives the
					// exception.
					throw new NotImplementedException("指定Pageに対する処理がない " + type.ToString());
			}
		}

		/// <summary>
		/// Defaults to Top. The key's value is cast directly, so a non-BackToHomeModel value
		/// throws. A null model goes to Top, and any BackToPage value without a case falls through
		/// to Top. Exceptions from the helpers are not caught here and escape from
		/// OnSceneInitialized before any transition starts.
		/// </summary>
		private TransitionData GetInitialPage(IReadOnlyDictionary<string, object> data)
		{
			if(data.ContainsKey(TRANSITION_DATA_BACK_TO_PAGE))
			{
				var model = (BackToHomeModel)data[TRANSITION_DATA_BACK_TO_PAGE];
				if (model == null)
					return new TransitionData(PageType.Top);

				switch (model.backToPage)
				{
					case BackToPage.QuestSelect:
						// value1 is read as a quest id here but as a recipe id for the atelier
						// case.
						return GetInitialQuestSelectPage(model.value1);
					case BackToPage.AtelierConfirm:
						// value1 is passed on as the recipe id.
						return GetInitialAtelierConfirmPage(model.value1);
					case BackToPage.TutorialGacha:
						// The tutorial gacha page gets no data dictionary.
						return new TransitionData(PageType.TutorialGacha, null);
				}
			}

			return new TransitionData(PageType.Top);
		}

		/// <summary>
		/// The back_from_quest_scene flag tells the target page it was reached by returning from a
		/// quest rather than by navigation.
		/// </summary>
		private TransitionData GetInitialAtelierConfirmPage(int recipeId)
		{
			var data = new Dictionary<string, object>();
			data.Add("recipe_id", recipeId);
			data.Add("back_from_quest_scene", true);
			return new TransitionData(PageType.AtelierConfirm, data);
		}

		/// <summary>
		/// Rebuilds the quest list the player left by looking the quest up in master data and
		/// reading its parent record. For example, a main quest yields its chapter_id and
		/// MainQuestQuestSelect, and an event quest outside its period falls back to Top.
		/// Categories or event types without a case throw.
		/// </summary>
		private TransitionData GetInitialQuestSelectPage(int questId)
		{
			var dic = new Dictionary<string, object>();
			var quest = Jallalio.Master.Quest.Get(questId);
			// quest_category is stored as a number and cast to QuestCategory; values outside the
			// listed cases reach the default throw.
			switch((QuestCategory)quest.quest_category)
			{
				case QuestCategory.Main:
					var main = MainquestMission.GetByQuestId(questId);
					dic.Add("chapter_id", main.chapter_id);
					dic.Add("back_from_quest_scene", true);
					return new TransitionData(PageType.MainQuestQuestSelect, dic);
				case QuestCategory.Character:
					var character = CharacterquestMission.GetByQuestId(questId);
					dic.Add("unit_id", character.unit_id);
					dic.Add("back_from_quest_scene", true);
					return new TransitionData(PageType.CharacterQuestQuestSelect, dic);
				case QuestCategory.Sub:
					var sub = SubquestMission.GetByQuestId(questId);
					dic.Add("chapter_id", sub.chapter_id);
					dic.Add("sub_quest_id", sub.sub_quest_id);
					dic.Add("back_from_quest_scene", true);
					return new TransitionData(PageType.SubQuestQuestSelect, dic);
				case QuestCategory.Event:
					// 期間外の場合はとりあえずトップに飛ばす
					if (!UserQuestProgressHelper.IsWithInPeriod(quest.quest_id))
						return new TransitionData(PageType.Top);
					// Checked only after the period test, so an expired event quest never reaches
					// the per-type lookups.
					var type = UserQuestProgressHelper.GetEventQuestTypeByQuestId(quest.quest_id);
					switch (type)
					{
						case EventQuestType.DayOfWeek:
							var weekly = EventDailyMission.GetByQuestId(quest.quest_id);
							dic.Add("event_id", weekly.event_id);
							dic.Add("back_from_quest_scene", true);
							return new TransitionData(PageType.DayOfWeekQuestSelect, dic);
						case EventQuestType.Map:
							var map = EventMapQuest.GetByQuestId(quest.quest_id);
							dic.Add("event_id", map.event_id);
							dic.Add("place_id", map.place_id);
							dic.Add("back_from_quest_scene", true);
							return new TransitionData(PageType.EventQuestQuestSelect, dic);
						case EventQuestType.Mini:
							var mini = EventMiniMission.GetByQuestId(quest.quest_id);
							dic.Add("event_id", mini.event_id);
							dic.Add("back_from_quest_scene", true);
							return new TransitionData(PageType.MiniEventQuestSelect, dic);
						default:
							// Reached for event types other than DayOfWeek, Map and Mini.
							throw new NotImplementedException();
					}
				default:
					// Reached for categories other than Main, Character, Sub and Event.
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Releases the scene composite, cancels any in-flight preparation so its completion
		/// callback cannot run, and ends the three subjects so their subscribers stop receiving
		/// events.
		/// </summary>
		public void Dispose()
		{
			sceneDisposable.DisposeSafe();
			pagePrepareDisposable.DisposeSafe();
			onPagePrepareComplete.DisposeSafe();
			onPageOpen.DisposeSafe();
			onPageClose.DisposeSafe();
		}

		/// <summary>
		/// Also clears the global back stack and drops the static Instance, so no code reaches this
		/// presenter after the scene is destroyed.
		/// </summary>
		public void OnDestroy()
		{
			Dispose();
			BackManager.Clear();
			Instance = null;
		}
	}
}
