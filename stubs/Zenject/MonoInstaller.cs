// Stands in for Zenject's MonoInstaller and MonoInstaller<T>: a scene component whose InstallBindings the scene's context runs.
using UnityEngine;

namespace Zenject
{
	public class MonoInstaller : MonoBehaviour
	{
		[Inject] protected DiContainer Container { get; set; }

		public virtual void InstallBindings() { }
	}

	public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }
}
