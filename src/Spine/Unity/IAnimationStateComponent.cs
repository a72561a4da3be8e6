/*
 * Contract for components that expose an AnimationState through a read-only property.
 */
using UnityEngine;
using Spine;

namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

}
