/*
 * Shows the current speaker's name, optionally with a ruby reading over it; CurrentSpeaker reads
 * the name back from the label.
 */
namespace Jallalio.Adv {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// テキスト送り用クラス
    /// </summary>
    public class AdvSpeaker : MonoBehaviour {
        [SerializeField]
        Text nameText;
        [SerializeField]
        AdvMessageRuby rubyText;

        /// <summary>現在の話者</summary>
        public string CurrentSpeaker { get { return nameText.text; } }

        /// <summary>
        /// 話者の設定
        /// </summary>
        /// <param name="name"> 話者 </param>
        /// <param name="ruby"> ルビ </param>
        public void Set(string name, string ruby = null) {
            nameText.text = name;
            
            // The ruby component is optional. When present, Init runs on every Set even without a
            // ruby, and a given ruby spans the whole name, from index 0 for name.Length
            // characters.
            if (rubyText != null) {
                rubyText.Init();
                if (ruby != null) {
                    rubyText.CreateRubyText(0, name.Length, ruby);
                }
            }
        }
    }
}
