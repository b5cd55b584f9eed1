/*
 * Fills one row of the message log, switching between a character-message layout and a
 * system-message layout. The row keeps the line's voice id so its button can replay that line.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャー用メッセージログの表示部分 -
    /// </summary>
    public class AdvMessageLog : MonoBehaviour
    {
        [SerializeField]
        private Text speakerText = null;
        [SerializeField]
        private Text messageText = null;
        [SerializeField]
        private ButtonEx voiceButton = null;
        [SerializeField]
        private RawImage speakerCharIcon = null;
        [SerializeField]
        private RawImage charIconBackground = null;

        [SerializeField]
        private Text txtSystemLog = null;

        [SerializeField]
        private GameObject charMsg = null;
        [SerializeField]
        private GameObject systamMsg = null;

        /// <summary>
        /// The voice from the last SetCharLog call; OnVoiceButton plays this id.
        /// </summary>
        private string voiceId = string.Empty;

        public void SetSystemLog(string text)
        {
            // Exactly one of the two layouts is active at a time.
            charMsg.gameObject.SetActive(false);
            systamMsg.gameObject.SetActive(true);

            txtSystemLog.text = text;
        }

        public void OnVoiceButton()
        {
            // Stops all playing voices first so the replay does not overlap them.
            SoundManager.Instance.StopVoiceAll();
            SoundManager.Instance.PlayVoice(voiceId, false);
        }

        public void SetCharLog(string speaker, Texture speakerIcon, Texture charIconBg, string message, string voice)
        {
            charMsg.gameObject.SetActive(true);
            systamMsg.gameObject.SetActive(false);

            // A null texture hides the image instead of showing an empty one; the background below
            // is handled the same way.
            if (speakerIcon != null)
            {
                speakerCharIcon.gameObject.SetActive(true);
                speakerCharIcon.texture = speakerIcon;
            }
            else
            {
                speakerCharIcon.gameObject.SetActive(false);
            }

            if (charIconBg != null)
            {
                charIconBackground.gameObject.SetActive(true);
                charIconBackground.texture = charIconBg;
            }
            else
            {
                charIconBackground.gameObject.SetActive(false);
            }

            voiceId = voice;
            // The replay button appears only when the line has a voice id.
            voiceButton.gameObject.SetActive(!string.IsNullOrEmpty(voiceId));
            speakerText.text = speaker;
            // Custom tags are stripped through AdvStringTag before display.
            messageText.text = AdvStringTag.RemoveCustomTag(message);
        }
    }
}
