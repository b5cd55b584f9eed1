/*
 * Wraps an enemy image and an extended button. Each press event is turned into the enemy model id
 * most recently given to SetDataPlane. Awake subscribes logging handlers to the three long-press
 * streams.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class EnemyIcon : MonoBehaviour
    {
        [SerializeField]
        private EnemyImage gimmickImage;
        [SerializeField]
        private ButtonEx button;

        private void Awake()
        {
            // Each property access below builds a new chain on the button, so these subscriptions
            // are separate from any that callers make.
            OnLongPressEnter.Subscribe(_ => Debug.Log("OnPressEnter"));
            OnLongPressExit.Subscribe(_ => Debug.Log("OnPressExit"));
            OnLongPressing.Subscribe(_ => Debug.Log("OnPressing"));
        }

        public static EnemyIcon Create(Transform parent)
        {
            string path = "Prefabs/UI/Icon/EnemyIcon";
            var icon = UICreator.Create<EnemyIcon>(path, parent, Vector3.one);
            return icon;
        }

        /// <summary>
        /// The selector reads the field when the click fires, not when the stream is subscribed.
        /// Calling SetDataPlane after subscribing therefore changes the id that later clicks
        /// report.
        /// </summary>
        public IObservable<int> OnClick => button.OnClickAsObservable().Select(_ => enemyModelId);

        public void SetDataPlane(int enemyModelId)
        {
            // The image's reactive id and the field are updated together, so the picture and the
            // emitted id stay in step.
            gimmickImage.enemyModelId.Value = enemyModelId;
            this.enemyModelId = enemyModelId;
        }

        public int enemyModelId;

        public IObservable<int> OnLongPressEnter => button.OnLongPressEnterAsObservable().Select(_ => enemyModelId);

        public IObservable<int> OnLongPressExit => button.OnLongPressExitAsObservable().Select(_ => enemyModelId);

        public IObservable<int> OnLongPressing => button.OnLongPressingAsObservable().Select(_ => enemyModelId);

        public void SetButtonEnable(bool b)
        {
            // This toggles the component's enabled flag, unlike setting interactable.
            button.enabled = b;
        }
    }
}
