/*
 * Builds the scenario archive page, which has five category tabs, each paired with its own content
 * panel. Create loads the page prefab under the page parent, resets its transform and selects the
 * Event tab. OnClickTab turns clicks on the five tabs into one stream of CategoryType values. This
 * class does not listen to that stream itself, so the caller must subscribe to it and call
 * SwitchTab. The panel properties let that caller fill each list.
 */
using System;
using System.Linq;
using DG.Tweening;
using Jallalio.Home.ScenarioArchive.UI;
using Jallalio.Model;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ScenarioArchive
{
    public class ScenarioArchiveView : ViewBase
    {
        [SerializeField] private GameObject root;

        [SerializeField] private CategoryTab tabEvent;
        [SerializeField] private CategoryTab tabMain;
        [SerializeField] private CategoryTab tabSub;
        [SerializeField] private CategoryTab tabCharacter;
        [SerializeField] private CategoryTab tabTips;

        [SerializeField] private EventScenarioView eventView;
        [SerializeField] private MainScenarioView mainView;
        [SerializeField] private SubScenarioView subView;
        [SerializeField] private CharacterScenarioView characterView;
        [SerializeField] private TipsView tipsView;

        public EventScenarioView EventView { get { return eventView; }}
        public MainScenarioView MainView { get { return mainView; }}
        public SubScenarioView SubView { get { return subView; }}
        public CharacterScenarioView CharacterView { get { return characterView; }}
        public TipsView TipsView { get { return tipsView; }}

        /// <summary>
        /// This is an expression-bodied property, so every read builds a new merged observable.
        /// Read it once and keep that subscription, or each extra read adds another handler.
        /// </summary>
        public IObservable<CategoryType> OnClickTab => Observable.Merge(
            tabEvent.OnClick.Select(_ => CategoryType.Event),
            tabMain.OnClick.Select(_ => CategoryType.Main),
            tabSub.OnClick.Select(_ => CategoryType.Sub),
            tabCharacter.OnClick.Select(_ => CategoryType.Character),
            tabTips.OnClick.Select(_ => CategoryType.Tips)
        );

        public static ScenarioArchiveView Create()
        {
            var req = ResourceLoader.Load<ScenarioArchiveView>("Prefabs/UI/ScenarioArchive/ScenarioArchive");
            var prefab = MonoBehaviour.Instantiate(req, CanvasManager.Instance.PageParent);
            prefab.transform.ResetTRS();
            // The Event tab and panel are the starting state of every newly created page.
            prefab.SwitchTab(CategoryType.Event);
            return prefab;
        }

        /// <summary>
        /// Each tab and panel is turned on or off by comparing it with category. For any of the
        /// five listed values, exactly one tab and one panel end up on. A value that matches none
        /// of them turns all of them off.
        /// </summary>
        public void SwitchTab(CategoryType category)
        {
            tabEvent.Switch(category.Equals(CategoryType.Event));
            tabMain.Switch(category.Equals(CategoryType.Main));
            tabSub.Switch(category.Equals(CategoryType.Sub));
            tabCharacter.Switch(category.Equals(CategoryType.Character));
            tabTips.Switch(category.Equals(CategoryType.Tips));
            
            eventView.gameObject.SetActive(category.Equals(CategoryType.Event));
            mainView.gameObject.SetActive(category.Equals(CategoryType.Main));
            subView.gameObject.SetActive(category.Equals(CategoryType.Sub));
            characterView.gameObject.SetActive(category.Equals(CategoryType.Character));
            tipsView.gameObject.SetActive(category.Equals(CategoryType.Tips));
        }
    }
}
