/*
 * A character button inside a division row. Create instantiates the prefab under a parent, and
 * SetData stores the id and fills the bust-up image and name. OnClick turns each click into the
 * stored id, which is read when the click happens rather than when the subscription is made, so
 * SetData should run before clicks are expected.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.ContentList.CharacterList
{
    public class SelectCharacter : MonoBehaviour
    {
        [SerializeField]
        private CharacterBustupImage bustupImage = default;
        [SerializeField]
        private ButtonEx btn = default;
        [SerializeField]
        private Text txtName = default;
        [SerializeField]
        private GameObject exclamation = default;
        /// <summary>
        /// Stays 0 until SetData runs; both GetCharacterId and OnClick return this value.
        /// </summary>
        private int character_id;
        /// <summary>
        /// 生成用メソッド
        /// </summary>
        /// <returns>生成したオブジェクトを返す</returns>
        public static SelectCharacter Create(Transform parent)
        {
            var filePath = "Prefabs/UI/Content/SelectCharacter";
            return UICreator.Create<SelectCharacter>(filePath, parent);
        }
        /// <summary>
        /// キャラクターIDの取得
        /// </summary>
        /// <returns>キャラクターID</returns>
        public int GetCharacterId()
        {
            return character_id;
        }
        /// <summary>
        /// クリック通知の購読
        /// </summary>
        /// <value>クリック時にidを送信するオブザーバブル</value>
        public IObservable<int> OnClick =>
            btn.OnClickAsObservable().Select(_ => character_id);
        
        /// <summary>
        /// セレクトボタンの中にあるデータのセット
        /// </summary>
        /// <param name="character_id"></param>
        /// <param name="character_name"></param>
        /// 画像のセット
        public void SetData(int character_id, string character_name)
        {
            this.character_id = character_id;
            // Setting the image component's characterID value is how the bust-up picture for this
            // character is chosen.
            bustupImage.characterID.Value = character_id;
            txtName.text = character_name;
        }

        /// <summary>
        /// Shows or hides the exclamation marker; nothing in this class sets it, so the caller
        /// decides when it appears.
        /// </summary>
        public void SetActiveExclamation(bool active)
        {
            exclamation.SetActive(active);
        }
    }
}
