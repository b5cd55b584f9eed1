// Stands in for UnityEngine.Animator and its state info, StateMachineBehaviour, AnimationCurve and Keyframe.
// The controllers are absent (an Animator holds a blank one, without clips): the Animator keeps its parameters and the state it was told to play, whose
// normalized time runs one unit per second of (speed-scaled) play, so a state lasts 1 / speed seconds.
// An Animator given state behaviours enters a state when enabled, and their OnStateExit runs as it ends.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int nameHash, tagHash;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { return Animator.StringToHash(name) == nameHash || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == nameHash; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		/// <summary>
		/// Triggers stay set until ResetTrigger, because no transition consumes them as Unity's
		/// would.
		/// </summary>
		readonly HashSet<int> triggers = new HashSet<int>();
		[System.NonSerialized] AnimatorStateInfo state;
		[System.NonSerialized] bool subscribed, inState;
		// the behaviours the absent controller holds on its state (the Player's table names them for a prefab's Animator)
		internal List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		/// <summary>
		/// Any name is stored and read back here; Unity logs a warning when the controller has no
		/// parameter of that name and type.
		/// </summary>
		public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return floats.TryGetValue(id, out var v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return ints.TryGetValue(id, out var v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return bools.TryGetValue(id, out var v) && v; }
		public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
		public void SetTrigger(int id) { triggers.Add(id); }
		public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { triggers.Remove(id); }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1)), layer, normalizedTime); }
		/// <summary>
		/// layer is ignored and a single state is kept; Unity plays per layer, and with -1 it picks
		/// the first layer holding the state.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			state = new AnimatorStateInfo { nameHash = stateNameHash, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime };
			if (!subscribed) { subscribed = true; PlayerLoop.Update += Advance; }
		}

		void Advance()
		{
			if (destroyed) { PlayerLoop.Update -= Advance; return; }
			if (isActiveAndEnabled) Update(Time.deltaTime);
		}

		// An Animator with behaviours enters its state as it is enabled; the state's exit runs their OnStateExit.
		internal void Enter()
		{
			if (behaviours.Count == 0) return;
			state = new AnimatorStateInfo();
			inState = true;
			if (!subscribed) { subscribed = true; PlayerLoop.Update += Advance; }
		}

		public void Update(float deltaTime)
		{
			state.normalizedTime += deltaTime * speed;
			if (!inState || state.normalizedTime < 1f) return;
			inState = false;
			foreach (var behaviour in behaviours) behaviour.OnStateExit(this, state, 0);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var info = state;
			info.length = speed == 0f ? float.PositiveInfinity : 1f / Mathf.Abs(speed);
			return info;
		}
		/// <summary>
		/// Always empty here; Unity returns the controller's behaviours of type T.
		/// </summary>
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			var last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}
	}
}
