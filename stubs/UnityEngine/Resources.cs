// Stand-in for the Unity engine: Resources.Load and the asset types. Text assets are read from the
// game's src/Resources folder; any other asset (prefab, texture, material, audio clip) is a blank
// placeholder, since the engine data is not here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".properties", ".json", ".xml", ".bytes", ".csv" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (cache.TryGetValue(key, out Object hit) && hit != null) return hit;
			// Make gives an asset for any path: only a TextAsset request with no matching file
			// gives null, and other types get a blank placeholder (a new GameObject, its
			// component, or a new instance). Unity returns null for a path that has no asset.
			Object asset = Make(path, systemTypeInstance);
			cache[key] = asset;
			return asset;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = FindText(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (type == typeof(TextAsset)) return null;
			// The "avatar" folder holds the avatar icons, textures only: a load without a type gives a texture there.
			if (type == typeof(Object) && path.StartsWith("avatar/", StringComparison.OrdinalIgnoreCase))
				return new Texture2D { name = name };
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject go = new GameObject(name, true);
				go.m_Placeholder = true;
				return go;
			}
			if (Player.Addable(type))
			{
				GameObject go = new GameObject(name, true);
				go.m_Placeholder = true;
				return go.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			return null;
		}

		// Unity matches resource paths without the extension and regardless of case.
		static string FindText(string path)
		{
			string dir = Player.ResourcesPath;
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = Path.Combine(dir, parts[i]);
				if (!Directory.Exists(next))
				{
					next = null;
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
					if (next == null) return null;
				}
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1];
			foreach (string ext in textExtensions)
			{
				string f = Path.Combine(dir, last + ext);
				if (File.Exists(f)) return f;
			}
			foreach (string f in Directory.GetFiles(dir))
				foreach (string ext in textExtensions)
					if (string.Equals(Path.GetFileName(f), last + ext, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}
	}

	public partial class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() { m_Bytes = new byte[0]; }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get
			{
				Encoding enc = new UTF8Encoding(false);
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return enc.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}


	public partial class Texture2D : Texture
	{
		public Texture2D() { }
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			foreach (KeyValuePair<string, Color> kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Texture> kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		Texture GetTexture(string propertyName) { return m_Textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
	}

	public partial class AudioClip : Object
	{
		/// <summary>
		/// length is always 0 here, where Unity gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}
}
