/*
 * Facility top menu view. It exposes each menu button's clicks as observables, toggles the notice
 * badges and the locked or unlocked expedition button, and instantiates a decorative effect prefab
 * from an asset bundle. SetView removes any earlier effect instance and returns a cold observable
 * that loads and places a new one, emitting once when it is in place.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;
using ScrollRect = UnityEngine.UI.ScrollRect;

namespace Jallalio.Home
{
    public class FacilityTopView : ViewBase
    {
        [SerializeField]
        private Transform prefabParent = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnItem = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnWeapon = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnExpedition = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnLockExpedition = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnFriendship = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnScenarioArchive = null;

        [SerializeField]
        private GameObject goNoticeExpedition = null;

        [SerializeField]
        private GameObject goNoticeArchive = null;

        /// <summary>
        /// The effect instance currently placed under prefabParent, replaced on each SetView.
        /// </summary>
        private GameObject effect;

        /// <summary>
        /// Shared with the page, which loads this bundle during Prepare before SetView loads the
        /// asset from it.
        /// </summary>
        public const string EffectPath = "UIPrefabs/FacilityTop/SampleEffect";

        public static FacilityTopView Create()
        {
            var path = $"Prefabs/UI/Facility/{nameof(FacilityTopView)}";
            return Jallalio.UI.UICreator.CreatePage<FacilityTopView>(path);
        }

        public IObservable<Unit> OnItem
        {
            get { return btnItem.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnWeapon
        {
            get { return btnWeapon.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnExpedition
        {
            get { return btnExpedition.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnLockExpedition
        {
            get { return btnLockExpedition.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnFriendship
        {
            get { return btnFriendship.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnScenarioArcive
        {
            get { return btnScenarioArchive.OnClickAsObservable(); }
        }

        public IObservable<Unit> SetView()
        {
            // The old instance is destroyed as soon as SetView is called, before any new one is
            // loaded.
            Object.Destroy(effect);

            //演出用リソースの読み込み
            return Observable.Create<Unit>(observer =>
                                           {
                                               var path = EffectPath;
                                               var res =
                                                   ResourceLoader.LoadFromAssetBundleAsync<GameObject>(path, this.gameObject, false, false).Subscribe
                                                   (
                                                       data =>
                                                       {
                                                           effect = Object.Instantiate(data, prefabParent);
                                                           effect.transform.ResetTRS();
                                                           // Emits once and then completes, so a subscriber
                                                           // sees exactly one value per load and nothing if the
                                                           // load never delivers.
                                                           observer.OnNext(Unit.Default);
                                                           observer.OnCompleted();
                                                       }
                                                   );
                                               return res;
                                           });
        }

        public void SetNotice(bool isNoticeExpedition, bool isNoticeArchive)
        {
            // Each badge is set independently, so the expedition and archive notices can be on or
            // off in any combination.
            goNoticeExpedition.SetActive(isNoticeExpedition);
            goNoticeArchive.SetActive(isNoticeArchive);
        }

        public void SetExpedition(bool unlock)
        {
            // Exactly one of the two expedition buttons is active, so a locked expedition shows
            // the lock button in place of the normal one.
            btnExpedition.gameObject.SetActive(unlock);
            btnLockExpedition.gameObject.SetActive(!unlock);
        }
    }
}
