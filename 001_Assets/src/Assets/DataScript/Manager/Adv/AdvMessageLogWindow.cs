/*
 * Collects character and system messages as log entries and shows them in a ScrollGrid, with each
 * row drawn by an AdvMessageLog. Character icons and backgrounds load from asset bundles after an
 * entry is added, and are written into that entry when they arrive. The grid is rebuilt only while
 * the window is active, and Show(true) catches up on entries added while it was hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Jallalio.Adv;
using UniRx;
using Jallalio.UI;
using System;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャー用のメッセージログ
    /// </summary>
    public class AdvMessageLogWindow : MonoBehaviour
    {
        /// <summary>
        /// One log entry. Its icon and iconBg may be filled in after the entry is added to the
        /// list.
        /// </summary>
        private class LogInfo
        {
            public Texture icon;
            public Texture iconBg;
            public AdvCommandDefine.MsgWindowType windowType;
            public string voice = string.Empty;

            public string speaker = string.Empty;
            public string message = string.Empty;
        }

        [SerializeField]
        private Jallalio.UI.ScrollGrid scrollGrid = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx closeButton = null;

        /// <summary>
        /// Grows with each added message; no method here removes entries.
        /// </summary>
        private List<LogInfo> logList = new List<LogInfo>();

        public static string GetSpeakerCharIconPath(string id)
        {
            // An id of "12" gives "TextureSdCharacterFace/12_0".
            return string.Format("TextureSdCharacterFace/{0}_0", id);
        }

        public static string GetBackgroundPath(string id)
        {
            return string.Format("TextureAdv/bg_adv_chara_{0}", id);
        }

        public IObservable<Unit> OnCloseButtonClickAsObservable()
        {
            return closeButton.OnClickAsObservable();
        }

        /// <summary>
        /// システムのMSGのログをスタックする
        /// </summary>
        /// <param name="text"></param>
        public void AddSystemLog(string text)
        {
            // This method does not call UpdateLog, so the message appears at the next AddCharLog
            // or Show(true).
            LogInfo log = new LogInfo();
            log.windowType = AdvCommandDefine.MsgWindowType.SystemMsg;
            log.message = text;

            logList.Add(log);
        }

        /// <summary>
        /// キャラクターメッセージのログをスタックする
        /// </summary>
        /// <param name="icon_id"></param>
        /// <param name="background"></param>
        /// <param name="speaker"></param>
        /// <param name="message"></param>
        /// <param name="voice"></param>
        public void AddCharLog(string icon_id, string background, string speaker, string message, string voice)
        {
            var log = new LogInfo();
            log.windowType = AdvCommandDefine.MsgWindowType.CharMsg;

            if (!string.IsNullOrEmpty(icon_id))
            {
                // The texture arrives later and is assigned to the same LogInfo already in the
                // list. A row drawn before then shows no icon until it is redrawn. AddTo(this)
                // ties the load to the window's lifetime.
                ResourceLoader.LoadFromAssetBundleAsync<Texture>(GetSpeakerCharIconPath(icon_id), gameObject).Subscribe(texture =>
                {
                    log.icon = texture;
                }).AddTo(this);
            }
            else
            {
                log.icon = null;
            }

            if (!string.IsNullOrEmpty(background))
            {
                ResourceLoader.LoadFromAssetBundleAsync<Texture>(GetBackgroundPath(background), gameObject).Subscribe(texture =>
                {
                    log.iconBg = texture;
                }).AddTo(this);
            }
            else
            {
                log.iconBg = null;
            }

            log.voice = voice;
            log.speaker = speaker;
            log.message = message;

            logList.Add(log);
            // The grid is rebuilt only while the window is active in the hierarchy.
            UpdateLog();
        }

        private void UpdateLog()
        {
            if (gameObject.activeInHierarchy)
            {
                scrollGrid.SetScrollItem(logList, OnScrollViewItemChanged);
                // A value of 0 scrolls to the bottom, where the newest entry is.
                scrollGrid.Scroll.verticalNormalizedPosition = 0;
            }
        }

        /// <summary>
        /// 非表示表示
        /// </summary>
        public void Show(bool show)
        {
            // The object is activated first, because UpdateLog checks activeInHierarchy.
            gameObject.SetActive(show);

            if (show)
                UpdateLog();
        }

        /// <summary>
        /// アイテム表示を更新
        /// </summary>
        /// <param name="item"></param>
        private void OnScrollViewItemChanged(ScrollGrid.ItemInfo item)
        {
            // Rows are reused by the grid, so each call resets whichever layout the entry uses.
            var data = item.ItemData as LogInfo;
            var log = item.UITransform.GetComponent<AdvMessageLog>();
            switch (data.windowType)
            {
                case AdvCommandDefine.MsgWindowType.CharMsg:
                    {
                        log.SetCharLog(data.speaker, data.icon, data.iconBg, data.message, data.voice);
                    }
                    break;
                case AdvCommandDefine.MsgWindowType.SystemMsg:
                    {
                        log.SetSystemLog(data.message);
                    }
                    break;
            }
        }
    }
}
