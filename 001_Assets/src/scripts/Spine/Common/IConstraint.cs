/*
 * Constraint contract: an IUpdatable that also reports an integer Order.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
