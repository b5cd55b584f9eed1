// Stands in for UniRx's MainThreadDispatcher: the hidden object that runs UniRx's coroutines on the frame loop.
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;

		static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MainThreadDispatcher>();
				}
				return instance;
			}
		}

		internal static new Coroutine StartCoroutine(IEnumerator routine) { return ((MonoBehaviour)Instance).StartCoroutine(routine); }
		internal static new void StopCoroutine(Coroutine routine) { ((MonoBehaviour)Instance).StopCoroutine(routine); }
	}
}
