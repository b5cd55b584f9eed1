// Stands in for Unity's text layout (TextGenerator and its settings, UICharInfo): a plain layout where a narrow character
// takes half an em and a wide one a full em, wrapping at the width when asked.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HorizontalWrapMode { Wrap, Overflow }

	public struct UICharInfo
	{
		public Vector2 cursorPos;
		public float charWidth;
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
		public float lineSpacing;
		public HorizontalWrapMode horizontalOverflow;
		public Vector2 generationExtents;
	}

	public class TextGenerator
	{
		readonly List<UICharInfo> chars = new List<UICharInfo>();
		float width, lineHeight;
		public int lineCount { get; private set; }

		static float CharWidth(char c, int fontSize) { return c < 0x1100 || c >= 0xFF61 && c <= 0xFF9F ? fontSize * 0.5f : fontSize; }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			chars.Clear();
			width = 0f;
			lineCount = 1;
			lineHeight = settings.fontSize * settings.lineSpacing;
			bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f;
			float x = 0f;
			foreach (char c in str ?? "")
			{
				float w = c == '\n' ? 0f : CharWidth(c, settings.fontSize);
				if (wrap && x + w > settings.generationExtents.x && x > 0f) { x = 0f; lineCount++; }
				chars.Add(new UICharInfo { cursorPos = new Vector2(x, -(lineCount - 1) * lineHeight), charWidth = w });
				x += w;
				width = Mathf.Max(width, x);
				if (c == '\n') { x = 0f; lineCount++; }
			}
			return true;
		}
		public UICharInfo[] GetCharactersArray() { return chars.ToArray(); }
		public float GetPreferredWidth(string str, TextGenerationSettings settings) { Populate(str, settings); return width; }
		public float GetPreferredHeight(string str, TextGenerationSettings settings) { Populate(str, settings); return lineCount * lineHeight; }
	}
}
