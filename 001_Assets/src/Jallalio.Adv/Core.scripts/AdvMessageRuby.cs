/*
 * Places ruby (small annotation labels) over runs of characters in the sibling Text by reading the
 * character layout that Unity's TextGenerator produces. Init must run after the target text
 * changes and before any CreateRubyText call: it hides every pooled label, rewinds the pool cursor
 * and rebuilds uiCharInfo. The string overload finds each occurrence of a word and hands its index
 * and length to the positional overload. That overload measures the run, takes a label from the
 * pool and centres the label over the run. Start seeds the pool with the hidden source label, and
 * later labels are clones of it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Adv
{
	[RequireComponent(typeof(Text))]
	public class AdvMessageRuby : MonoBehaviour
	{
		public Text TargetText
		{
			get
			{
				if (_targetText == null)
				{
					_targetText = gameObject.GetComponent<Text>();
				}
				return _targetText;
			}
		}

		/// <summary>
		/// Labels are handed out in list order, and rubyTextCreateCount is the next index. Because
		/// Init resets the count to zero, labels from the previous layout are reused before any new
		/// clone is made. Each clone is parented to this object.
		/// </summary>
		private Text GetRubyText()
		{
			if (rubyTextList.Count > rubyTextCreateCount)
			{
				return rubyTextList[rubyTextCreateCount++];
			}
			var clone = Instantiate(rubySrcText);
			clone.transform.SetParent(transform);
			rubyTextList.Add(clone);
			rubyTextCreateCount++;
			return clone;
		}

		public void CreateRubyText(int startPos, int length, string rubyString)
		{
			// A run is skipped when its end index reaches the character-info length. For example,
			// with 10 entries, startPos 7 and length 3 give 10 >= 10, so that run is rejected.
			if (length <= 0 || startPos >= uiCharInfo.Length || (startPos + length) >= uiCharInfo.Length)
			{
				return;
			}
			UICharInfo charInfo;
			float charWidth = 0.0f;
			for (int i = startPos; i < startPos + length; i++)
			{
				charInfo = uiCharInfo[i];
				charWidth += charInfo.charWidth;
			}
			// The label is centred at the first character's cursor x plus half the summed widths.
			// For example, cursor x 20 with widths 10 and 12 gives x 31, and the serialized offset
			// is added after that.
			charInfo = uiCharInfo[startPos];
			var cPos = charInfo.cursorPos;
			cPos.x += (charWidth * 0.5f);

			var rubyText = GetRubyText();
			rubyText.gameObject.SetActive(true);
			rubyText.text = rubyString;
			rubyText.transform.localPosition = cPos + offset;
		}

		/// <summary>
		/// Advancing pos by one finds overlapping occurrences too. An occurrence is skipped when
		/// any entry of ignoreString starts at that same index.
		/// </summary>
		public void CreateRubyText(string targetString, string rubyString, List<string> ignoreString)
		{
			string targetStr = TargetText.text;
			int pos = 0;
			while (true)
			{
				int rubyPos = targetStr.IndexOf(targetString, pos);
				if (rubyPos < 0 || (rubyPos + targetString.Length) >= uiCharInfo.Length)
				{
					break;
				}
				bool ignore = false;
				for (int j = 0; j < ignoreString.Count; j++)
				{
					if (targetStr.IndexOf(ignoreString[j], rubyPos) == rubyPos)
					{
						ignore = true;
					}
				}
				pos = rubyPos + 1;
				if (ignore)
				{
					continue;
				}
				CreateRubyText(rubyPos, targetString.Length, rubyString);
			}
		}

		public void Init()
		{
			rubyTextCreateCount = 0;
			for (int i = 0; i < rubyTextList.Count; i++)
			{
				rubyTextList[i].gameObject.SetActive(false);
			}
			var rt = GetComponent<RectTransform>();
			var textGen = new TextGenerator();
			// The text is laid out with the RectTransform's current size, so the wrapping matches
			// what the Text displays.
			textGen.Populate(TargetText.text, TargetText.GetGenerationSettings(rt.rect.size));
			uiCharInfo = textGen.GetCharactersArray();
		}

		/// <summary>
		/// The source label is hidden and becomes pool entry zero, so the first GetRubyText after
		/// Init returns it rather than a clone.
		/// </summary>
		void Start()
		{
			rubySrcText.gameObject.SetActive(false);
			rubyTextList.Add(rubySrcText);
		}


		[SerializeField] private Text rubySrcText = null;
		[SerializeField] private Vector2 offset = Vector2.zero;

		private List<Text> rubyTextList = new List<Text>();
		private int rubyTextCreateCount = 0;
		private UICharInfo[] uiCharInfo;

		private Text _targetText;
	}
}
