// Stands in for the Unity player's frame loop. Public hooks: RunFrame (the Player and tests drive it), and the Update and
// LateUpdate events other stand-ins (UniRx, DOTween) subscribe to.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static event Action Update;
		public static event Action LateUpdate;

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			SceneManagement.SceneManager.RunPendingLoads();
			var all = Engine.behaviours.ToArray();
			foreach (var b in all)
				if (!b.started && b.isActiveAndEnabled) Engine.Start(b);
			foreach (var b in all)
				if (b.started && b.isActiveAndEnabled) Engine.Send(b, "Update");
			Update?.Invoke();
			Coroutines.Resume(false);
			foreach (var b in Engine.behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Engine.Send(b, "LateUpdate");
			LateUpdate?.Invoke();
			Coroutines.Resume(true);
			Engine.RunDestroys();
		}
	}
}
