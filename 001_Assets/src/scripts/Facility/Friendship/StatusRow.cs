/*
 * Shows one bonus stat row whose kind is set in the Inspector. Awake hides the row and fills its
 * icon label from that kind, and SetStatus writes the value and makes the row visible, so a row
 * stays hidden until a value is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Facility.Friendship
{
	public class StatusRow : MonoBehaviour
	{
		[SerializeField] private Text _IconText = default;
		[SerializeField] private Text _StatusText = default;
		[SerializeField] private FriendlyStatusType _StatusType = default;

		public Text IconText
		{
			get { return _IconText; }
		}

		public Text StatusText
		{
			get { return _StatusText; }
		}

		public FriendlyStatusType StatusType
		{
			get { return _StatusType; }
		}

		void Awake()
		{
			// 初期化で表示とか非表示とか。
			gameObject.SetActive(false);

			// The enum is cast to int and mapped to an icon word; only 1 to 4 and 6 give text, and
			// any other value leaves the label empty.
			IconText.text = GetWordKeyString((int)StatusType);
		}

		private string GetWordKeyString(int statusType)
		{
			string statusString = string.Empty;

			switch (statusType)
			{
				case 1:
					statusString = WordManager.GetWord("hp_in_icon");
					break;
				case 2:
					statusString = WordManager.GetWord("attack_in_icon");
					break;
				case 3:
					statusString = WordManager.GetWord("defense_in_icon");
					break;
				case 4:
					statusString = WordManager.GetWord("speed_in_icon");
					break;
				case 6:
					statusString = WordManager.GetWord("search_in_icon");
					break;
				default:
					break;
			}

			return statusString;
		}

		public void SetStatus(int bonusValue)
		{
			// ステータス値セットとか
			StatusText.text = bonusValue.ToString();
			gameObject.SetActive(true);
		}
	}
}
