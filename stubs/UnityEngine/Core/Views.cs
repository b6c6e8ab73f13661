// Engine stand-in internals (no Unity counterpart): builds the views (.prefab and .scene text files of the
// contract) into GameObjects, with blank placeholders for unbound serialized fields (engine stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine {
	internal sealed class ViewBuilder {
		const int kMaxPlaceholderDepth = 3;
		const BindingFlags kInstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Regex s_fieldLine = new Regex(@"^([A-Za-z_][A-Za-z0-9_]*)\s*=\s*(.*)$");

		sealed class Node {
			public string m_name;
			public int m_level;
			public readonly List<Type> m_components = new List<Type>();
			public string m_tag;
			public int m_layer;
			public bool m_inactive;
			public readonly List<FieldLine> m_fields = new List<FieldLine>();
			public readonly List<Node> m_children = new List<Node>();
			public GameObject m_object;
		}

		struct FieldLine {
			public string m_name;
			public string m_value;
			public int m_line;
		}

		readonly string m_file;
		readonly List<Node> m_roots = new List<Node>();

		ViewBuilder(string file) {
			m_file = file;
		}

		// Builds a prefab file into one root object that is not in the world (an asset). `register` is called with
		// the root before its fields are bound, so that a prefab referring back to itself finds it.
		internal static GameObject BuildPrefab(string file, Action<GameObject> register) {
			var builder = new ViewBuilder(file);
			builder.Parse();
			if (builder.m_roots.Count == 0) {
				Debug.LogError(file + ": no object");
				return null;
			}
			if (builder.m_roots.Count > 1) {
				Debug.LogWarning(file + ": a prefab has one root; the first is used");
			}
			List<GameObject> roots = builder.Build(register);
			return roots[0];
		}

		// Builds a scene file into its root objects, not yet in the world.
		internal static List<GameObject> BuildScene(string file) {
			var builder = new ViewBuilder(file);
			builder.Parse();
			return builder.Build(null);
		}

		// ---- parsing ----

		void Parse() {
			string[] lines = File.ReadAllLines(m_file);
			var stack = new List<Node>();
			for (int i = 0; i < lines.Length; i++) {
				string raw = lines[i].TrimEnd();
				int indent = 0;
				while (indent < raw.Length && (raw[indent] == ' ' || raw[indent] == '\t')) {
					indent += 1;
				}
				int spaces = 0;
				for (int k = 0; k < indent; k++) {
					spaces += raw[k] == '\t' ? 2 : 1;
				}
				string text = raw.Substring(indent);
				if (text.Length == 0 || text.StartsWith("#")) {
					continue;
				}
				int level = spaces / 2;
				while (stack.Count > 0 && stack[stack.Count - 1].m_level >= level) {
					stack.RemoveAt(stack.Count - 1);
				}
				Match field = s_fieldLine.Match(text);
				if (field.Success) {
					if (stack.Count == 0) {
						Debug.LogError(m_file + ":" + (i + 1) + ": a field line with no object above it");
						continue;
					}
					stack[stack.Count - 1].m_fields.Add(new FieldLine { m_name = field.Groups[1].Value, m_value = field.Groups[2].Value.Trim(), m_line = i + 1 });
					continue;
				}
				Node node = ParseObjectLine(text, level, i + 1);
				if (stack.Count == 0) {
					m_roots.Add(node);
				} else {
					stack[stack.Count - 1].m_children.Add(node);
				}
				stack.Add(node);
			}
		}

		Node ParseObjectLine(string text, int level, int line) {
			List<string> tokens = Tokenize(text);
			var node = new Node { m_name = Unquote(tokens[0]), m_level = level };
			for (int i = 1; i < tokens.Count; i++) {
				string token = tokens[i];
				if (token == "inactive") {
					node.m_inactive = true;
				} else if (token.StartsWith("tag:")) {
					node.m_tag = Unquote(token.Substring(4));
				} else if (token.StartsWith("layer:")) {
					string layer = Unquote(token.Substring(6));
					int number;
					node.m_layer = int.TryParse(layer, out number) ? number : LayerMask.NameToLayer(layer);
				} else {
					Type type = ComponentTypes.Resolve(token);
					if (type == null) {
						Debug.LogError(m_file + ":" + line + ": unknown component type '" + token + "'");
					} else if (type != typeof(Transform)) {
						node.m_components.Add(type);
					}
				}
			}
			return node;
		}

		static List<string> Tokenize(string text) {
			var tokens = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			foreach (char ch in text) {
				if (ch == '"') {
					quoted = !quoted;
					sb.Append(ch);
				} else if (!quoted && char.IsWhiteSpace(ch)) {
					if (sb.Length > 0) {
						tokens.Add(sb.ToString());
						sb.Clear();
					}
				} else {
					sb.Append(ch);
				}
			}
			if (sb.Length > 0) {
				tokens.Add(sb.ToString());
			}
			return tokens;
		}

		static string Unquote(string s) {
			if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') {
				return s.Substring(1, s.Length - 2).Replace("\\\"", "\"").Replace("\\n", "\n");
			}
			return s;
		}

		// ---- building ----

		List<GameObject> Build(Action<GameObject> register) {
			var roots = new List<GameObject>();
			foreach (Node root in m_roots) {
				roots.Add(CreateObjects(root, null));
			}
			if (register != null) {
				register(roots[0]);
			}
			foreach (Node root in m_roots) {
				BindFields(root);
			}
			foreach (GameObject root in roots) {
				FillPlaceholdersInTree(root);
			}
			return roots;
		}

		GameObject CreateObjects(Node node, GameObject parent) {
			var go = new GameObject(node.m_name, false);
			node.m_object = go;
			if (node.m_tag != null) {
				go.tag = node.m_tag;
			}
			go.m_layer = node.m_layer;
			go.m_activeSelf = !node.m_inactive;
			if (parent != null) {
				go.m_transform.m_parent = parent.m_transform;
				parent.m_transform.m_children.Add(go.m_transform);
			}
			foreach (Type type in node.m_components) {
				AddQuietly(go, type);
			}
			foreach (Node child in node.m_children) {
				CreateObjects(child, go);
			}
			return go;
		}

		// Adds a component with no message.
		internal static Component AddQuietly(GameObject go, Type type) {
			if (type == typeof(Transform)) {
				return go.m_transform;
			}
			return EngineCore.CreateComponent(go, type);
		}

		void BindFields(Node node) {
			foreach (FieldLine line in node.m_fields) {
				BindField(node, line);
			}
			foreach (Node child in node.m_children) {
				BindFields(child);
			}
		}

		void BindField(Node node, FieldLine line) {
			foreach (Component c in node.m_object.m_components) {
				if (c is Transform) {
					continue;
				}
				FieldInfo field = FindField(c.GetType(), line.m_name);
				if (field != null) {
					object value;
					if (Convert(line.m_value, field.FieldType, line, out value)) {
						field.SetValue(c, value);
					}
					return;
				}
				PropertyInfo property = FindProperty(c.GetType(), line.m_name);
				if (property != null) {
					object value;
					if (Convert(line.m_value, property.PropertyType, line, out value)) {
						property.SetValue(c, value);
					}
					return;
				}
			}
			Debug.LogError(m_file + ":" + line.m_line + ": no component of '" + node.m_name + "' has a field '" + line.m_name + "'");
		}

		static FieldInfo FindField(Type type, string name) {
			for (Type t = type; t != null && !EngineCore.IsEngineBase(t); t = t.BaseType) {
				FieldInfo f = t.GetField(name, kInstanceAll);
				if (f != null && !f.IsLiteral) {
					return f;
				}
			}
			return null;
		}

		static PropertyInfo FindProperty(Type type, string name) {
			for (Type t = type; t != null && !EngineCore.IsEngineBase(t); t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, kInstanceAll);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) {
					return p;
				}
			}
			return null;
		}

		bool Convert(string text, Type type, FieldLine line, out object value) {
			value = null;
			try {
				if (type.IsArray || IsList(type)) {
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					string inner = text.Trim();
					if (inner.StartsWith("[") && inner.EndsWith("]")) {
						inner = inner.Substring(1, inner.Length - 2);
					}
					var items = new List<object>();
					foreach (string item in SplitItems(inner)) {
						object itemValue;
						if (Convert(item, element, line, out itemValue)) {
							items.Add(itemValue);
						}
					}
					if (type.IsArray) {
						Array array = Array.CreateInstance(element, items.Count);
						for (int i = 0; i < items.Count; i++) {
							array.SetValue(items[i], i);
						}
						value = array;
					} else {
						IList list = (IList)Activator.CreateInstance(type);
						foreach (object item in items) {
							list.Add(item);
						}
						value = list;
					}
					return true;
				}
				string s = text.Trim();
				if (typeof(Object).IsAssignableFrom(type)) {
					return ResolveObject(Unquote(s), type, line, out value);
				}
				if (type == typeof(string)) {
					value = Unquote(s);
					return true;
				}
				if (type.IsEnum) {
					value = Enum.Parse(type, Unquote(s), true);
					return true;
				}
				if (type == typeof(bool)) {
					value = s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
					return true;
				}
				if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color)) {
					float[] f = ParseFloats(s);
					float Get(int i, float d) { return i < f.Length ? f[i] : d; }
					if (type == typeof(Vector2)) {
						value = new Vector2(Get(0, 0f), Get(1, 0f));
					} else if (type == typeof(Vector3)) {
						value = new Vector3(Get(0, 0f), Get(1, 0f), Get(2, 0f));
					} else if (type == typeof(Vector4)) {
						value = new Vector4(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 0f));
					} else {
						value = new Color(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 1f));
					}
					return true;
				}
				if (type.IsPrimitive || type == typeof(decimal)) {
					value = System.Convert.ChangeType(Unquote(s), type, CultureInfo.InvariantCulture);
					return true;
				}
				// An event entry wired in the editor (NGUI's EventDelegate: a behaviour and a method name):
				// `<object path>/<Method>`, the first behaviour of that object of this file that has the method.
				ConstructorInfo eventEntry = type.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
				if (eventEntry != null && type.IsDefined(typeof(SerializableAttribute), false)) {
					string path = Unquote(s);
					int slash = path.LastIndexOf('/');
					GameObject go = slash > 0 ? FindInFile(path.Substring(0, slash)) : null;
					string method = path.Substring(slash + 1);
					if (go != null) {
						foreach (Component c in go.m_components) {
							if (c is MonoBehaviour && c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) {
								value = eventEntry.Invoke(new object[] { c, method });
								return true;
							}
						}
					}
					Debug.LogError(m_file + ":" + line.m_line + ": no behaviour of an object '" + path + "' of this file has that method (" + line.m_name + ")");
					return false;
				}
				// A plain [Serializable] class set in the inspector (e.g. one row of a list): `(field = value, ...)`,
				// its serialized fields by name (values as above); the fields not named keep their defaults.
				if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && s.StartsWith("(") && s.EndsWith(")")) {
					object entry = Activator.CreateInstance(type, true);
					foreach (string part in SplitItems(s.Substring(1, s.Length - 2))) {
						int eq = part.IndexOf('=');
						FieldInfo f = eq > 0 ? FindField(type, part.Substring(0, eq).Trim()) : null;
						object fieldValue;
						if (f == null) {
							Debug.LogError(m_file + ":" + line.m_line + ": " + type.Name + " has no field for '" + part + "' (" + line.m_name + ")");
							return false;
						}
						if (!Convert(part.Substring(eq + 1), f.FieldType, line, out fieldValue)) {
							return false;
						}
						f.SetValue(entry, fieldValue);
					}
					value = entry;
					return true;
				}
			} catch (Exception e) {
				Debug.LogError(m_file + ":" + line.m_line + ": bad value '" + text + "' for " + line.m_name + ": " + e.Message);
				return false;
			}
			Debug.LogError(m_file + ":" + line.m_line + ": can't set a field of type " + type.Name + " (" + line.m_name + ")");
			return false;
		}

		static bool IsList(Type type) {
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		static float[] ParseFloats(string s) {
			s = s.Trim().TrimStart('(').TrimEnd(')');
			string[] parts = s.Split(',');
			var result = new List<float>();
			foreach (string p in parts) {
				if (p.Trim().Length > 0) {
					result.Add(float.Parse(p.Trim().TrimEnd('f'), CultureInfo.InvariantCulture));
				}
			}
			return result.ToArray();
		}

		static List<string> SplitItems(string inner) {
			var items = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			int depth = 0;
			foreach (char ch in inner) {
				if (ch == '"') {
					quoted = !quoted;
				} else if (!quoted && ch == '(') {
					depth++;
				} else if (!quoted && ch == ')') {
					depth--;
				}
				if (ch == ',' && !quoted && depth == 0) {
					items.Add(sb.ToString().Trim());
					sb.Clear();
				} else {
					sb.Append(ch);
				}
			}
			if (sb.ToString().Trim().Length > 0) {
				items.Add(sb.ToString().Trim());
			}
			return items;
		}

		bool ResolveObject(string text, Type type, FieldLine line, out object value) {
			value = null;
			if (text.Length == 0 || text == "null") {
				return true;
			}
			bool sceneType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object);
			if (sceneType) {
				GameObject inFile = FindInFile(text);
				if (inFile != null) {
					value = ObjectAs(inFile, type);
					return value != null;
				}
				GameObject prefab = Resources.LoadPrefab(text);
				if (prefab != null) {
					value = ObjectAs(prefab, type);
					return value != null;
				}
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
					Debug.LogError(m_file + ":" + line.m_line + ": '" + text + "' (" + line.m_name + ") is no object of this file and no prefab");
					return false;
				}
			}
			value = Resources.Load(text, type);
			return true;
		}

		// The object itself, its Transform, or its component of that type (added when it has none).
		static object ObjectAs(GameObject go, Type type) {
			if (type == typeof(GameObject) || type == typeof(Object)) {
				return go;
			}
			if (type == typeof(Transform)) {
				return go.m_transform;
			}
			Component c = go.GetComponent(type);
			if (c == null && !type.IsAbstract && !type.IsInterface && !EngineCore.IsEngineBase(type)) {
				c = AddQuietly(go, type);
			}
			return c;
		}

		GameObject FindInFile(string path) {
			foreach (Node root in m_roots) {
				Transform found = root.m_object.m_transform.Find(path);
				if (found != null && !ReferenceEquals(found, root.m_object.m_transform)) {
					return found.m_gameObject;
				}
			}
			foreach (Node root in m_roots) {
				if (path == root.m_name) {
					return root.m_object;
				}
				if (path.StartsWith(root.m_name + "/")) {
					Transform found = root.m_object.m_transform.Find(path.Substring(root.m_name.Length + 1));
					if (found != null) {
						return found.m_gameObject;
					}
				}
			}
			foreach (Node root in m_roots) {
				Node named = FindByName(root, path);
				if (named != null) {
					return named.m_object;
				}
			}
			return null;
		}

		static Node FindByName(Node node, string name) {
			if (node.m_name == name) {
				return node;
			}
			foreach (Node child in node.m_children) {
				Node found = FindByName(child, name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		// ---- placeholders ----

		static void FillPlaceholdersInTree(GameObject go) {
			Transform[] children = go.m_transform.m_children.ToArray();
			foreach (Component c in go.m_components.ToArray()) {
				if (c is Transform) {
					continue;
				}
				var chain = new List<Type> { c.GetType() };
				FillPlaceholders(c, 1, chain);
			}
			foreach (Transform child in children) {
				FillPlaceholdersInTree(child.m_gameObject);
			}
		}

		// Gives each unbound serialized GameObject/Component field a new child named after it.
		static void FillPlaceholders(Component owner, int depth, List<Type> chain) {
			if (depth > kMaxPlaceholderDepth) {
				return;
			}
			for (Type t = owner.GetType(); t != null && !EngineCore.IsEngineBase(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(kInstanceAll)) {
					if (!EngineCore.IsSerialized(f)) {
						continue;
					}
					Type ft = f.FieldType;
					bool isObject = ft == typeof(GameObject);
					if (!isObject && !typeof(Component).IsAssignableFrom(ft)) {
						continue;
					}
					if ((object)f.GetValue(owner) != null) {
						continue;
					}
					if (ft.IsAbstract || ft.IsInterface || (!isObject && EngineCore.IsEngineBase(ft)) || chain.Contains(ft)) {
						continue;
					}
					var child = new GameObject(f.Name, false);
					child.m_layer = owner.m_gameObject.m_layer;
					child.m_transform.m_parent = owner.m_gameObject.m_transform;
					owner.m_gameObject.m_transform.m_children.Add(child.m_transform);
					if (isObject) {
						f.SetValue(owner, child);
						continue;
					}
					if (ft == typeof(Transform)) {
						f.SetValue(owner, child.m_transform);
						continue;
					}
					Component placeholder = AddQuietly(child, ft);
					f.SetValue(owner, placeholder);
					chain.Add(ft);
					foreach (Component c in child.m_components.ToArray()) {
						if (!(c is Transform)) {
							FillPlaceholders(c, depth + 1, chain);
						}
					}
					chain.RemoveAt(chain.Count - 1);
				}
			}
		}
	}

	// Component types by simple (or full) name: Assembly-CSharp first, then Plugins, then UnityEngine, then any other.
	internal static class ComponentTypes {
		static Dictionary<string, Type> s_types;
		static int s_assemblyCount;
		static readonly object s_lock = new object();

		internal static Type Resolve(string name) {
			lock (s_lock) {
				Type type;
				if (s_types == null) {
					Scan();
				}
				if (s_types.TryGetValue(name, out type)) {
					return type;
				}
				if (AppDomain.CurrentDomain.GetAssemblies().Length != s_assemblyCount) {
					Scan();
					if (s_types.TryGetValue(name, out type)) {
						return type;
					}
				}
				return null;
			}
		}

		static void Scan() {
			foreach (string name in new[] { "Assembly-CSharp", "Plugins" }) {
				try {
					Assembly.Load(name);
				} catch (Exception) {
				}
			}
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			s_assemblyCount = assemblies.Length;
			var ordered = new List<Assembly>(assemblies);
			ordered.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
			s_types = new Dictionary<string, Type>();
			foreach (Assembly assembly in ordered) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					types = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type t in types) {
					if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) {
						continue;
					}
					if (!s_types.ContainsKey(t.Name)) {
						s_types[t.Name] = t;
					}
					if (t.FullName != null && !s_types.ContainsKey(t.FullName)) {
						s_types[t.FullName] = t;
					}
				}
			}
		}

		static int Rank(Assembly a) {
			string name = a.GetName().Name;
			if (name == "Assembly-CSharp") {
				return 0;
			}
			if (name == "Plugins") {
				return 1;
			}
			if (name == "UnityEngine") {
				return 2;
			}
			return 3;
		}
	}
}
