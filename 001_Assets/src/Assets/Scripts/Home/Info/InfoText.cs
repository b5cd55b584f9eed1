/*
 * Creates a text entry from its prefab and fills it through SetData. SetData sets the string, font
 * size and alignment and fixes the preferred width at 1000, the same value InfoImage uses as its
 * widest image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Info
{
    /// <summary>
    /// お知らせ用テキストPrefab
    /// </summary>
    public class InfoText : InfoPartsBase
    {
        private const int WIDTH = 1000;
        private const int DEFAULT_FONT_SIZE = 24;
        private const TextAnchor DEFAULT_TEXT_ANCHOR = TextAnchor.UpperLeft;

        [SerializeField]
        private Text text;

        //
        // static
        //

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親オブジェクト</param>
        public static InfoText Create(Transform parent)
        {
            var path = "Prefabs/UI/Info/Parts/InfoText";
            var text = Instantiate(ResourceLoader.Load<UnityEngine.Object>(path)) as GameObject;
            text.transform.SetParent(parent, false);
            return text.GetComponent<InfoText>();
        }

        /// <summary>
        /// txtをセット.
        /// </summary>
        /// <param name="txt">テキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        public void SetData(string txt, int fontSize = DEFAULT_FONT_SIZE, TextAnchor textAnchor = DEFAULT_TEXT_ANCHOR)
        {
            // The preferred height is not touched here and stays whatever the prefab or other
            // layout components give it.
            layoutElement.preferredWidth = WIDTH;
            text.text = txt;
            text.fontSize = fontSize;
            text.alignment = textAnchor;
        }
    }
}
