// Stand-in for Unity's Resources and TextAsset: text files under the output's Resources folder (copied
// from src/Resources), any extension; art that has no file is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			path = path.Replace('\\', '/');
			string key = type.FullName + ":" + path;
			if (loaded.TryGetValue(key, out Object cached))
				return cached;
			Object asset = null;
			if (type == typeof(TextAsset))
			{
				string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir),
					f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
				if (file == null)
					return null;
				asset = new TextAsset { text = File.ReadAllText(file) };
			}
			else if (type == typeof(GameObject))
			{
				// Any path loads as a GameObject here, even one with no asset behind it, unlike
				// Unity, which returns null for a missing asset.
				GameObject go = new GameObject(Path.GetFileName(path));
				go.placeholder = true;
				EngineHost.MakePrefab(go);
				asset = go;
			}
			else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
				asset = (Object)Activator.CreateInstance(type);
			if (asset == null)
				return null;
			asset.name = Path.GetFileName(path);
			loaded[key] = asset;
			return asset;
		}
	}
}
