// Engine stand-in internals (no public Unity counterpart): the world of live objects, the player loop,
// messages, coroutines, Destroy and Instantiate (engine stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class EngineCore {
		internal enum Phase {
			Idle,
			Start,
			Update,
			Coroutines,
			LateUpdate,
			EndOfFrame,
			Destroy,
			SceneLoad
		}

		struct TimedDestroy {
			public Object m_obj;
			public float m_time;
		}

		// Every live GameObject (roots and children), in the order they came into the world.
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<TimedDestroy> s_timedDestroy = new List<TimedDestroy>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly object s_lock = new object();

		internal static Phase s_phase = Phase.Idle;

		const BindingFlags kInstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- the world ----

		internal static void MakeLive(GameObject go) {
			if (go.m_live) {
				return;
			}
			go.m_live = true;
			s_objects.Add(go);
			foreach (Component c in go.m_components) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					s_behaviours.Add(mb);
				}
			}
		}

		internal static void MakeLiveTree(GameObject go) {
			MakeLive(go);
			foreach (Transform child in go.m_transform.m_children) {
				MakeLiveTree(child.m_gameObject);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects() {
			foreach (GameObject go in s_objects.ToArray()) {
				if (!go.m_destroyed && go.m_live) {
					yield return go;
				}
			}
		}

		internal static List<GameObject> LiveRoots() {
			var roots = new List<GameObject>();
			foreach (GameObject go in s_objects) {
				if (!go.m_destroyed && go.m_live && go.m_transform.m_parent == null) {
					roots.Add(go);
				}
			}
			return roots;
		}

		internal static IEnumerable<Object> FindObjects(Type type) {
			bool wantsObjects = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in LiveObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				// For Object only components are yielded, never the GameObjects themselves, while
				// Unity's search for Object also returns the GameObjects.
				if (wantsObjects && type != typeof(Object)) {
					yield return go;
					continue;
				}
				foreach (Component c in go.m_components.ToArray()) {
					if (!c.m_destroyed && type.IsInstanceOfType(c)) {
						yield return c;
					}
				}
			}
		}

		// ---- components and messages ----

		internal static Component AddComponent(GameObject go, Type type) {
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) {
				Debug.LogError("AddComponent asking for invalid type '" + (type == null ? "null" : type.Name) + "'");
				return null;
			}
			if (type == typeof(Transform)) {
				return go.m_transform;
			}
			Component c = CreateComponent(go, type);
			if (go.m_live) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					s_behaviours.Add(mb);
					if (go.activeInHierarchy) {
						Awaken(mb);
					}
				}
			}
			return c;
		}

		// Creates the component on the object with no message (for building and cloning).
		internal static Component CreateComponent(GameObject go, Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			return c;
		}

		// A method of that name declared anywhere in the type chain, any visibility, with 0 or 1 parameter
		// (the one-parameter form preferred when an argument is given).
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg) {
			MethodInfo first = FindMethodWithParams(type, name, hasArg ? 1 : 0);
			if (first != null) {
				return first;
			}
			return FindMethodWithParams(type, name, hasArg ? 0 : 1);
		}

		internal static MethodInfo FindMethodWithParams(Type type, string name, int paramCount) {
			var key = (type, name, paramCount);
			MethodInfo found;
			lock (s_lock) {
				if (s_methodCache.TryGetValue(key, out found)) {
					return found;
				}
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(kInstanceAll)) {
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			lock (s_lock) {
				s_methodCache[key] = found;
			}
			return found;
		}

		// Calls a message with no argument; an exception is logged, as Unity does. Returns its result.
		internal static object Call(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethodWithParams(mb.GetType(), name, 0);
			if (m == null) {
				return null;
			}
			return Invoke(mb, m, null);
		}

		internal static object Invoke(Object target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return null;
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value) {
			if (go.m_destroyed || !go.activeInHierarchy) {
				return false;
			}
			bool received = false;
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) {
					continue;
				}
				MethodInfo m = FindMethod(mb.GetType(), methodName, value != null);
				if (m == null) {
					continue;
				}
				received = true;
				object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
				Invoke(mb, m, args);
			}
			return received;
		}

		// Sends the message (with no argument) to every live, awoken MonoBehaviour (OnApplicationQuit).
		internal static void SendToAll(string methodName) {
			foreach (MonoBehaviour mb in s_behaviours.ToArray()) {
				if (!mb.m_destroyed && mb.m_awoken) {
					Call(mb, methodName);
				}
			}
		}

		// ---- lifecycle ----

		internal static void Awaken(MonoBehaviour mb) {
			if (mb.m_destroyed) {
				return;
			}
			if (!mb.m_awoken) {
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy) {
				return;
			}
			if (mb.m_enabled && !mb.m_onEnableCalled) {
				mb.m_onEnableCalled = true;
				Call(mb, "OnEnable");
				if (!mb.m_started && !mb.m_startQueued && !mb.m_destroyed) {
					mb.m_startQueued = true;
					s_pendingStart.Add(mb);
				}
			}
		}

		static void Disable(MonoBehaviour mb) {
			if (mb.m_onEnableCalled && !mb.m_destroyed) {
				mb.m_onEnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		// The object became active in the hierarchy: Awake/OnEnable, parents first.
		internal static void Activated(GameObject go) {
			if (go.m_destroyed || !go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && go.activeInHierarchy) {
					Awaken(mb);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) {
				if (child.m_gameObject.m_activeSelf) {
					Activated(child.m_gameObject);
				}
			}
		}

		// The object stopped being active in the hierarchy: its behaviours' coroutines stop, OnDisable.
		internal static void Deactivated(GameObject go) {
			if (go.m_destroyed) {
				return;
			}
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					StopCoroutines(mb, null);
					Disable(mb);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) {
				if (child.m_gameObject.m_activeSelf) {
					Deactivated(child.m_gameObject);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_destroyed || (object)mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) {
				return;
			}
			if (mb.m_enabled) {
				Awaken(mb);
			} else {
				Disable(mb);
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive) {
			GameObject newParent = go.m_transform.m_parent == null ? null : go.m_transform.m_parent.m_gameObject;
			if (newParent != null && newParent.m_live && !go.m_live) {
				MakeLiveTree(go);
			}
			ActiveChanged(go, wasActive);
		}

		// The object was (or was not) active in the hierarchy before a change: OnDisable, or Awake/OnEnable, as it now is.
		internal static void ActiveChanged(GameObject go, bool wasActive) {
			bool nowActive = go.activeInHierarchy;
			if (wasActive && !nowActive) {
				Deactivated(go);
			} else if (!wasActive && nowActive) {
				Activated(go);
			}
		}

		internal static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null) {
				Component c = target as Component;
				if (c != null) {
					go = c.m_gameObject;
				}
			}
			if (go == null) {
				return;
			}
			if (go.m_transform.m_parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_dontDestroyOnLoad = true;
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t) {
			if (t > 0f) {
				s_timedDestroy.Add(new TimedDestroy { m_obj = obj, m_time = Time.time + t });
				return;
			}
			if (obj.m_destroyPending) {
				return;
			}
			obj.m_destroyPending = true;
			s_destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj.m_destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null) {
				DestroyGameObject(go, true);
				return;
			}
			Transform tr = obj as Transform;
			if (tr != null) {
				Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				DestroyComponent(c);
				return;
			}
			obj.m_destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.m_transform.m_children) {
				CollectTree(child.m_gameObject, list);
			}
		}

		internal static void DestroyGameObject(GameObject go, bool messages) {
			var tree = new List<GameObject>();
			CollectTree(go, tree);
			if (messages) {
				foreach (GameObject g in tree) {
					foreach (Component c in g.m_components.ToArray()) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.m_destroyed) {
							StopCoroutines(mb, null);
							Disable(mb);
						}
					}
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.m_components.ToArray()) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.m_destroyed && mb.m_awoken) {
							Call(mb, "OnDestroy");
						}
					}
				}
			}
			Transform parent = go.m_transform.m_parent;
			if (parent != null) {
				parent.m_children.Remove(go.m_transform);
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.m_components) {
					c.m_destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) {
						StopCoroutines(mb, null);
					}
				}
				g.m_destroyed = true;
				g.m_live = false;
			}
		}

		static void DestroyComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				StopCoroutines(mb, null);
				Disable(mb);
				if (mb.m_awoken && !mb.m_destroyed) {
					Call(mb, "OnDestroy");
				}
			}
			c.m_destroyed = true;
			if ((object)c.m_gameObject != null) {
				c.m_gameObject.m_components.Remove(c);
			}
		}

		static void RunDestroys() {
			if (s_timedDestroy.Count > 0) {
				float now = Time.time;
				for (int i = 0; i < s_timedDestroy.Count; ) {
					if (s_timedDestroy[i].m_time <= now) {
						ScheduleDestroy(s_timedDestroy[i].m_obj, 0f);
						s_timedDestroy.RemoveAt(i);
					} else {
						i++;
					}
				}
			}
			while (s_destroyQueue.Count > 0) {
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object obj in batch) {
					obj.m_destroyPending = false;
					DestroyNow(obj);
				}
			}
			Compact();
		}

		// Drops destroyed objects, behaviours and finished coroutines from the lists.
		internal static void Compact() {
			s_objects.RemoveAll(go => go.m_destroyed || !go.m_live);
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			var co = new Coroutine();
			co.m_owner = owner;
			co.m_methodName = methodName;
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match) {
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (!co.m_done && ReferenceEquals(co.m_owner, owner) && (match == null || match(co))) {
					co.m_done = true;
					co.m_stack.Clear();
					ReleaseWaiters(co, false);
				}
			}
		}

		static void ReleaseWaiters(Coroutine co, bool resumeNow) {
			if (co.m_waiters == null) {
				return;
			}
			Coroutine[] waiters = co.m_waiters.ToArray();
			co.m_waiters = null;
			foreach (Coroutine w in waiters) {
				if (w.m_done || w.m_wait != Coroutine.Wait.Coroutine || !ReferenceEquals(w.m_waitOn, co)) {
					continue;
				}
				if (resumeNow) {
					w.m_wait = Coroutine.Wait.None;
					Resume(w);
				} else {
					w.m_wait = Coroutine.Wait.Frame;
					w.m_waitFrame = Time.frameCount;
				}
			}
		}

		static void Finish(Coroutine co) {
			co.m_done = true;
			co.m_stack.Clear();
			ReleaseWaiters(co, true);
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		internal static void Resume(Coroutine co) {
			if (co.m_running) {
				return;
			}
			co.m_running = true;
			try {
				co.m_wait = Coroutine.Wait.None;
				co.m_waitOn = null;
				while (!co.m_done) {
					if (co.m_owner.m_destroyed) {
						co.m_done = true;
						co.m_stack.Clear();
						break;
					}
					IEnumerator top = co.m_stack.Peek();
					bool moved;
					try {
						moved = top.MoveNext();
					} catch (Exception e) {
						Debug.LogException(e);
						Finish(co);
						break;
					}
					if (co.m_done) {
						break;
					}
					if (!moved) {
						co.m_stack.Pop();
						if (co.m_stack.Count == 0) {
							co.m_running = false;
							Finish(co);
							return;
						}
						continue;
					}
					if (SetWait(co, top.Current)) {
						break;
					}
				}
			} finally {
				co.m_running = false;
			}
		}

		// True when the coroutine now waits; false to go on at once (a nested routine or a finished one).
		static bool SetWait(Coroutine co, object current) {
			co.m_waitFrame = Time.frameCount;
			if (current == null) {
				co.m_wait = Coroutine.Wait.Frame;
				return true;
			}
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null) {
				co.m_wait = Coroutine.Wait.Seconds;
				co.m_waitUntil = Time.time + seconds.m_Seconds;
				return true;
			}
			if (current is WaitForEndOfFrame) {
				co.m_wait = Coroutine.Wait.EndOfFrame;
				bool beforeEndOfFrame = s_phase != Phase.Idle && s_phase < Phase.EndOfFrame;
				co.m_waitFrame = beforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				return true;
			}
			Coroutine other = current as Coroutine;
			if (other != null) {
				if (other.m_done) {
					return false;
				}
				co.m_wait = Coroutine.Wait.Coroutine;
				co.m_waitOn = other;
				if (other.m_waiters == null) {
					other.m_waiters = new List<Coroutine>();
				}
				other.m_waiters.Add(co);
				return true;
			}
			CustomYieldInstruction custom = current as CustomYieldInstruction;
			if (custom != null) {
				co.m_wait = Coroutine.Wait.Custom;
				co.m_waitOn = custom;
				return true;
			}
			AsyncOperation op = current as AsyncOperation;
			if (op != null) {
				co.m_wait = Coroutine.Wait.Async;
				co.m_waitOn = op;
				return true;
			}
			IEnumerator nested = current as IEnumerator;
			if (nested != null) {
				co.m_stack.Push(nested);
				return false;
			}
			co.m_wait = Coroutine.Wait.Frame;
			return true;
		}

		static bool IsReady(Coroutine co) {
			int frame = Time.frameCount;
			switch (co.m_wait) {
			case Coroutine.Wait.Frame:
				return frame > co.m_waitFrame;
			case Coroutine.Wait.Seconds:
				return frame > co.m_waitFrame && Time.time >= co.m_waitUntil;
			case Coroutine.Wait.Custom: {
				if (frame <= co.m_waitFrame) {
					return false;
				}
				bool keep;
				try {
					keep = ((CustomYieldInstruction)co.m_waitOn).keepWaiting;
				} catch (Exception e) {
					Debug.LogException(e);
					keep = false;
				}
				return !keep;
			}
			case Coroutine.Wait.Async:
				return frame > co.m_waitFrame && ((AsyncOperation)co.m_waitOn).isDone;
			default:
				return false;
			}
		}

		static void RunCoroutines() {
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (!co.m_done && !co.m_running && IsReady(co)) {
					Resume(co);
				}
			}
		}

		static void RunEndOfFrameCoroutines() {
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (!co.m_done && !co.m_running && co.m_wait == Coroutine.Wait.EndOfFrame && co.m_waitFrame <= Time.frameCount) {
					Resume(co);
				}
			}
		}

		// ---- the player loop ----

		static void RunStarts() {
			while (s_pendingStart.Count > 0) {
				MonoBehaviour[] batch = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (MonoBehaviour mb in batch) {
					mb.m_startQueued = false;
					if (mb.m_destroyed || mb.m_started || !mb.isActiveAndEnabled) {
						continue;
					}
					mb.m_started = true;
					object result = Call(mb, "Start");
					IEnumerator routine = result as IEnumerator;
					if (routine != null && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) {
						StartCoroutine(mb, routine, null);
					}
				}
			}
		}

		static void RunMessage(string name) {
			foreach (MonoBehaviour mb in s_behaviours.ToArray()) {
				if (mb.m_destroyed || !mb.m_started || !mb.m_enabled || !mb.m_onEnableCalled) {
					continue;
				}
				MethodInfo m = FindMethodWithParams(mb.GetType(), name, 0);
				if (m != null && mb.m_gameObject.activeInHierarchy) {
					Invoke(mb, m, null);
				}
			}
		}

		/// <summary>
		/// This step calls no FixedUpdate or OnGUI and draws nothing, unlike Unity's loop; only
		/// Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys and a pending
		/// scene load run, in that order.
		/// </summary>
		internal static void Step(float deltaTime) {
			Time.Advance(deltaTime);
			Input.BeginFrame();
			s_phase = Phase.Start;
			RunStarts();
			s_phase = Phase.Update;
			RunMessage("Update");
			s_phase = Phase.Coroutines;
			RunCoroutines();
			s_phase = Phase.LateUpdate;
			RunMessage("LateUpdate");
			s_phase = Phase.EndOfFrame;
			RunEndOfFrameCoroutines();
			// Destroys come after the end-of-frame coroutines, so those coroutines still see
			// objects passed to Destroy this frame; Unity destroys before rendering, and so before
			// WaitForEndOfFrame resumes.
			s_phase = Phase.Destroy;
			RunDestroys();
			s_phase = Phase.SceneLoad;
			SceneManagement.SceneManager.RunPendingLoad();
			s_phase = Phase.Idle;
		}

		// Drops every object without messages and clears the loop's state.
		internal static void Reset() {
			foreach (GameObject go in s_objects.ToArray()) {
				if (!go.m_destroyed && go.m_transform.m_parent == null) {
					DestroyGameObject(go, false);
				}
			}
			foreach (GameObject go in s_objects.ToArray()) {
				go.m_destroyed = true;
				go.m_live = false;
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_pendingStart.Clear();
			foreach (Coroutine co in s_coroutines) {
				co.m_done = true;
				co.m_stack.Clear();
			}
			s_coroutines.Clear();
			foreach (Object obj in s_destroyQueue) {
				obj.m_destroyPending = false;
			}
			s_destroyQueue.Clear();
			s_timedDestroy.Clear();
			s_phase = Phase.Idle;
		}

		// ---- Instantiate ----

		// A copy of the object as a new root, at its source's world place (or at position and rotation when
		// hasPosition), awoken in the world; an asset that is no GameObject or Component is copied plainly.
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool hasPosition) {
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceGo = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceGo == null && sourceComponent != null) {
				sourceGo = sourceComponent.m_gameObject;
			}
			if (sourceGo == null) {
				Object copyAsset = original.CloneShallow();
				copyAsset.name = original.name + "(Clone)";
				return copyAsset;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(sourceGo, map);
			CopyFields(map);
			copy.name = sourceGo.name + "(Clone)";
			Transform ct = copy.m_transform;
			Transform st = sourceGo.m_transform;
			if (hasPosition) {
				ct.position = position;
				ct.rotation = rotation;
			} else if (st.m_parent != null) {
				ct.m_localPosition = st.position;
				ct.m_localRotation = st.rotation;
			}
			MakeLiveTree(copy);
			Activated(copy);
			if (sourceComponent != null) {
				return (Object)map[sourceComponent];
			}
			return copy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map) {
			var copy = new GameObject(source.name, false);
			copy.m_activeSelf = source.m_activeSelf;
			copy.m_tag = source.m_tag;
			copy.m_layer = source.m_layer;
			map[source] = copy;
			Transform st = source.m_transform;
			Transform ct = copy.m_transform;
			map[st] = ct;
			ct.m_localPosition = st.m_localPosition;
			ct.m_localRotation = st.m_localRotation;
			ct.m_localScale = st.m_localScale;
			foreach (Component c in source.m_components) {
				if (c is Transform || c.m_destroyed) {
					continue;
				}
				Component nc = CreateComponent(copy, c.GetType());
				Behaviour b = c as Behaviour;
				if (b != null) {
					((Behaviour)nc).m_enabled = b.m_enabled;
				}
				map[c] = nc;
			}
			foreach (Transform child in st.m_children) {
				GameObject childCopy = CloneTree(child.m_gameObject, map);
				childCopy.m_transform.m_parent = ct;
				ct.m_children.Add(childCopy.m_transform);
			}
			return copy;
		}

		internal static bool IsEngineBase(Type t) {
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		static void CopyFields(Dictionary<object, object> map) {
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
				Component source = pair.Key as Component;
				if (source == null || source is Transform) {
					continue;
				}
				object target = pair.Value;
				for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType) {
					// The stand-ins' own components keep their whole state, as the engine's native ones do;
					// a game script gets only its serialized fields, as in Unity (the rest keep their initial values).
					bool script = IsScriptAssembly(t.Assembly);
					foreach (FieldInfo f in t.GetFields(kInstanceAll)) {
						if (f.IsLiteral) {
							continue;
						}
						if (script && !IsSerialized(f)) {
							continue;
						}
						object value = f.GetValue(source);
						try {
							f.SetValue(target, script ? CopySerialized(value, map, 0) : Remap(value, map));
						} catch (FieldAccessException) {
						}
					}
				}
			}
		}

		static bool IsScriptAssembly(Assembly assembly) {
			string name = assembly.GetName().Name;
			return assembly != typeof(Object).Assembly && name != "Plugins";
		}

		// Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can store.
		internal static bool IsSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) {
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) {
				return false;
			}
			return IsSerializableType(f.FieldType, 0);
		}

		static bool IsSerializableType(Type type, int depth) {
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) {
				return true;
			}
			if (depth == 0 && type.IsArray && type.GetArrayRank() == 1) {
				return IsSerializableType(type.GetElementType(), depth + 1);
			}
			if (depth == 0 && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				return IsSerializableType(type.GetGenericArguments()[0], depth + 1);
			}
			if (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type) || type.IsGenericType) {
				return false;
			}
			return type.Assembly == typeof(Object).Assembly && type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
		}

		// A deep copy of a serialized value: engine objects remapped into the copy, collections and
		// [Serializable] classes copied member by member.
		static object CopySerialized(object value, Dictionary<object, object> map, int depth) {
			if (value == null || value is Object || value is string || value.GetType().IsValueType || depth > 7) {
				return Remap(value, map);
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CopySerialized(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null) {
				IList copy = (IList)Activator.CreateInstance(value.GetType(), list.Count);
				foreach (object item in list) {
					copy.Add(CopySerialized(item, map, depth + 1));
				}
				return copy;
			}
			object result = Activator.CreateInstance(value.GetType(), true);
			for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(kInstanceAll)) {
					if (IsSerialized(f)) {
						f.SetValue(result, CopySerialized(f.GetValue(value), map, depth + 1));
					}
				}
			}
			return result;
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null) {
				return null;
			}
			object mapped;
			if (value is Object) {
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null) {
				if (array.Rank != 1) {
					return array.Clone();
				}
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type, source.Count);
				foreach (object item in source) {
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// A [Serializable] class of a plug-in (an NGUI EventDelegate): copied, its serialized fields remapped
			// into the copy, as Unity copies it (its [NonSerialized] fields start blank).
			if (type.IsClass && type != typeof(string) && type.Assembly != typeof(Object).Assembly && type.IsDefined(typeof(SerializableAttribute), false)) {
				object copy = Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(kInstanceAll)) {
						if (!f.IsLiteral && !f.IsStatic && (f.Attributes & FieldAttributes.NotSerialized) == 0) {
							f.SetValue(copy, Remap(f.GetValue(value), map));
						}
					}
				}
				return copy;
			}
			return value;
		}
	}
}
