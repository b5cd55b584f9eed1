/*
 * Two mix directions, In (0) and Out (1), implicitly numbered.
 */
namespace Spine {
	public enum MixDirection {
		In,
		Out
	}
}
