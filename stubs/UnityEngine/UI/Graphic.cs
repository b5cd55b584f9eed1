// Stands in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Image, RawImage and Text, which keep their state (colour,
// sprite, fill, texture, text); a graphic builds its mesh when enabled; Text measures itself with TextGenerator.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		/// <summary>
		/// The base mainTexture is null in this stub, while Unity's Graphic gives its default white
		/// texture.
		/// </summary>
		public virtual Texture mainTexture { get { return null; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Rect GetPixelAdjustedRect() { return rectTransform.rect; }
		/// <summary>
		/// Enabling builds the mesh at once here, while Unity only marks the graphic dirty and
		/// rebuilds it during the canvas update.
		/// </summary>
		protected override void OnEnable() { UpdateGeometry(); }
		protected virtual void UpdateGeometry() { OnPopulateMesh(new VertexHelper()); }
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public enum OriginHorizontal { Left, Right }

		float fill = 1f;
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public int fillOrigin { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public override Texture mainTexture { get { return texture; } }
	}

	public class Text : MaskableGraphic
	{
		string value = "";
		public virtual string text { get { return value; } set { this.value = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public HorizontalWrapMode horizontalOverflow { get; set; }

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { fontSize = fontSize, lineSpacing = lineSpacing, horizontalOverflow = horizontalOverflow, generationExtents = extents };
		}
		public TextGenerator cachedTextGenerator
		{
			// A new generator is made and filled on every read, while Unity keeps one cached
			// generator per Text.
			get { var g = new TextGenerator(); g.Populate(text, GetGenerationSettings(rectTransform.rect.size)); return g; }
		}
		public virtual float preferredWidth { get { return new TextGenerator().GetPreferredWidth(text, GetGenerationSettings(Vector2.zero)); } }
		public virtual float preferredHeight { get { return new TextGenerator().GetPreferredHeight(text, GetGenerationSettings(new Vector2(rectTransform.rect.width, 0f))); } }
	}
}
