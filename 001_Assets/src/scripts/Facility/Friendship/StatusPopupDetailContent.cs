/*
 * Builds one titled section of a friendship status popup. The static Create loads the section
 * prefab. SetBonusStatusContent then adds one text line per nonzero bonus and an optional unlock
 * line, and grows rectContent's height to fit each one. Every line is cloned from the shared
 * TxtStatusBonus prefab through the static Create overload at the bottom.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio;

namespace Jallalio.Home.Facility.Friendship
{
	public class StatusPopupDetailContent : MonoBehaviour
	{
		[SerializeField] private Text txtContentTitle = null;
		[SerializeField] private RectTransform rectContent = null;
		[SerializeField] private VerticalLayoutGroup verticalContent = null;

		private const string txtStatusBonusprefabPath = "Prefabs/UI/Facility/Friendship/TxtStatusBonus";

		public static StatusPopupDetailContent Create(Transform parent)
		{
			string path = "Prefabs/UI/Facility/Friendship/StatusContent";
			return Jallalio.UI.UICreator.Create<StatusPopupDetailContent>(path, parent);
		}

		public void SetContentTitle(string title)
		{
			txtContentTitle.text = title;
		}

		public void SetBonusStatusContent(int[] statusAry, bool isUnlockAdv)
		{
			// The lambda gets each element's index and value. The index plus one is the status
			// type number, so element 0 reads as hp and element 5 as search. Zero entries add no
			// line.
			statusAry.ForEachWithIncr((int index, int value) =>
			{
				if (value == 0) return;
				var txtInstance = Create(txtStatusBonusprefabPath, gameObject.transform);
				txtInstance.text = GetBonusStatusTypeString(index + 1) + value.ToString();
				// Height grows by the new line's height plus the layout spacing; e.g. a height of
				// 100, a 30-high line and spacing 10 give 140.
				rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, rectContent.sizeDelta.y + txtInstance.rectTransform.sizeDelta.y + verticalContent.spacing);
			});

			if (isUnlockAdv)
			{
				var txtInstance = Create(txtStatusBonusprefabPath, gameObject.transform);
				txtInstance.text = WordManager.GetWord("friendship_release_adv");
				rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, rectContent.sizeDelta.y + txtInstance.rectTransform.sizeDelta.y + verticalContent.spacing);
			}
		}

		/// <summary>
		/// Adds one line with the given text and leaves rectContent's height as it is.
		/// </summary>
		public void AddBonusStatusContent(string text)
		{
			var txtInstance = Create(txtStatusBonusprefabPath, gameObject.transform);
			txtInstance.text = text;
		}

		private string GetBonusStatusTypeString(int typeNum)
		{
			string statusString = string.Empty;

			switch (typeNum)
			{

				// Type 5 has no case, so it falls to default and yields an empty label, leaving
				// only the number on the line.
				case 1:
					statusString = WordManager.GetWord("hp");
					break;
				case 2:
					statusString = WordManager.GetWord("attack");
					break;
				case 3:
					statusString = WordManager.GetWord("defense");
					break;
				case 4:
					statusString = WordManager.GetWord("speed");
					break;
				case 6:
					statusString = WordManager.GetWord("search");
					break;
				default:
					break;
			}

			return statusString;
		}

		public static Text Create(string prefabPath, Transform parent)
		{
			GameObject go = UnityEngine.Object.Instantiate(ResourceLoader.Load<GameObject>(prefabPath));
			Text txt = go.GetComponent<Text>();
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			go.transform.SetParent(parent, false);
			return txt;
		}
	}
}
