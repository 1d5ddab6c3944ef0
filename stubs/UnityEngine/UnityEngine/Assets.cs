// Stand-in for UnityEngine.Resources, AssetBundle and the asset types (Sprite, Texture, Texture2D,
// AudioClip, RuntimeAnimatorController). Art is not on this machine: every load gives a blank
// asset of the asked type, a prefab being an empty placeholder GameObject outside the scene.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TextureFormat { DXT1 = 10 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
		internal Texture2D() { }
	}

	public sealed class Sprite : Object
	{
		internal Texture2D texture;
		internal Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, m_Name = texture != null ? texture.name : "" };
		}
	}

	public sealed class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }

	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> dt_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// The same path and type give the same asset.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			if (typeof(Component).IsAssignableFrom(t))
				return ((GameObject)Load(path, typeof(GameObject))).GetComponent(t);
			string st_Key = t.FullName + ":" + path;
			Object o;
			if (dt_Cache.TryGetValue(st_Key, out o) && o != null) return o;
			o = Runtime.MakeAsset(path.Substring(path.LastIndexOf('/') + 1), t);
			dt_Cache[st_Key] = o;
			return o;
		}
	}

	// A bundle's contents are placeholders like Resources'.
	public class AssetBundle : Object
	{
		public Object LoadAsset(string name, Type type) { return Resources.Load(name, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
