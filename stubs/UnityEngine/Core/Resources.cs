// Stand-in for Unity's UnityEngine.Resources (engine stand-in; see README): reads EngineHost.ResourcesRoot.
// Text files are TextAssets, .prefab files are built views, any other asset with no file is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public sealed class Resources {
		static readonly string[] s_prefabExtension = { ".prefab" };
		static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_textureExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".exr" };
		static readonly string[] s_audioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
		// Top folders whose untyped loads are textures or sounds (the callers cast the result so).
		static readonly string[] s_textureFolders = { "Icon", "WorldMap", "Watertank", "Texture", "Textures" };
		static readonly string[] s_audioFolders = { "Sound", "Sounds", "Audio" };

		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path) {
			return LoadAsset(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance) {
			return LoadAsset(path, systemTypeInstance ?? typeof(Object));
		}

		public static AsyncOperation UnloadUnusedAssets() {
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		internal static void ClearCache() {
			s_cache.Clear();
		}

		static string Normalize(string path) {
			return path.Replace('\\', '/').Trim('/');
		}

		static string FindFile(string path, string[] extensions) {
			string root = EngineHost.ResourcesRoot;
			foreach (string ext in extensions) {
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file)) {
					return file;
				}
			}
			return null;
		}

		static Object Cached(string key) {
			Object obj;
			if (s_cache.TryGetValue(key, out obj)) {
				if (obj != null) {
					return obj;
				}
				s_cache.Remove(key);
			}
			return null;
		}

		static Object LoadAsset(string path, Type type) {
			if (string.IsNullOrEmpty(path)) {
				return null;
			}
			path = Normalize(path);
			bool sceneType = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (sceneType) {
				string prefabFile = FindFile(path, s_prefabExtension);
				if (prefabFile != null) {
					return AsType(LoadPrefab(path, prefabFile), type);
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				string textFile = FindFile(path, s_textExtensions);
				if (textFile != null) {
					string key = "text|" + path;
					Object cached = Cached(key);
					if (cached != null) {
						return cached;
					}
					var asset = new TextAsset(File.ReadAllBytes(textFile));
					asset.name = Path.GetFileNameWithoutExtension(textFile);
					s_cache[key] = asset;
					return asset;
				}
				if (type == typeof(TextAsset)) {
					return null;
				}
			}
			Type placeholderType = type == typeof(Object) ? GuessType(path) : type;
			if (placeholderType == null) {
				placeholderType = typeof(GameObject);
			}
			return Placeholder(path, placeholderType);
		}

		// The prefab asset of the path, or null when there is no such .prefab file.
		internal static GameObject LoadPrefab(string path) {
			path = Normalize(path);
			string file = FindFile(path, s_prefabExtension);
			return file == null ? null : LoadPrefab(path, file);
		}

		// The prefab asset built from the file (once; then cached).
		static GameObject LoadPrefab(string path, string file) {
			string key = "prefab|" + path;
			GameObject cached = Cached(key) as GameObject;
			if (cached != null) {
				return cached;
			}
			GameObject prefab = ViewBuilder.BuildPrefab(file, root => s_cache[key] = root);
			if (prefab == null) {
				s_cache.Remove(key);
			}
			return prefab;
		}

		static Object AsType(GameObject go, Type type) {
			if (go == null) {
				return null;
			}
			if (type == typeof(Object) || type == typeof(GameObject)) {
				return go;
			}
			return go.GetComponent(type);
		}

		// For an untyped load with no file: the kind the path's file extension or top folder names, else a GameObject.
		static Type GuessType(string path) {
			if (FindFile(path, s_textureExtensions) != null) {
				return EngineType("Texture2D");
			}
			if (FindFile(path, s_audioExtensions) != null) {
				return EngineType("AudioClip");
			}
			if (FindFile(path, new[] { ".mat" }) != null) {
				return EngineType("Material");
			}
			int slash = path.IndexOf('/');
			string top = slash < 0 ? "" : path.Substring(0, slash);
			if (Array.IndexOf(s_textureFolders, top) >= 0) {
				return EngineType("Texture2D");
			}
			if (Array.IndexOf(s_audioFolders, top) >= 0) {
				return EngineType("AudioClip");
			}
			return typeof(GameObject);
		}

		static Type EngineType(string name) {
			return typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(GameObject);
		}

		// A blank asset of the type, named after the path's file name (as Unity names assets); the same one for the same path and type.
		static Object Placeholder(string path, Type type) {
			string key = "blank|" + type.FullName + "|" + path;
			Object cached = Cached(key);
			if (cached != null) {
				return cached;
			}
			Object asset;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				var go = new GameObject(Path.GetFileName(path), false);
				if (type == typeof(GameObject)) {
					asset = go;
				} else {
					if (type.IsAbstract || type.IsInterface || EngineCore.IsEngineBase(type)) {
						return null;
					}
					asset = ViewBuilder.AddQuietly(go, type);
				}
			} else {
				if (type.IsAbstract || type.IsInterface || !typeof(Object).IsAssignableFrom(type)) {
					return null;
				}
				asset = CreateBlank(type);
				asset.name = Path.GetFileName(path);
			}
			s_cache[key] = asset;
			return asset;
		}

		// Uses the parameterless constructor, else the one with the fewest parameters (ints given as 2).
		static Object CreateBlank(Type type) {
			ConstructorInfo best = null;
			foreach (ConstructorInfo ctor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (best == null || ctor.GetParameters().Length < best.GetParameters().Length) {
					best = ctor;
				}
			}
			if (best == null) {
				return (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
			ParameterInfo[] parameters = best.GetParameters();
			var args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++) {
				Type p = parameters[i].ParameterType;
				if (p == typeof(int)) {
					args[i] = 2;
				} else if (p.IsValueType) {
					args[i] = Activator.CreateInstance(p);
				} else {
					args[i] = null;
				}
			}
			return (Object)best.Invoke(args);
		}
	}
}
