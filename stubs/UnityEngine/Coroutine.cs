// Stands in for Unity's coroutines: Coroutine, the yield instructions, and the scheduler that resumes them on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// This starts true here, so a yielded AsyncOperation resumes its coroutine on the next
		/// frame, whereas in Unity isDone turns true only when the operation finishes.
		/// </summary>
		public bool isDone { get; internal set; } = true;
	}

	static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, object which)
		{
			foreach (var co in running.ToArray())
				if (co.owner == (object)owner && (co == which || co.routine == which)) Finish(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in running.ToArray())
				if (co.owner == (object)owner) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			var w = co.waitingFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= co.yieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime;
			if (w is Coroutine c) return c.done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (var co in running.ToArray())
				if (!co.done && Ready(co, endOfFrame)) Step(co);
		}

		static void Step(Coroutine co)
		{
			co.waitingFor = null;
			while (co.stack.Count > 0)
			{
				if (co.done) return;
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (!more) { co.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine c && c.done) continue;
				co.waitingFor = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
				return;
			}
			Finish(co);
		}
	}
}
