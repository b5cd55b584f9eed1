// Stands in for spine-csharp's SkeletonJson: reads a Spine JSON export's bones, slots, skins, events and animations
// (an animation's duration is its last key's time; its event keys are kept).
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Spine
{
	public class SkeletonJson
	{
		public float Scale { get; set; } = 1;

		public SkeletonData ReadSkeletonData(TextReader reader)
		{
			using var doc = JsonDocument.Parse(reader.ReadToEnd());
			var root = doc.RootElement;
			var data = new SkeletonData();
			if (root.TryGetProperty("bones", out var bones))
				foreach (var b in bones.EnumerateArray())
					data.Bones.Add(new BoneData(data.Bones.Count, b.GetProperty("name").GetString(), b.TryGetProperty("parent", out var p) ? data.FindBone(p.GetString()) : null)
					{
						X = Get(b, "x", 0) * Scale, Y = Get(b, "y", 0) * Scale, Rotation = Get(b, "rotation", 0), ScaleX = Get(b, "scaleX", 1), ScaleY = Get(b, "scaleY", 1)
					});
			if (root.TryGetProperty("slots", out var slots))
				foreach (var s in slots.EnumerateArray())
					data.Slots.Add(new SlotData(s.GetProperty("name").GetString(), data.FindBone(s.GetProperty("bone").GetString()))
					{
						AttachmentName = s.TryGetProperty("attachment", out var a) ? a.GetString() : null
					});
			if (root.TryGetProperty("skins", out var skins))
			{
				// Only each skin's name is read, from either an array or an object of skins;
				// spine-csharp also reads each skin's attachments.
				var names = skins.ValueKind == JsonValueKind.Array ? skins.EnumerateArray().Select(s => s.GetProperty("name").GetString()) : skins.EnumerateObject().Select(s => s.Name);
				foreach (var name in names) data.Skins.Add(new Skin(name));
			}
			if (root.TryGetProperty("events", out var events))
				foreach (var e in events.EnumerateObject())
					data.Events.Add(new EventData(e.Name) { Int = (int)Get(e.Value, "int", 0), Float = Get(e.Value, "float", 0), String = e.Value.TryGetProperty("string", out var str) ? str.GetString() : "" });
			if (root.TryGetProperty("animations", out var animations))
				foreach (var a in animations.EnumerateObject())
				{
					// The duration is the largest numeric "time" found anywhere under the
					// animation, so event keys count too. Only event keys are kept, whereas
					// spine-csharp builds a timeline for every kind of key.
					var animation = new Animation(a.Name, LastTime(a.Value));
					if (a.Value.TryGetProperty("events", out var keys))
						foreach (var k in keys.EnumerateArray())
						{
							var eventData = data.FindEvent(k.GetProperty("name").GetString());
							animation.events.Add(new Event(Get(k, "time", 0), eventData)
							{
								intValue = (int)Get(k, "int", eventData.Int), floatValue = Get(k, "float", eventData.Float),
								stringValue = k.TryGetProperty("string", out var str) ? str.GetString() : eventData.String
							});
						}
					animation.events.Sort((x, y) => x.Time.CompareTo(y.Time));
					data.Animations.Add(animation);
				}
			return data;
		}

		static float Get(JsonElement e, string name, float defaultValue)
		{
			return e.TryGetProperty(name, out var v) ? v.GetSingle() : defaultValue;
		}

		static float LastTime(JsonElement e)
		{
			float last = 0;
			if (e.ValueKind == JsonValueKind.Object)
				foreach (var p in e.EnumerateObject())
					last = System.Math.Max(last, p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : LastTime(p.Value));
			else if (e.ValueKind == JsonValueKind.Array)
				foreach (var v in e.EnumerateArray()) last = System.Math.Max(last, LastTime(v));
			return last;
		}
	}
}
