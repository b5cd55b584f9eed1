// Stands in for Unity's small helpers: ColorUtility, RectTransformUtility, JsonUtility (the fields Unity serializes),
// Matrix4x4, RectOffset, TextAnchor, GUIUtility's clipboard, and the drawing calls (Graphics, GL) that have nothing to draw on here.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public static class ColorUtility
	{
		static readonly (string name, Color color)[] named = { ("red", Color.red), ("cyan", Color.cyan), ("blue", new Color(0f, 0f, 1f)), ("darkblue", new Color(0f, 0f, 0.627f)),
			("lightblue", new Color(0.678f, 0.847f, 0.902f)), ("purple", new Color(0.502f, 0f, 0.502f)), ("yellow", new Color(1f, 1f, 0f)), ("lime", Color.green),
			("fuchsia", Color.magenta), ("white", Color.white), ("silver", new Color(0.753f, 0.753f, 0.753f)), ("grey", new Color(0.502f, 0.502f, 0.502f)),
			("black", Color.black), ("orange", new Color(1f, 0.647f, 0f)), ("brown", new Color(0.647f, 0.165f, 0.165f)), ("maroon", new Color(0.502f, 0f, 0f)),
			("green", new Color(0f, 0.502f, 0f)), ("olive", new Color(0.502f, 0.502f, 0f)), ("navy", new Color(0f, 0f, 0.502f)), ("teal", new Color(0f, 0.502f, 0.502f)),
			("aqua", Color.cyan), ("magenta", Color.magenta) };

		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			if (htmlString[0] != '#')
			{
				var hit = named.FirstOrDefault(n => n.name == htmlString.ToLowerInvariant());
				if (hit.name == null) return false;
				color = hit.color;
				return true;
			}
			var hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
			if (hex.Length != 6 && hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
			if (hex.Length == 6) v = v << 8 | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
		public static string ToHtmlStringRGB(Color color) { Color32 c = color; return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b); }
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }
		/// <summary>
		/// This stub always returns true, while Unity casts a ray and returns false when the ray
		/// misses the rect's plane.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			var world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, (rect.position - cam.transform.position).magnitude));
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) { return ToNode(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint }); }
		/// <summary>
		/// This stub also parses top-level arrays and primitives, while Unity's FromJson only
		/// accepts a JSON object.
		/// </summary>
		public static T FromJson<T>(string json) { return (T)FromNode(JsonNode.Parse(json), typeof(T)); }
		public static object FromJson(string json, Type type) { return FromNode(JsonNode.Parse(json), type); }

		static JsonNode ToNode(object value)
		{
			switch (value)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case Enum e: return JsonValue.Create(Convert.ToInt64(e));
				case IList list: return new JsonArray(list.Cast<object>().Select(ToNode).ToArray());
			}
			if (value.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			var o = new JsonObject();
			foreach (var f in Serialization.Fields(value.GetType())) o[f.Name] = ToNode(f.GetValue(value));
			return o;
		}

		static object FromNode(JsonNode node, Type type)
		{
			if (node == null) return null;
			if (type == typeof(string)) return node.GetValue<string>();
			if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
			if (type == typeof(bool)) return node.GetValue<bool>();
			if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				var items = node.AsArray();
				var arr = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(FromNode(items[i], type.GetElementType()), i);
				return arr;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in node.AsArray()) list.Add(FromNode(item, type.GetGenericArguments()[0]));
				return list;
			}
			var obj = Activator.CreateInstance(type, true);
			var json = node.AsObject();
			foreach (var f in Serialization.Fields(type))
				if (json.TryGetPropertyValue(f.Name, out var v)) f.SetValue(obj, FromNode(v, f.FieldType));
			return obj;
		}
	}

	public struct Matrix4x4
	{
		Quaternion r;
		Vector3 t, s;
		bool set;
		/// <summary>
		/// A default matrix in this stub leaves every point unchanged, unlike Unity, where a
		/// default Matrix4x4 is all zeros and only identity leaves points as they are.
		/// </summary>
		public static Matrix4x4 identity { get { return new Matrix4x4(); } }
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 scale) { t = pos; r = q; s = scale; set = true; }
		public Vector3 MultiplyPoint3x4(Vector3 p) { return set ? t + r * Vector3.Scale(s, p) : p; }
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
		/// <summary>
		/// The body is empty in this stub, while Unity draws the mesh at once.
		/// </summary>
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
	}

	public static class GL
	{
		/// <summary>
		/// The body is empty in this stub, while Unity clears the active render target.
		/// </summary>
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
	}
}
