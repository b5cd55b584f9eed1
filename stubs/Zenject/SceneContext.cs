// Stands in for Zenject's SceneContext (with its kernel): when the scene's objects awake it runs the scene's installers and
// injects every component of the scene; the bound IInitializable ones run at its Start, the IDisposable ones at its OnDestroy.
using System;
using System.Linq;
using UnityEngine;

namespace Zenject
{
	public class SceneContext : MonoBehaviour
	{
		readonly DiContainer container = new DiContainer();
		IInitializable[] initializables;
		IDisposable[] disposables;

		void Awake()
		{
			var components = Engine.SceneObjects().Where(g => !g.transform.root.gameObject.dontDestroyOnLoad).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();
			// Runs every installer in the scene; Zenject runs only those the SceneContext lists.
			foreach (var installer in components.OfType<MonoInstaller>())
			{
				container.Inject(installer);
				installer.InstallBindings();
			}
			foreach (var component in components.Where(c => !(c is MonoInstaller))) container.Inject(component);
			initializables = container.ResolveAll(typeof(IInitializable)).Cast<IInitializable>().ToArray();
			disposables = container.ResolveAll(typeof(IDisposable)).Cast<IDisposable>().ToArray();
		}

		void Start()
		{
			foreach (var i in initializables) i.Initialize();
		}

		void OnDestroy()
		{
			foreach (var d in disposables) d.Dispose();
		}
	}
}
