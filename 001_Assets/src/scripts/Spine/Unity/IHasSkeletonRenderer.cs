/*
 * Exposes a SkeletonRenderer through a single read-only property.
 */
using UnityEngine;

namespace Spine.Unity {
	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
