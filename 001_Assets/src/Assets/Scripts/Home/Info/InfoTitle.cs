/*
 * Drives one clickable title row of the info list, which shows either a text label on its
 * background or a web-loaded banner image, plus a NEW mark and a formatted update date. SetText
 * and SetImage both reset the row height to 130 and switch which of the two is visible. SetImage
 * later grows the height to fit the loaded texture. Both cancel any image load still pending in
 * loadTextureDisposable, so a slow load cannot overwrite a row that was switched to text or to
 * another image.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;
using System;

namespace Jallalio.Home.Info
{
    /// <summary>
    /// お知らせ用タイトルPrefab
    /// </summary>
    public class InfoTitle : MonoBehaviour
    {
        private static readonly float TEXT_HEIGHT_VALUE = 130f;

        [SerializeField]
        private Text text;
        [SerializeField]
        private GameObject textBg;
        [SerializeField]
        private RawImage image;
        [SerializeField]
        private Image imgNew;
        [SerializeField]
        private ButtonEx btn;
        [SerializeField]
        private Text txtUpdateDate;
        [SerializeField]
        private LayoutElement myLayoutElement;
        /// <summary>
        /// 画像が破棄されたら非同期処理をキャンセルする
        /// </summary>
        private IDisposable loadTextureDisposable;
        public IObservable<Unit> OnClick => btn.OnClickAsObservable();

        //
        // Public Methods
        //

        /// <summary>
        /// 最終更新日セット
        /// </summary>
        /// <param name="date">更新日</param>
        public void SetUpdateDate(DateTime? date)
        {
            if (date == null)
            {
                txtUpdateDate.text = string.Empty;
                return;
            }
            // The localized pattern receives year, month, day, the weekday name, and hour and
            // minute padded to two digits, so 9:05 is passed as 09 and 05.
            txtUpdateDate.text = string.Format(WordManager.GetWord("information_update_date")
                , date.Value.Year
                , date.Value.Month
                , date.Value.Day
                , GetDayOfWeek((int)date.Value.DayOfWeek)
                , date.Value.Hour.ToString("D2")
                , date.Value.Minute.ToString("D2")
                );
        }

        /// <summary>
        /// Maps DayOfWeek values, where Sunday is 0 and Saturday is 6, to localized names; any
        /// other number returns an empty string.
        /// </summary>
        private string GetDayOfWeek(int enumNumber)
        {
            string retStr = string.Empty;
            switch (enumNumber)
            {
                case 0:
                    retStr = WordManager.GetWord("sunday");
                    break;
                case 1:
                    retStr = WordManager.GetWord("monday");
                    break;
                case 2:
                    retStr = WordManager.GetWord("tuesday");
                    break;
                case 3:
                    retStr = WordManager.GetWord("wednesday");
                    break;
                case 4:
                    retStr = WordManager.GetWord("thursday");
                    break;
                case 5:
                    retStr = WordManager.GetWord("friday");
                    break;
                case 6:
                    retStr = WordManager.GetWord("saturday");
                    break;
            }
            return retStr;
        }

        /// <summary>
        /// テキストをセット
        /// </summary>
        /// <param name="_text">テキスト</param>
        public void SetText(string _text)
        {
            myLayoutElement.preferredHeight = TEXT_HEIGHT_VALUE;
            image.gameObject.SetActive(false);
            textBg.SetActive(true);
            // Cancels a pending image load so its callback cannot later resize the row or set a
            // texture on the hidden image.
            loadTextureDisposable.DisposeSafe();
            text.text = _text;
        }

        /// <summary>
        /// 画像をセット
        /// </summary>
        /// <param name="_path">画像パス</param>
        public void SetImage(string _path)
        {
            myLayoutElement.preferredHeight = TEXT_HEIGHT_VALUE;
            image.gameObject.SetActive(true);
            textBg.gameObject.SetActive(false);
            // The image stays transparent until the texture arrives, so no empty or previous
            // texture shows in the meantime.
            image.color = Color.clear;
            // _pathからload
            loadTextureDisposable.DisposeSafe();
            loadTextureDisposable = ResourceLoader.LoadWebImage(_path, gameObject)// ロード
                .Subscribe(tex =>
                {
                    // The texture is fitted to the row width. The drawable width is the preferred
                    // width minus the row's horizontal padding around the image, and the height is
                    // the scaled texture height plus the vertical padding. For example, preferred
                    // width 1000, a row 1000 wide and an image 960 wide give 960. A 1920x540
                    // texture then scales by 0.5 to 270, and a row 130 high around a 110 high
                    // image adds 20, for 290.
                    var scrollRect = GetComponent<RectTransform>();
                    var rawImage = image.GetComponent<RectTransform>();
                    // InfoPanelScrollのwidth - (scrollRectのwidth - rawImageのwidth) = width
                    var width = myLayoutElement.preferredWidth - (scrollRect.rect.width - rawImage.rect.width);
                    // rawImageをリサイズ
                    var ratio = width / tex.width;
                    // レイアウトを調整
                    myLayoutElement.preferredHeight = tex.height * ratio + (scrollRect.rect.height - rawImage.rect.height);
                    image.texture = tex;
                    image.color = Color.white;
                })
                .AddTo(this);
        }

        /// <summary>
        /// NEW表示切り替え
        /// </summary>
        /// <param name="isNew"></param>
        public void SetActiveNew(bool isNew)
        {
            imgNew.gameObject.SetActive(isNew);
        }

        //
        // MonoBehaviour
        //

        private void OnDestroy()
        {
            loadTextureDisposable.DisposeSafe();
        }
    }
}
