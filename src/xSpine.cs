/*
 * Builds Spine skeletons at runtime from an .atlas file, a .json file and png textures read from a
 * folder, and queues animations on them. The UI loaders return a SkeletonGraphic with one texture
 * and scale 1. The world loaders return a SkeletonAnimation with up to three textures and scale
 * 0.01. Both copy a prefab from Resources and read an optional playlist string. setAnimation
 * replays a clip on an existing SkeletonAnimation.
 */
using UnityEngine;

using Spine;
using Spine.Unity.Modules;
using Spine.Unity;

public class xSpine : MonoBehaviour
{
	/// <summary>
	/// Does nothing if the GameObject has no SkeletonAnimation.
	/// </summary>
	public static void setAnimation(GameObject ani, string name = "", int loop_count = 1)
	{
		SkeletonAnimation _ani = ani.GetComponent<SkeletonAnimation>();
		if(_ani != null)
			setAnimation(_ani, name, loop_count);
	}
	/// <summary>
	/// loop_count of 0 or less loops forever, 1 plays once, and n plays n times back to back. For
	/// example, 3 sets one play and queues two more.
	/// </summary>
	public static void setAnimation(SkeletonAnimation ani, string name = "", int loop_count = 1)
	{
		// An empty name falls back to the first animation in the skeleton data.
		if(name.Length < 1)
			name = ani.AnimationState.Data.SkeletonData.Animations.Items[0].name;

		if(loop_count <= 0) {
			ani.AnimationState.SetAnimation(0, name, true);
		}else{
			ani.AnimationState.SetAnimation(0, name, false);
			if(loop_count > 1) {
				for(int i=1; i<loop_count; i++) {
					ani.AnimationState.AddAnimation(0, name, false, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Uses the "Spine/Skeleton" shader.
	/// </summary>
	public static SkeletonGraphic LoadSpineObjectUI(string folder_path, string spr_name, string ani_name = "")
	{
		return LoadSpineObjectUI(folder_path, spr_name, "Spine/Skeleton", ani_name);
	}

	public static SkeletonGraphic LoadSpineObjectUI(string folder_path, string spr_name, string shader_path, string ani_name = "")
	{
		// Adds a trailing slash so the file names below join correctly onto folder_path.
		if(!folder_path.EndsWith("/"))
			folder_path += "/";

		string path = "";
		string atlas = string.Empty;
		string json = string.Empty;
		Texture2D tex = null;
		
		// All three files share spr_name as their base name. An empty atlas or json string, or a
		// null texture, returns null before any asset or object is created.
		path = folder_path + spr_name + ".atlas";
		atlas = xUtil.ReadStringFromFile(path);
		if(atlas == string.Empty)
			return null;
		
		path = folder_path + spr_name + ".json";
		json = xUtil.ReadStringFromFile(path);
		if(json == string.Empty)
			return null;

		path = folder_path + spr_name + ".png";
		tex = xUtil.LoadTexture2D(path);
		if(tex == null)
			return null;

		tex.name = spr_name;

		// Each call builds a new atlas asset and skeleton data asset in memory, with one material
		// that holds the loaded texture.
		AtlasAsset atlasAsset = ScriptableObject.CreateInstance<AtlasAsset>();
		SkeletonDataAsset skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		Material[] m = new Material[1];
		m[0] = new Material(Shader.Find(shader_path));
		m[0].mainTexture = tex;

		atlasAsset.materials = m;
		atlasAsset.atlasFile = atlas;
		skeletonDataAsset.atlasAssets = new AtlasAsset[]{atlasAsset};
		skeletonDataAsset.skeletonJSON = json;
		skeletonDataAsset.scale = 1.0f;

		// The Resources prefab must carry a SkeletonGraphic, which takes the new data and is
		// initialized right away.
		GameObject obj = Resources.Load("baseSpineObjectUI") as GameObject;
		GameObject newObj = Instantiate(obj, Vector3.zero, Quaternion.identity);
		newObj.name = spr_name;
		newObj.transform.localPosition = Vector3.zero;
		
		SkeletonGraphic skeletonGraphic = newObj.transform.GetComponent<SkeletonGraphic>();
		skeletonGraphic.skeletonDataAsset = skeletonDataAsset;
		skeletonGraphic.Initialize(true);
		
		// Without ani_name, the first animation in the skeleton data plays once.
		if((ani_name == string.Empty) || (ani_name.Length < 1)) {
			skeletonGraphic.AnimationState.SetAnimation(0, skeletonGraphic.AnimationState.Data.SkeletonData.Animations.Items[0].Name, false);
		}else if(ani_name.Length > 0) {
			// ani_name is a comma-separated list of entries, each written name or name:count. For
			// "idle:2,walk:0", idle is set to play once and queued once more, then walk is queued
			// to loop. A count that fails to parse becomes 0 and so loops.
			string[] subs = ani_name.Split(',');

			for(int i=0; i<subs.Length; i++) {
				string[] sub = subs[i].Split(':');
				int cnt = 1;
				if(sub.Length == 2) {
					int.TryParse(sub[1], out cnt);
				}

				if(i == 0) {
					// Only the UI loader also records the first entry as startingAnimation.
					skeletonGraphic.startingAnimation = sub[0];
					skeletonGraphic.AnimationState.SetAnimation(0, sub[0], cnt==0);
				}else{
					skeletonGraphic.AnimationState.AddAnimation(0, sub[0], cnt==0, 0f);
				}

				if(cnt > 1) {
					for(int k=1; k<cnt; k++)
						skeletonGraphic.AnimationState.AddAnimation(0, sub[0], false, 0f);
				}
			}
		}
		return skeletonGraphic;
	}

	public static SkeletonAnimation LoadSpineObject(string folder_path, string spr_name, string ani_name = "")
	{
		return LoadSpineObject(folder_path, spr_name, "Spine/Skeleton", ani_name);
	}

	public static SkeletonAnimation LoadSpineObject(string folder_path, string spr_name, string shader_path, string ani_name = "")
	{
		if(!folder_path.EndsWith("/"))
			folder_path += "/";

		string path = "";
		string atlas = string.Empty;
		string json = string.Empty;
		Texture2D tex = null;
		Texture2D tex2 = null;
		Texture2D tex3 = null;

		path = folder_path + spr_name + ".atlas";
		atlas = xUtil.ReadStringFromFile(path);
		if(atlas == string.Empty)
			return null;
		
		path = folder_path + spr_name + ".json";
		json = xUtil.ReadStringFromFile(path);
		if(json == string.Empty)
			return null;

		int spine_cnt = 0;

		// Only spr_name.png is required. spr_name2.png and spr_name3.png are optional extra pages,
		// and spine_cnt counts the pages that loaded.
		path = folder_path + spr_name + ".png";
		tex = xUtil.LoadTexture2D(path);
		if(tex == null)
			return null;
		tex.name = spr_name;
		spine_cnt = 1;

		path = folder_path + spr_name + "2.png";
		tex2 = xUtil.LoadTexture2D(path);
		if(tex2 != null) {
			tex2.name = spr_name + "2";
			spine_cnt++;
		}

		path = folder_path + spr_name + "3.png";
		tex3 = xUtil.LoadTexture2D(path);
		if(tex3 != null) {
			tex3.name = spr_name + "3";
			spine_cnt++;
		}

		AtlasAsset atlasAsset = ScriptableObject.CreateInstance<AtlasAsset>();
		SkeletonDataAsset skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		Material[] m = new Material[spine_cnt];
		for(int i=0; i<spine_cnt; i++) {
			m[i] = new Material(Shader.Find(shader_path));
			if(i == 0) {
				m[0].mainTexture = tex;
			}else if(i == 1) {
				// If only the third page loads, spine_cnt is 2 and material 1 takes tex3, so the
				// materials have no gaps.
				m[1].mainTexture = tex2 != null? tex2: tex3;
			}else if(i == 2) {
				m[2].mainTexture = tex3;
			}
		}

		atlasAsset.materials = m;
		atlasAsset.atlasFile = atlas;
		skeletonDataAsset.atlasAssets = new AtlasAsset[]{atlasAsset};
		skeletonDataAsset.skeletonJSON = json;
		skeletonDataAsset.scale = 0.01f;

		GameObject obj = Resources.Load("baseSpineObject") as GameObject;
		GameObject newObj = Instantiate(obj, Vector3.zero, Quaternion.identity);
		newObj.name = spr_name;
		newObj.transform.localPosition = Vector3.zero;

		SkeletonAnimation skeletonAnimation = newObj.transform.GetComponent<SkeletonAnimation>();
		skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
		skeletonAnimation.Initialize(true);

		// Reads the playlist the same way as LoadSpineObjectUI, but sets no startingAnimation.
		if((ani_name == string.Empty) || (ani_name.Length < 1)) {
			skeletonAnimation.AnimationState.SetAnimation(0, skeletonAnimation.AnimationState.Data.SkeletonData.Animations.Items[0].Name, false);
		}else if(ani_name.Length > 0) {
			string[] subs = ani_name.Split(',');
			
			for(int i=0; i<subs.Length; i++) {
				string[] sub = subs[i].Split(':');
				int cnt = 1;
				if(sub.Length == 2) {
					int.TryParse(sub[1], out cnt);
				}
				
				if(i == 0) {
					skeletonAnimation.AnimationState.SetAnimation(0, sub[0], cnt==0);
				}else{
					skeletonAnimation.AnimationState.AddAnimation(0, sub[0], cnt==0, 0f);
				}
				
				if(cnt > 1) {
					for(int k=1; k<cnt; k++)
						skeletonAnimation.AnimationState.AddAnimation(0, sub[0], false, 0f);
				}
			}
		}
		return skeletonAnimation;
	}
}
