// Stands in for spine-csharp's setup data: SkeletonData, BoneData, SlotData, Skin, EventData, Animation, ExposedList.
// An animation keeps its duration and its event keys (bone and slot timelines are not applied: nothing is drawn).
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// ExposedList is a List&lt;T&gt; here, with no Items array; spine-csharp's ExposedList is not
	/// a List&lt;T&gt; and keeps its elements in a public Items array.
	/// </summary>
	public class ExposedList<T> : List<T> { }

	public class SkeletonData
	{
		public ExposedList<BoneData> Bones { get; } = new ExposedList<BoneData>();
		public ExposedList<SlotData> Slots { get; } = new ExposedList<SlotData>();
		public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
		public ExposedList<EventData> Events { get; } = new ExposedList<EventData>();
		public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

		/// <summary>
		/// A null name gives null here, or a bone whose name is null, where spine-csharp's FindBone
		/// throws ArgumentNullException.
		/// </summary>
		public BoneData FindBone(string boneName) { return Bones.Find(b => b.Name == boneName); }
		public Skin FindSkin(string skinName) { return Skins.Find(s => s.Name == skinName); }
		public EventData FindEvent(string eventDataName) { return Events.Find(e => e.Name == eventDataName); }
		internal bool blank;

		// A blank skeleton (absent art) holds, as the real one does, each animation the code asks for: an empty one.
		public Animation FindAnimation(string animationName)
		{
			var found = Animations.Find(a => a.Name == animationName);
			if (found == null && blank) Animations.Add(found = new Animation(animationName, 0f));
			return found;
		}
	}

	public class BoneData
	{
		public int Index { get; }
		public string Name { get; }
		public BoneData Parent { get; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;

		public BoneData(int index, string name, BoneData parent) { Index = index; Name = name; Parent = parent; }
	}

	public class SlotData
	{
		public string Name { get; }
		public BoneData BoneData { get; }
		public string AttachmentName { get; set; }

		public SlotData(string name, BoneData boneData) { Name = name; BoneData = boneData; }
	}

	public class Skin
	{
		public string Name { get; }
		public Skin(string name) { Name = name; }
	}

	public class EventData
	{
		public string Name { get; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; }
		public float Time { get; }
		public int intValue;
		public float floatValue;
		public string stringValue;

		public Event(float time, EventData data) { Time = time; Data = data; }
	}

	public class Animation
	{
		public string Name { get; }
		public float Duration { get; set; }
		internal readonly List<Event> events = new List<Event>();

		public Animation(string name, float duration) { Name = name; Duration = duration; }

		internal void FireEvents(float lastTime, float time, bool loop, List<Event> fired)
		{
			if (loop && Duration != 0)
			{
				time %= Duration;
				if (lastTime > 0) lastTime %= Duration;
			}
			if (lastTime > time)
			{
				FireEvents(lastTime, int.MaxValue, false, fired);
				lastTime = -1;
			}
			foreach (var e in events)
				if (e.Time > lastTime && e.Time <= time) fired.Add(e);
		}
	}
}
