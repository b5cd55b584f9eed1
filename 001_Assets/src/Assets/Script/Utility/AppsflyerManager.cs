using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio
{
    /// <summary>
    /// Appsflyer マネージャー
    /// </summary>
    public class AppsflyerManager : MonoBehaviour
    {
        #region 変数定義

        private static AppsflyerManager _instance;
        private const string DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
        private const string APPLE_APP_ID = "YOUR_APPLE_APP_ID";

        #endregion

        #region 関数定義

        /// <summary>
        /// インスタンス返し
        /// </summary>
        public static AppsflyerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject singletonObject = new GameObject("FirebaseManager");
                    singletonObject.AddComponent<AppsflyerManager>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public void Initialize()
        {
            AppsFlyer.setAppsFlyerKey(DEV_KEY);
            AppsFlyer.setIsDebug(false);

            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init(DEV_KEY, "AppsFlyerTrackerCallbacks");
        }
        #endregion

        public void Track(string eventName, Dictionary<string, string> values)
        {
            try
            {
                string str = string.Join(",", 
                    values
                        .Select(v=>"{" + v.Key + ", " + v.Value + "}")
                        .ToArray());
                Debug.LogFormat("Appsflyer: TrackEvent {0}, Values {1}", eventName, str);
            }
            catch
            {

            }
            try
            {
                AppsFlyer.trackRichEvent(eventName, values);
            }
            catch
            {

            }
        }

        #region オレオレ用

        /// <summary>
        /// ログインした
        /// </summary>
        public void TrackLoggin()
        {
            #if UNITY_EDITOR 
            return;
            #endif
            Track(AFInAppEvents.LOGIN, new Dictionary<string, string>());
        }

        /// <summary>
        /// チュートリアルを終了
        /// </summary>
        public void TrackTutorialComplete()
        {
            Track(AFInAppEvents.TUTORIAL_COMPLETION, new Dictionary<string, string>());
        }

        /// <summary>
        /// アイテムを購入した
        /// </summary>
        public void TrackBuyItem(string contentId, int price)
        {
            Track(AFInAppEvents.PURCHASE, new Dictionary<string, string>()
            {
                {AFInAppEvents.CONTENT_ID, contentId},
                {AFInAppEvents.CONTENT_TYPE, "Item"},
                {AFInAppEvents.REVENUE, price.ToString()},
                {AFInAppEvents.CURRENCY, "JPY"}
            });
        }

        /// <summary>
        /// 定期パスを購入した
        /// </summary>
        public void TrackBuySubscription(string contentId, int price)
        {
            Track(AFInAppEvents.PURCHASE, new Dictionary<string, string>()
            {
                {AFInAppEvents.CONTENT_ID, contentId},
                {AFInAppEvents.CONTENT_TYPE, "Subscription"},
                {AFInAppEvents.REVENUE, price.ToString()},
                {AFInAppEvents.CURRENCY, "JPY"}

            });
        }

        /// <summary>
        /// メインクエストをクリアした(章ごと)
        /// </summary>
        public void TrackClearMainquestChapter(int chapter)
        {
            string key = string.Format("Jallalio_AF_ClearMainquestChapter_{0}", chapter);
            bool flag = PlayerPrefs.GetInt(key,0) == 1;
            if (flag)
            {
                return;
            }
            Track("af_cleared_mainquest_chapter", new Dictionary<string, string>()
            {
                {"af_chapter_num", chapter.ToString()}
            });
            PlayerPrefs.SetInt(key,1);
        }

        /// <summary>
        /// はじめて冒険を完了した場合
        /// </summary>
        public void TrackExpeditionComplete()
        {
            const string key = "Jallalio_AF_ExpeditionComplete";
            bool flag = PlayerPrefs.GetInt(key,0) == 1;
            if (flag)
            {
                return;
            }

            Track("af_first_expedition_completion", new Dictionary<string, string>());  
            PlayerPrefs.SetInt(key,1);
        }
        /// <summary>
        /// はじめて武器を作った場合
        /// </summary>
        public void TrackCreateWeapon()
        {
            const string key = "Jallalio_AF_CreateWeapon";
            bool flag = PlayerPrefs.GetInt(key,0) == 1;
            if (flag)
            {
                return;
            }

            Track("af_first_create_weapon", new Dictionary<string, string>());  
            PlayerPrefs.SetInt(key,1);
        }
        /// <summary>
        /// はじめてアイテムを作った場合
        /// </summary>
        public void TrackCreateItem()
        {
            const string key = "Jallalio_AF_CreateItem";
            bool flag = PlayerPrefs.GetInt(key,0) == 1;
            if (flag)
            {
                return;
            }

            Track("af_first_create_item", new Dictionary<string, string>());  
            PlayerPrefs.SetInt(key,1);
        }

        #endregion

    }
}
