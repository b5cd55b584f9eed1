/*
 * One enemy slot in the pause enemy list. Set stores the enemy's order and fills the icon, name,
 * style and HP gauge. UpdateSelected toggles the highlight object, and OnClick turns button
 * presses into the slot's order.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Pause.UI
{
    /// <summary>
    /// 中断可能クエスト画面：敵情報部分.
    /// </summary>
    public class PauseEnemyUI : MonoBehaviour
    {
        /// <summary>
        /// スタイルアイコン.
        /// </summary>
        [SerializeField]
        private StyleIconImage styleImage;

        /// <summary>
        /// 敵アイコン位置.
        /// </summary>
        [SerializeField]
        private Transform iconParent;

        /// <summary>
        /// 敵名.
        /// </summary>
		[SerializeField]
        private Text txtName;

        /// <summary>
        /// HPゲージ.
        /// </summary>
        [SerializeField]
        private PauseGaugeUI hpGaugeUI;

        /// <summary>
        /// タッチボタン.
        /// </summary>
        [SerializeField]
        private ButtonEx btn;

        /// <summary>
        /// 選択表示用.
        /// </summary>
        [SerializeField]
        private GameObject goSelected;

        /// <summary>
        /// 表示用敵アイコン.
        /// </summary>
        private EnemyIcon enemyIcon;

        /// <summary>
        /// イベント受信 OnClickEvent.
        /// </summary>
        public IObservable<int> OnClick => btn.OnClickAsObservable().Select(_ => Order);

        /// <summary>
        /// この敵の順序.
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// 表示データを設定する.
        /// </summary>
        public void Set(int enemyId, int order, string name, int style, int currentHp, int maxHp)
        {
            // Stored first. OnClick reads Order when a click happens, so a refilled slot reports
            // its new order without resubscribing.
            Order = order;

            // 表示用の敵アイコンが未生成だったら生成する.
            if (enemyIcon == null)
            {
                // Created once per slot and reused; later calls only change its data.
                enemyIcon = EnemyIcon.Create(iconParent);
            }
            enemyIcon.SetDataPlane(enemyId);

            // The name text is optional; a slot without one still shows its icon, style and HP.
            if (txtName != null)
            {
                txtName.text = name;
            }

            styleImage.style.Value = style;

            // HPゲージの長さを変える.
            hpGaugeUI.SetData(currentHp, maxHp);
        }

        /// <summary>
        /// 敵が選択されているか表示.
        /// </summary>
        public void UpdateSelected(bool b)
        {
            // Only toggles the highlight object; the slot's data is left unchanged.
            goSelected.SetActive(b);
        }
    }
}
