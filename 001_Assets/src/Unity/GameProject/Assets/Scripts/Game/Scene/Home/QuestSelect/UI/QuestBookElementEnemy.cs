/*
 * Displays one enemy row in the quest book. SetData draws the master enemy's icon, style and name.
 * SetUnknown replaces them with a placeholder and a localized unknown name. Create instantiates
 * the row prefab under the given list parent.
 */
using Jallalio.Model;
using Jallalio.Master;
using UniRx;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestBookElementEnemy : MonoBehaviour
    {
        [SerializeField]
        private Transform enemyIconParent = null;

        [SerializeField]
        private GameObject unknownImage = null;

        [SerializeField]
        private StyleIconImage styleImage = null;

        [SerializeField]
        private GameObject styleParent = null;

        [SerializeField]
        private Text txtName = null;

        /// <summary>
        /// インスタンスの生成。
        /// </summary>
        /// <returns>The create.</returns>
        public static QuestBookElementEnemy Create(Transform parent)
        {
            var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/QuestInfo/QuestBookElementEnemy");
            var obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
            obj.transform.SetParent(parent, false);

            return obj.GetComponent<QuestBookElementEnemy>();
        }

        public void SetData(int enemyId)
        {
            // Visibility is restored here because a row that was earlier set unknown has its icon
            // and style hidden.
            unknownImage.SetActive(false);
            styleParent.SetActive(true);
            enemyIconParent.gameObject.SetActive(true);

            foreach (Transform child in enemyIconParent)
            {
                Destroy(child.gameObject);
            }

            // The icon is drawn from the master enemy's enemy_model_id, not from the enemy id.
            var enemyIcon = EnemyIcon.Create(enemyIconParent);
            var enemy = Master.Enemy.Get(enemyId);
            enemyIcon.SetDataPlane(enemy.enemy_model_id);
            // The icon's button is disabled, so the row is display-only.
            enemyIcon.SetButtonEnable(false);

            // The style is pushed into the image through its reactive style property.
            styleImage.style.Value = enemy.style;
            txtName.text = enemy.name;
        }

        public void SetUnknown()
        {
            enemyIconParent.gameObject.SetActive(false);
            unknownImage.SetActive(true);
            styleParent.SetActive(false);

            txtName.text = WordManager.GetWord("unknown");
        }
    }
}
