/*
 * Gives access to an ISkeletonComponent through one read-only property.
 */
using UnityEngine;

namespace Spine.Unity {
	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}
}
