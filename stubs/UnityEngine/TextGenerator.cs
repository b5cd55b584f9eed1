// Stands in for Unity's text layout (TextGenerator and its settings, UICharInfo, Font): a plain layout where a narrow
// character takes half an em and a wide one a full em, wrapping at the width when asked.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public struct UICharInfo
	{
		public Vector2 cursorPos;
		public float charWidth;
	}

	public struct UILineInfo
	{
		public int startCharIdx;
		public int height;
		public float topY;
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public float scaleFactor;
		public FontStyle fontStyle;
		public TextAnchor textAnchor;
		public bool resizeTextForBestFit;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public Vector2 generationExtents;
		public Vector2 pivot;
	}

	public class TextGenerator
	{
		readonly List<UICharInfo> chars = new List<UICharInfo>();
		readonly List<UILineInfo> lineList = new List<UILineInfo>();
		public IList<UICharInfo> characters { get { return chars; } }
		public IList<UILineInfo> lines { get { return lineList; } }
		public int characterCount { get { return chars.Count; } }
		public int lineCount { get { return lineList.Count; } }
		public float width { get; private set; }
		public float height { get { return lineList.Count * lineHeight; } }
		float lineHeight;

		internal static float CharWidth(char c, int fontSize) { return c < 0x1100 || c >= 0xFF61 && c <= 0xFF9F ? fontSize * 0.5f : fontSize; }

		public bool Populate(string str, TextGenerationSettings settings)
		{
			chars.Clear();
			lineList.Clear();
			width = 0f;
			lineHeight = settings.fontSize * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
			bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f;
			float x = 0f;
			lineList.Add(new UILineInfo { startCharIdx = 0, height = settings.fontSize });
			for (int i = 0; i < (str ?? "").Length; i++)
			{
				char c = str[i];
				float w = c == '\n' ? 0f : CharWidth(c, settings.fontSize);
				if (wrap && x + w > settings.generationExtents.x && x > 0f) NewLine(i, ref x, settings);
				chars.Add(new UICharInfo { cursorPos = new Vector2(x, -(lineList.Count - 1) * lineHeight), charWidth = w });
				x += w;
				width = Mathf.Max(width, x);
				if (c == '\n') NewLine(i + 1, ref x, settings);
			}
			return true;
		}
		void NewLine(int start, ref float x, TextGenerationSettings settings)
		{
			x = 0f;
			lineList.Add(new UILineInfo { startCharIdx = start, height = settings.fontSize, topY = -lineList.Count * lineHeight });
		}
		public UICharInfo[] GetCharactersArray() { return chars.ToArray(); }
		public UILineInfo[] GetLinesArray() { return lineList.ToArray(); }
		public float GetPreferredWidth(string str, TextGenerationSettings settings) { Populate(str, settings); return width; }
		public float GetPreferredHeight(string str, TextGenerationSettings settings) { Populate(str, settings); return height; }
	}
}
