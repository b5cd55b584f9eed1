/*
 * Shows a number of up to two digits using sprites from the quest-select atlas. Setting Number
 * triggers the redraw through the subscription made in Awake.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestNumber : MonoBehaviour
    {
        [SerializeField] private Image imageTen = default;
        [SerializeField] private Image imageOne = default;

        private const string SpriteNameBase = "number_mission{0}";

        /// <summary>
        /// Null means there is nothing to show. The Where filter ignores null, so setting it keeps
        /// the old digits.
        /// </summary>
        public ReactiveProperty<int?> Number = new ReactiveProperty<int?>();

        public void Awake()
        {
            Number.Where(num => num != null)
                .Subscribe(num =>
                {
                    UpdateView(num.Value);
                })
                .AddTo(this);
        }

        /// <summary>
        /// Example: 7 hides the tens image and shows the digit 7, and 42 shows 4 and 2. Values
        /// above 99 only log an error and leave the view unchanged.
        /// </summary>
        private void UpdateView(int num)
        {
            if (num > 99)
            {
                Debug.LogError("99以上には対応していません");
                return;
            }

            var ten = num / 10;
            if (ten <= 0)
            {
                imageTen.gameObject.SetActive(false);
            }
            else
            {
                imageTen.gameObject.SetActive(true);
                imageTen.sprite = GetSprite(ten);
            }

            var one = num % 10;
            imageOne.sprite = GetSprite(one);
        }


        private Sprite GetSprite(int num)
            => SpriteReference.GetQuestSelectAtlasImageByName(string.Format(SpriteNameBase, num));

        public void OnDestroy()
        {
            Number.Dispose();
            Number = null;
        }

        /// <summary>
        /// Editor reset assigns the first two Image components found on this object and its
        /// children, with the tens image first.
        /// </summary>
        private void Reset()
        {
            var images = GetComponentsInChildren<Image>();
            imageTen = images[0];
            imageOne = images[1];
        }
    }
}
