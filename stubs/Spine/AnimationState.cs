// Stands in for spine-csharp's AnimationState, AnimationStateData and TrackEntry: tracks of entries whose time advances
// by Update(delta); queued entries start after their delay; Apply raises Start, Complete, End and the animations' events.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; }
		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		static readonly Animation EmptyAnimation = new Animation("<empty>", 0);
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<Action> queue = new List<Action>();
		bool draining;

		public event TrackEntryDelegate Start, End, Complete;
		public event TrackEntryEventDelegate Event;

		public AnimationStateData Data { get; }
		public float TimeScale { get; set; } = 1;

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, Find(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			var current = Expand(trackIndex);
			if (current != null)
			{
				current.next = null;
				if (current.nextTrackLast == -1)
				{
					tracks[trackIndex] = current.mixingFrom;
					Queue(current, End, current.OnEnd);
					current = current.mixingFrom;
				}
			}
			var entry = new TrackEntry(trackIndex, animation, loop);
			SetCurrent(trackIndex, entry);
			Drain();
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			return AddAnimation(trackIndex, Find(animationName), loop, delay);
		}

		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			var last = Expand(trackIndex);
			while (last != null && last.next != null) last = last.next;
			var entry = new TrackEntry(trackIndex, animation, loop);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				Drain();
			}
			else
			{
				last.next = entry;
				if (delay <= 0)
				{
					float duration = last.AnimationEnd - last.AnimationStart;
					if (duration != 0)
						delay += (last.Loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime));
					else
						delay = last.TrackTime;
				}
			}
			entry.Delay = delay;
			return entry;
		}

		public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
		{
			var entry = SetAnimation(trackIndex, EmptyAnimation, false);
			entry.MixDuration = mixDuration;
			entry.TrackEnd = mixDuration;
			return entry;
		}

		public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
		{
			if (delay <= 0) delay -= mixDuration;
			var entry = AddAnimation(trackIndex, EmptyAnimation, false, delay);
			entry.MixDuration = mixDuration;
			entry.TrackEnd = mixDuration;
			return entry;
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				var current = tracks[i];
				if (current == null) continue;
				current.AnimationLast = current.nextAnimationLast;
				current.TrackLast = current.nextTrackLast;
				float currentDelta = delta * current.TimeScale;
				if (current.Delay > 0)
				{
					current.Delay -= currentDelta;
					if (current.Delay > 0) continue;
					currentDelta = -current.Delay;
					current.Delay = 0;
				}
				var next = current.next;
				if (next != null)
				{
					float nextTime = current.TrackLast - next.Delay;
					if (nextTime >= 0)
					{
						next.Delay = 0;
						next.TrackTime = current.TimeScale == 0 ? 0 : (nextTime / current.TimeScale + delta) * next.TimeScale;
						current.TrackTime += currentDelta;
						SetCurrent(i, next);
						next.MixTime += delta;
						continue;
					}
				}
				else if (current.TrackLast >= current.TrackEnd && current.mixingFrom == null)
				{
					tracks[i] = null;
					Queue(current, End, current.OnEnd);
					continue;
				}
				var from = current.mixingFrom;
				if (from != null)
				{
					if (current.MixTime > 0 && current.MixTime >= current.MixDuration)
					{
						current.mixingFrom = null;
						Queue(from, End, from.OnEnd);
					}
					else
					{
						from.TrackTime += delta * from.TimeScale;
						current.MixTime += delta;
					}
				}
				current.TrackTime += currentDelta;
			}
			Drain();
		}

		public bool Apply(Skeleton skeleton)
		{
			bool applied = false;
			foreach (var current in tracks.ToArray())
			{
				if (current == null || current.Delay > 0) continue;
				applied = true;
				float animationTime = current.AnimationTime;
				var fired = new List<Event>();
				current.Animation.FireEvents(current.AnimationLast, animationTime, current.Loop, fired);
				float duration = current.AnimationEnd - current.AnimationStart;
				float trackLastWrapped = duration == 0 ? 0 : current.TrackLast % duration;
				int e = 0;
				for (; e < fired.Count && fired[e].Time >= trackLastWrapped; e++)
					if (fired[e].Time <= current.AnimationEnd) QueueEvent(current, fired[e]);
				bool complete = current.Loop
					? duration == 0 || trackLastWrapped > current.TrackTime % duration
					: animationTime >= current.AnimationEnd && current.AnimationLast < current.AnimationEnd;
				if (complete) Queue(current, Complete, current.OnComplete);
				for (; e < fired.Count; e++)
					if (fired[e].Time >= current.AnimationStart) QueueEvent(current, fired[e]);
				current.nextAnimationLast = animationTime;
				current.nextTrackLast = current.TrackTime;
			}
			Drain();
			return applied;
		}

		Animation Find(string animationName)
		{
			var animation = Data.SkeletonData.FindAnimation(animationName);
			// the art of a blank skeleton is absent: it plays the animation the code names, for no time
			if (animation == null && Data.SkeletonData.blank) return new Animation(animationName, 0);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
			return animation;
		}

		TrackEntry Expand(int index)
		{
			while (tracks.Count <= index) tracks.Add(null);
			return tracks[index];
		}

		void SetCurrent(int index, TrackEntry current)
		{
			var from = Expand(index);
			tracks[index] = current;
			if (from != null)
			{
				current.mixingFrom = from;
				current.MixTime = 0;
			}
			Queue(current, Start, current.OnStart);
		}

		void Queue(TrackEntry entry, TrackEntryDelegate stateListener, Action<TrackEntry> entryListener)
		{
			queue.Add(() =>
			{
				entryListener(entry);
				stateListener?.Invoke(entry);
			});
		}

		void QueueEvent(TrackEntry entry, Event e)
		{
			queue.Add(() =>
			{
				entry.OnEvent(e);
				Event?.Invoke(entry, e);
			});
		}

		void Drain()
		{
			if (draining) return;
			draining = true;
			for (int i = 0; i < queue.Count; i++) queue[i]();
			queue.Clear();
			draining = false;
		}
	}

	public class TrackEntry
	{
		internal TrackEntry next;
		internal float nextTrackLast = -1, nextAnimationLast = -1;
		public TrackEntry mixingFrom;

		public event AnimationState.TrackEntryDelegate Start, End, Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		public int TrackIndex { get; }
		public Animation Animation { get; }
		public bool Loop { get; set; }
		public float Delay { get; set; }
		public float TrackTime { get; set; }
		public float TrackLast { get; internal set; } = -1;
		public float TrackEnd { get; set; } = float.MaxValue;
		public float AnimationStart { get; set; }
		public float AnimationEnd { get; set; }
		public float AnimationLast { get; internal set; } = -1;
		public float TimeScale { get; set; } = 1;
		public float MixDuration { get; set; }
		public float MixTime { get; set; }

		public float AnimationTime
		{
			get
			{
				if (!Loop) return Math.Min(TrackTime + AnimationStart, AnimationEnd);
				float duration = AnimationEnd - AnimationStart;
				return duration == 0 ? AnimationStart : TrackTime % duration + AnimationStart;
			}
		}

		internal TrackEntry(int trackIndex, Animation animation, bool loop)
		{
			TrackIndex = trackIndex;
			Animation = animation;
			Loop = loop;
			AnimationEnd = animation.Duration;
		}

		internal void OnStart(TrackEntry entry) { Start?.Invoke(entry); }
		internal void OnEnd(TrackEntry entry) { End?.Invoke(entry); }
		internal void OnComplete(TrackEntry entry) { Complete?.Invoke(entry); }
		internal void OnEvent(Event e) { Event?.Invoke(this, e); }
	}
}
