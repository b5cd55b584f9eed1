// Stands in for Zenject's IInitializable: the scene's context calls Initialize on each bound one at its Start.
namespace Zenject
{
	public interface IInitializable
	{
		void Initialize();
	}
}
