/*
 * Unity view for the event quest-select page, created from a prefab. It loads the background map,
 * event logo and standing unit as observables, which the page zips together. It exposes the quest
 * list, footer buttons and a lazily created header. Visibility is switched on the root object, not
 * on this component's own GameObject.
 */
using System;
using Jallalio.Home.QuestSelect.UI;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.EventQuest.UI 
{
    public class EventQuestQuestSelectPageView : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] RawImage imgEventLogo;
        [SerializeField] EventQuestMapBG bg;
        [SerializeField] GameObject goBGCover;
        [SerializeField] ScrollRect bgScrollRect;
        [SerializeField] RectTransform unitParent;
        [SerializeField] ButtonEx btnUnit;
        /// <summary>
        /// Public so the page can subscribe to its click stream and feed it DTOs.
        /// </summary>
        [SerializeField] public QuestList questList;
        [SerializeField] public FooterButton btnShop;
        [SerializeField] public FooterButton btnAchievement;
        [SerializeField] public FooterButton btnStory;
        /// <summary>
        /// Not set in the prefab; LoadUnit creates it at runtime.
        /// </summary>
        [HideInInspector] public StandingUnit standingUnit;
        [SerializeField] LayoutElement leEffectiveArea;
        [SerializeField] Transform headerParent;
        EventQuestMapHeader _header;

        public static EventQuestQuestSelectPageView Create ()
        {
            var path = "Prefabs/UI/QuestSelect/EventQuest/EventQuestQuestSelectPageUI";
            // Loads the page prefab at this resource path and returns its view component.
            return UICreator.CreatePage<EventQuestQuestSelectPageView> (path);
        }

        public  EventQuestMapHeader Header {
            get {
                // Created on first access under headerParent, so callers can use Header without
                // any setup.
                if (_header == null) {
                    _header = EventQuestMapHeader.Create (headerParent);
                }
                return _header; 
            }
        }

        public IObservable<Unit> OnClickUnit {
            get { return btnUnit.OnClickAsObservable (); }
        }

        public void Start ()
        {
            // Only wide-screen aspects shrink the effective area.
            if (CanvasManager.Instance.UIAspect == AspectType.IPhoneX || 
                CanvasManager.Instance.UIAspect == AspectType.AndroidWide) {
                // Trims the area on both sides; for example, a width of 1000 with a distance of 40
                // becomes 920. This uses -=, so it relies on Start running only once.
                leEffectiveArea.preferredWidth -= CanvasManager.Instance.DistanceCanvasAndUIArea * 2;
            }
        }

        public void SetActive (bool active)
        {
            root.SetActive (active);
        }

        public IObservable<Unit> LoadUnit (int unitId)
        {
            // Creates the standing unit once and reuses it on later loads.
            if (standingUnit == null) {
                standingUnit = StandingUnit.Create (unitParent);
            }
            return standingUnit.SetUnitAsync (unitId);
        }

        /// <summary>
        /// The story page passes the map id from mEventMap here.
        /// </summary>
        public IObservable<Unit> LoadBG (int eventId)
        {
            return bg.SetImage (eventId);
        }

        public void SetBGScrollPos (Vector2 normalizedPosition)
        {
            // Normalized position: (0,0) is the bottom-left of the scroll content and (1,1) the
            // top-right.
            bgScrollRect.normalizedPosition = normalizedPosition;
        }

        public IObservable<Unit> LoadLogo(int eventId)
        {
            var assetPath = AssetPath.ToEventLogo(eventId);

            // The load is tied to this GameObject. The image is then sized to the texture's pixel
            // size; for example, a 512x256 texture gives sizeDelta (512,256).
            return ResourceLoader.LoadFromAssetBundleAsync<Texture> (assetPath, gameObject)
                                 .Do (t =>
                                 {
                                    imgEventLogo.texture = t;
                                    imgEventLogo.rectTransform.sizeDelta = new Vector2 (t.width, t.height);
                                 })
                                 .Select (_ => Unit.Default );
        }

        public void SetActiveLogo(bool active)
        {
            imgEventLogo.gameObject.SetActive (active);
        }

        public void SetActiveBGCover(bool active)
        {
            goBGCover.SetActive (active);
        }

        public void SetActiveMapHeader(bool active) {
            Header.gameObject.SetActive (active);
        }
    }
}
