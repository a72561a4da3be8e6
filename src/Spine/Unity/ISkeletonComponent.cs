/*
 * Contract exposing a skeleton data asset and a Skeleton, both read-only.
 */
using UnityEngine;
using Spine;

namespace Spine.Unity {
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

}
