// Stands in for the skeletal animation runtime: animation names come from the skeleton JSON, tracks hold entries, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Spine {
	public class Skeleton { }
	public class AtlasPage { }

	public class ExposedList<T> {
		public T[] Items;
	}

	public class Animation {
		public string name;
		public string Name => name;
	}

	public class SkeletonData {
		public ExposedList<Animation> Animations = new ExposedList<Animation>();
	}

	public class AnimationStateData {
		public SkeletonData SkeletonData;
	}

	public class TrackEntry {
		public Animation Animation;
		public bool Loop;
		public float Delay;
		public TrackEntry Next;
	}

	public class AnimationState {
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
		public AnimationStateData Data;

		public AnimationState (AnimationStateData data) {
			Data = data;
		}

		public TrackEntry GetCurrent (int trackIndex) {
			return tracks.GetValueOrDefault(trackIndex);
		}

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			return tracks[trackIndex] = Entry(animationName, loop, 0);
		}

		/// <summary>
		/// The delay is stored as given; Spine adds the previous entry's duration when the delay is
		/// zero or less.
		/// </summary>
		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay) {
			TrackEntry entry = Entry(animationName, loop, delay), last = GetCurrent(trackIndex);
			if (last == null) return tracks[trackIndex] = entry;
			while (last.Next != null) last = last.Next;
			return last.Next = entry;
		}

		TrackEntry Entry (string animationName, bool loop, float delay) {
			Animation animation = Array.Find(Data.SkeletonData.Animations.Items, a => a.name == animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return new TrackEntry { Animation = animation, Loop = loop, Delay = delay };
		}
	}
}

namespace Spine.Unity {
	public class AtlasAsset : ScriptableObject {
		public string atlasFile;
		public Material[] materials;
	}

	public class SkeletonDataAsset : ScriptableObject {
		public AtlasAsset[] atlasAssets;
		public float scale;
		public string skeletonJSON;

		/// <summary>
		/// Only animation names are read here, and the JSON is parsed anew on each call. Spine also
		/// reads bones, slots, skins and timelines, and caches the result.
		/// </summary>
		public SkeletonData GetSkeletonData () {
			var names = new List<Animation>();
			using (JsonDocument doc = JsonDocument.Parse(skeletonJSON))
				if (doc.RootElement.TryGetProperty("animations", out JsonElement animations))
					foreach (JsonProperty p in animations.EnumerateObject())
						names.Add(new Animation { name = p.Name });
			var data = new SkeletonData();
			data.Animations.Items = names.ToArray();
			return data;
		}
	}

	public class SkeletonRenderer : MonoBehaviour {
		public SkeletonDataAsset skeletonDataAsset;
		public AnimationState AnimationState { get; private set; }

		public void Initialize (bool overwrite) {
			if (AnimationState != null && !overwrite) return;
			AnimationState = new AnimationState(new AnimationStateData { SkeletonData = skeletonDataAsset.GetSkeletonData() });
		}
	}

	public class SkeletonAnimation : SkeletonRenderer { }

	public class SkeletonGraphic : SkeletonRenderer {
		public string startingAnimation;
	}
}

namespace Spine.Unity.Modules {
	// Only named by a using directive in the game code.
	class Unused { }
}
