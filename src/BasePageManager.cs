/*
 * Preloads textures, sprites and asset bundles into static dictionaries keyed by asset path, which
 * other pages read by that path. StartPreLoad starts one LoadAsset coroutine per listed asset.
 * Each coroutine bumps a shared counter when it ends, whether it loaded its asset or not. The
 * coroutine that brings the counter to the total waits 0.1 seconds and calls PreLoadComplete,
 * which starts the background music. OnDestroy destroys every cached object and empties all three
 * dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasePageManager : MonoBehaviour {
	public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
	public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
	public static Dictionary<string, AssetBundle> assetbundles = new Dictionary<string, AssetBundle>();

	public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

	[System.Serializable]
	public class Asset {
		public string path;
		public AssetPath folder;
		public AssetType type;
		public string description;
		public SpriteMeshType meshType = SpriteMeshType.Tight;
		public Vector2 pivot = Vector2.one * 0.5f;
	}
	public enum AssetPath { StreamingAssets, Resources }
	public enum AssetType { Sprite, Texture2D, AssetBundle }
	public AudioClip bgMusic;
	public Asset[] preLoadTextures;
	/// <summary>
	/// Counters shared by all LoadAsset coroutines; m_loadTotal is set only in StartPreLoad.
	/// </summary>
	int m_loadIndex, m_loadTotal;
	public virtual void StartPreLoad() {
		if(preLoadTextures != null && preLoadTextures.Length > 0) {
			m_loadTotal = preLoadTextures.Length;
			foreach(var i in preLoadTextures) {
				StartCoroutine(LoadAsset(i));
			}
		} else {
			PreLoadComplete();
		}
	}
	/// <summary>
	/// Puts the given assets ahead of the current ones and modifies the passed list; call it before
	/// StartPreLoad, since that is where the total is taken.
	/// </summary>
	public void AddPreloadAssets(List<Asset> assets) {
		assets.AddRange(preLoadTextures);
		preLoadTextures = assets.ToArray();
	}

	IEnumerator LoadAsset(Asset asset) {
		if(asset.folder == AssetPath.Resources) {
			switch(asset.type) {
				case AssetType.Texture2D:
				case AssetType.Sprite:
					// From Resources, sprites are always built as FullRect and meshType is
					// ignored, while an AssetBundle entry is only counted.
					var req = Resources.LoadAsync<Texture2D>(asset.path);
					yield return req;
					var t = (Texture2D)req.asset;
					cacheTexture2D[asset.path] = t;
					if(asset.type == AssetType.Sprite) {
						cacheSprite[asset.path] = Sprite.Create(t, new Rect(0, 0, t.width, t.height), asset.pivot, 100, 0, SpriteMeshType.FullRect);
					}
					break;
				default:
					break;
			}
			m_loadIndex++;
		} else {
			var www = new WWW(FileUtil.streamingAssetPath + asset.path);
			yield return www;
			// A failed request is logged and skipped but still counted, so completion still fires.
			if(www.error == null || www.error.Length == 0) {
				switch(asset.type) {
					case AssetType.Texture2D:
					case AssetType.Sprite:
						var t = www.textureNonReadable;
						t.wrapMode = TextureWrapMode.Clamp;
						t.filterMode = FilterMode.Bilinear;
						cacheTexture2D[asset.path] = t;
						if(asset.type == AssetType.Sprite) {
							cacheSprite[asset.path] = Sprite.Create(t, new Rect(0, 0, t.width, t.height), asset.pivot, 100, 0, asset.meshType);
						}
						break;
					case AssetType.AssetBundle:
						assetbundles[asset.path] = www.assetBundle;
						break;
				}
			} else {
				print(www.error);
			}
			www.Dispose();
			m_loadIndex++;
		}
		// Only the last finisher sees equality; with 3 assets, the third increment makes 3 == 3.
		if(m_loadIndex == m_loadTotal) {
            yield return new WaitForSeconds(0.1f);
			PreLoadComplete();
		}
	}

	protected virtual void PreLoadComplete() {
		if(bgMusic) {
			AudioManager.Instance.PlayBgMusic(bgMusic, true);
		}
	}

	protected virtual void OnDestroy() {
		foreach(var i in cacheSprite.Values) {
			if(i != null) {
				Object.DestroyImmediate(i);
			}
		}
		foreach(var i in cacheTexture2D.Values) {
			if(i != null) {
				Object.DestroyImmediate(i);
			}
		}
		foreach(var i in assetbundles.Values) {
			if(i != null) {
				// Passing true also destroys the objects already loaded from the bundle.
				i.Unload(true);
			}
		}
		cacheSprite.Clear();
		cacheTexture2D.Clear();
		assetbundles.Clear();
	}
}
