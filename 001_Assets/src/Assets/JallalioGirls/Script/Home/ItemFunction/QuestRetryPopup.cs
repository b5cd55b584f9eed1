/*
 * Asks the player to confirm spending a resource either to continue or to retry a quest, filling
 * all texts from word keys chosen by the popup type. Set loads the resource icon asynchronously,
 * writes the shared resource labels, and then fills the title, messages and before and after
 * amounts for one of the two layouts. The answer is exposed through the Yes and No click streams.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx; using Unit = UniRx.Unit;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class QuestRetryPopup : PopupBase
    {
        [SerializeField]
        private Text txtMessage1;
        [SerializeField]
        private Text txtMessage2;
        [SerializeField]
        private Text txtMessage3;
        [SerializeField]
        private Text txtUseResource;
        [SerializeField]
        private Text txtResource;
        [SerializeField]
        private Text txtBefore;
        [SerializeField]
        private Text txtAfter;
        [SerializeField]
        private ButtonEx btnYes;
        [SerializeField]
        private ButtonEx btnNo;
        [SerializeField]
        private RawImage resourceIcon;

        public static QuestRetryPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/QuestRetryPopup";
            return UICreator.CreatePopup<QuestRetryPopup>(path);
        }

        public IObservable<Unit> YesButtonOnClickAsObservable { get { return btnYes.OnClickAsObservable(); } }
        public IObservable<Unit> NoButtonOnClickAsObservable { get { return btnNo.OnClickAsObservable(); } }

        public void Set(QuestRetryPopupType pupupType , ResourceType resource , int current, int use, int max = 0)
        {
            // The texture arrives asynchronously; binding to the GameObject drops the subscription
            // if the popup is destroyed before it loads.
            ResourceLoader.LoadTexture(resource, -1, gameObject, CurrencyIconType.x64).Subscribe(texture => {
                resourceIcon.texture = texture;
            }).AddTo(gameObject);

            var szResource = resource.GetString();
            // The localized resource name is inserted into the word text as its first format
            // argument.
            txtUseResource.text = string.Format(WordManager.GetWord("continue_use_item"), szResource);
            txtResource.text = szResource;

            // Any type other than Continue uses the quest-retry texts and layout.
            if (pupupType == QuestRetryPopupType.Continue)
            {
                txtTitle.text = WordManager.GetWord("continue_title"); 
                // The word text gets the resource name and the amount to use as its first two
                // format arguments.
                txtMessage1.text = string.Format(WordManager.GetWord("continue_msg1"), szResource, use); 
                txtMessage2.text = WordManager.GetWord("continue_msg2");
                txtMessage3.text = WordManager.GetWord("continue_msg3");

                // Example: current 5, use 2, max 10 show "5/10" before and "3/10" after, with the
                // 3 in red; max is read only in this branch, and its default 0 would show "/0".
                txtBefore.text = string.Format("{0}/{1}", current, max);
                txtAfter.text = ColorExtensions.ToRed(current - use) + "/" + max;
            }
            else
            {
                txtTitle.text = WordManager.GetWord("quest_retry_title");
                txtMessage1.text = string.Format(WordManager.GetWord("quest_retry_msg_1"), szResource, use);
                txtMessage2.text = WordManager.GetWord("quest_retry_msg_2");
                txtMessage3.text = WordManager.GetWord("quest_retry_msg_3");

                // Without a maximum only the plain counts appear, e.g. 5 before and 3 in red
                // after.
                txtBefore.text = string.Format("{0}", current);
                txtAfter.text = ColorExtensions.ToRed(current - use);
            }
        }
    }
}
