/*
 * Two position modes, Fixed (0) and Percent (1), implicitly numbered.
 */
namespace Spine {
	public enum PositionMode {
		Fixed,
		Percent
	}
}
