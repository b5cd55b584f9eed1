/*
 * Minimal contract: any implementer provides a parameterless Update method.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
