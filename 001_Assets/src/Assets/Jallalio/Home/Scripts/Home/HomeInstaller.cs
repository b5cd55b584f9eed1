/*
 * Registers the home scene's presenter, every home page and two shared models in the scene's
 * Zenject container, plus the scene's TopView. The container calls InstallBindings once while it
 * builds, and resolves dependencies only after all bindings are installed, so the order of the
 * bind calls does not change what gets injected. Each type is bound with AsSingle, so every
 * consumer in this container receives the same instance of it. The HomePresenter registered here
 * is the instance injected into HomeManager's presenter field.
 */
using Jallalio.Home.Achievement;
using Jallalio.Home.Atelier;
using Jallalio.Home.Board;
using Jallalio.Home.Deck;
using Jallalio.Home.Expedition;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.Gacha;
using Jallalio.Home.Help;
using Jallalio.Home.Info;
using Jallalio.Home.LoginBonus;
using Jallalio.Home.Option.Settings;
using Jallalio.Home.Option;
using Jallalio.Home.PossessionList;
using Jallalio.Home.PresentBox;
using Jallalio.Home.Profile;
using Jallalio.Home.QuestSelect.CharacterQuest;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest;
using Jallalio.Home.QuestSelect.MainQuest;
using Jallalio.Home.QuestSelect.SubQuest;
using Jallalio.Home.QuestSelect;
using Jallalio.Home.ScenarioArchive;
using Jallalio.Home.Shop;
using Jallalio.Home.Top.UI;
using Jallalio.Home.Top;
using Jallalio.Home.UnitSettings;
using Jallalio.Home.WeaponList.Sell;
using Jallalio.UserAccount;
using Zenject;
using UnityEngine;

namespace Jallalio.Home
{
    /// <summary>
    /// As a MonoInstaller this sits on a scene object and must be listed in a context's installers
    /// for InstallBindings to run.
    /// </summary>
    public class HomeInstaller : MonoInstaller<HomeInstaller>
    {
        /// <summary>
        /// Set in the Unity Inspector to the TopView object that already exists in the scene; the
        /// container does not create this view.
        /// </summary>
        [SerializeField]
        private TopView topView;

        /// <summary>
        /// BindInterfacesAndSelfTo registers each type under its own class and under every
        /// interface it implements. If several of these pages share an interface, that interface
        /// gets several bindings, so it has to be injected as a list rather than as a single value.
        /// An instance that implements Zenject lifecycle interfaces such as IInitializable or
        /// IDisposable is also called by the container at those points.
        /// </summary>
        public override void InstallBindings()
        {
            // A single presenter instance is shared by everything that injects HomePresenter or
            // one of its interfaces, including HomeManager.
            Container.BindInterfacesAndSelfTo<HomePresenter>().AsSingle();

            Container.BindInterfacesAndSelfTo<TopPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<UnitListPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnitDetailPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnitLvupSelectMaterialPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnitLvupResultPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnitEvolveSelectMaterialPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnitEvolveResultPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnitEquipChangePage>().AsSingle(); 

            Container.BindInterfacesAndSelfTo<DeckOrganaizePage>().AsSingle();
            Container.BindInterfacesAndSelfTo<DeckSelectForQuestPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<TeamSelectUnitPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<DeckDetailPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestItemSettingPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<QuestSelectTopPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainQuestChapterSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainQuestQuestSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterQuestCharacterSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterQuestUnitSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterQuestQuestSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubQuestStorySelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubQuestChapterSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubQuestQuestSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventQuestEventSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventQuestMapPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventQuestQuestSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventQuestStoryPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<DayOfWeekQuestSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<MiniEventQuestSelectPage>().AsSingle();
            // A model rather than a page, bound AsSingle so the event quest pages that inject it
            // all read and write one shared object.
            Container.BindInterfacesAndSelfTo<EventQuestSharedModel>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestInfoPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<GachaListPage>().AsSingle(); 
            Container.BindInterfacesAndSelfTo<GachaResultPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<GachaEffectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<TutorialGachaPage>().AsSingle();
            // Like EventQuestSharedModel, one provider instance is shared by every gacha page that
            // injects it.
            Container.BindInterfacesAndSelfTo<GachaModelProvider>().AsSingle();

            Container.BindInterfacesAndSelfTo<InfoPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<HelpPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<MyProfilePage>().AsSingle();
            Container.BindInterfacesAndSelfTo<MyProfileUnitSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<MyProfileBGSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<FriendProfilePage>().AsSingle();

            Container.BindInterfacesAndSelfTo<ItemListPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<UseItemListPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<WeaponSellPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<PossessionListPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<LoginBonusPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<FacilityTopPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<AtelierTopPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<AtelierConfirmPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<BoardPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<PresentBoxPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<ExpeditionTopPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExpeditionSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExpeditionUnitListPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<FriendshipPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<FriendshipDetailPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<ScenarioArchivePage>().AsSingle();
            Container.BindInterfacesAndSelfTo<MainScenarioSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubScenarioChapterSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<SubScenarioQuestSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterScenarioCharacterSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<CharacterScenarioChapterSelectPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<EventScenarioSelectPage>().AsSingle(); 

            Container.BindInterfacesAndSelfTo<FriendListPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<FriendSelectPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<ShopPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<AchievementPage>().AsSingle();

            Container.BindInterfacesAndSelfTo<OptionTopPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<SettingsPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<AccountTransferSettingPage>().AsSingle();
            Container.BindInterfacesAndSelfTo<AccountRelationSettingPage>().AsSingle();

            // FromInstance hands out the Inspector-assigned view as is. It is bound only as
            // TopView, not under its interfaces, so consumers must ask for the TopView class
            // itself.
            Container.Bind<TopView>().FromInstance(topView);
        }
    }
}
