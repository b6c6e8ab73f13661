// The Player's commands: the user's hands and eyes on the running game (the host's part; see README). Each runs on the frame thread between two frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player {
	public sealed class PlayerCommands {
		private readonly TextWriter m_out;
		private int m_waitFramesLeft;

		public PlayerCommands(TextWriter output) {
			m_out = output;
		}

		/// <summary>Frames still to run before the next command (set by wait).</summary>
		public int WaitFramesLeft {
			get { return m_waitFramesLeft; }
		}

		/// <summary>Called after each frame.</summary>
		public void FrameDone() {
			if (m_waitFramesLeft > 0) {
				m_waitFramesLeft--;
			}
		}

		/// <summary>Runs one command line; false when it is quit. Blank lines and lines starting with # are skipped.</summary>
		public bool Execute(string line) {
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#", StringComparison.Ordinal)) {
				return true;
			}
			m_out.WriteLine("> " + text);
			string verb = text;
			string rest = string.Empty;
			int space = text.IndexOf(' ');
			if (space > 0) {
				verb = text.Substring(0, space);
				rest = text.Substring(space + 1).Trim();
			}
			try {
				switch (verb) {
				case "tap": Tap(rest); break;
				case "click": Click(rest); break;
				case "type": Type(rest); break;
				case "key": Key(rest); break;
				case "finger": Finger(rest); break;
				case "show": Show(); break;
				case "wait": Wait(rest); break;
				case "quit": return false;
				default:
					m_out.WriteLine("error: unknown command '" + verb + "' (tap, click, type, key, finger, show, wait, quit)");
					break;
				}
			} catch (TargetInvocationException e) {
				m_out.WriteLine("error: " + (e.InnerException ?? e));
			} catch (Exception e) {
				m_out.WriteLine("error: " + e);
			}
			return true;
		}

		// ---- tap <Method> [arg] ----

		private void Tap(string rest) {
			string method = rest;
			string arg = null;
			int space = rest.IndexOf(' ');
			if (space > 0) {
				method = rest.Substring(0, space);
				arg = rest.Substring(space + 1).Trim();
			}
			if (method.Length == 0) {
				m_out.WriteLine("error: tap <Method> [arg]");
				return;
			}

			// The top screen first, then the behaviours under it, then any active behaviour.
			var candidates = new List<MonoBehaviour>();
			ViewController top = TopScreen();
			if (top != null) {
				candidates.Add(top);
				foreach (MonoBehaviour behaviour in top.GetComponentsInChildren<MonoBehaviour>()) {
					if (behaviour.enabled && !candidates.Contains(behaviour)) {
						candidates.Add(behaviour);
					}
				}
			}
			foreach (GameObject go in LiveObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>()) {
					if (behaviour != null && behaviour.enabled && !candidates.Contains(behaviour)) {
						candidates.Add(behaviour);
					}
				}
			}

			bool named = false;
			foreach (MonoBehaviour target in candidates) {
				foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
					if (m.Name != method || m.IsSpecialName || m.IsGenericMethodDefinition || m.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly) {
						continue;
					}
					named = true;
					object[] callArgs;
					if (!BindArguments(m, arg, out callArgs)) {
						continue;
					}
					m_out.WriteLine("tap " + target.GetType().Name + "." + method + " on " + target.gameObject.name);
					m.Invoke(target, callArgs);
					return;
				}
			}
			if (named) {
				m_out.WriteLine("error: " + method + " does not take " + (arg == null ? "no argument" : "'" + arg + "'"));
			} else {
				m_out.WriteLine("error: no public method " + method + " on the top screen or any active behaviour");
			}
		}

		// The call's arguments: the given one (converted to the first parameter's type), the rest optional.
		private static bool BindArguments(MethodInfo m, string arg, out object[] callArgs) {
			ParameterInfo[] parameters = m.GetParameters();
			callArgs = new object[parameters.Length];
			int first = 0;
			if (arg != null) {
				if (parameters.Length == 0) {
					return false;
				}
				object value;
				if (!TryConvert(arg, parameters[0].ParameterType, out value)) {
					return false;
				}
				callArgs[0] = value;
				first = 1;
			}
			for (int i = first; i < parameters.Length; i++) {
				if (!parameters[i].IsOptional) {
					return false;
				}
				callArgs[i] = parameters[i].DefaultValue is DBNull ? null : parameters[i].DefaultValue;
			}
			return true;
		}

		private static bool TryConvert(string text, System.Type type, out object value) {
			value = null;
			System.Type underlying = Nullable.GetUnderlyingType(type) ?? type;
			if (underlying == typeof(string) || underlying == typeof(object)) {
				value = text;
				return true;
			}
			if (underlying.IsEnum) {
				object parsed;
				if (Enum.TryParse(underlying, text, true, out parsed)) {
					value = parsed;
					return true;
				}
				return false;
			}
			if (underlying == typeof(bool)) {
				if (text == "1" || text == "0") {
					value = text == "1";
					return true;
				}
				bool flag;
				if (bool.TryParse(text, out flag)) {
					value = flag;
					return true;
				}
				return false;
			}
			if (underlying.IsPrimitive || underlying == typeof(decimal)) {
				try {
					value = Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
					return true;
				} catch (FormatException) {
					return false;
				} catch (OverflowException) {
					return false;
				}
			}
			// An object of the scene, by name.
			if (underlying == typeof(GameObject) || typeof(Component).IsAssignableFrom(underlying)) {
				foreach (GameObject go in LiveObjects()) {
					if (!go.activeInHierarchy || go.name != text) {
						continue;
					}
					if (underlying == typeof(GameObject)) {
						value = go;
						return true;
					}
					Component component = go.GetComponent(underlying);
					if (component != null) {
						value = component;
						return true;
					}
				}
			}
			return false;
		}

		// ---- click <object name> [n] ----

		private void Click(string rest) {
			string name = rest;
			int n = 1;
			int space = rest.LastIndexOf(' ');
			if (space > 0) {
				int parsed;
				if (int.TryParse(rest.Substring(space + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
					n = parsed;
					name = rest.Substring(0, space).Trim();
				}
			}
			name = Unquote(name);
			if (name.Length == 0 || n < 1) {
				m_out.WriteLine("error: click <object name> [n]");
				return;
			}
			var buttons = new List<GameObject>();
			foreach (GameObject go in LiveObjects()) {
				if (go.activeInHierarchy && go.name == name && go.GetComponent<UIButton>() != null) {
					buttons.Add(go);
				}
			}
			// A finger lands on the screen in front: buttons of the top screen come first, then those of
			// the screens below it, then the rest (a stable sort keeps their order within each).
			List<ViewController> stack = ScreenStack();
			buttons = buttons.OrderBy(go => {
				for (int i = stack.Count - 1; i >= 0; i--) {
					if (go.transform.IsChildOf(stack[i].transform)) {
						return stack.Count - 1 - i;
					}
				}
				return stack.Count;
			}).ToList();
			if (buttons.Count < n) {
				m_out.WriteLine("error: no active button '" + name + "' number " + n + " (found " + buttons.Count + ")");
				return;
			}
			m_out.WriteLine("click " + name + " (" + n + " of " + buttons.Count + ")");
			buttons[n - 1].SendMessage("OnClick");
		}

		// ---- type <text> ----

		private void Type(string text) {
			UIInput input = null;
			ViewController top = TopScreen();
			if (top != null) {
				foreach (UIInput candidate in top.GetComponentsInChildren<UIInput>()) {
					if (candidate.enabled) {
						input = candidate;
						break;
					}
				}
			}
			if (input == null) {
				foreach (GameObject go in LiveObjects()) {
					UIInput candidate = go.activeInHierarchy ? go.GetComponent<UIInput>() : null;
					if (candidate != null && candidate.enabled) {
						input = candidate;
						break;
					}
				}
			}
			if (input == null) {
				m_out.WriteLine("error: no active text field (UIInput)");
				return;
			}
			input.value = text;
			m_out.WriteLine("typed into " + input.gameObject.name);
		}

		// ---- key <KeyCode> ----

		private void Key(string rest) {
			KeyCode key;
			if (!Enum.TryParse(rest, true, out key)) {
				m_out.WriteLine("error: unknown key '" + rest + "' (e.g. key Escape)");
				return;
			}
			EngineHost.PressKey(key);
		}

		// ---- finger <x> <y> ----

		// Where the finger is on the screen (x, y from -1 to 1, left to right, bottom to top), as NGUI keeps the
		// last touch (UICamera.lastWorldPosition in the UI camera's space, lastEventPosition in pixels); a swipe
		// is: finger, then tap the handler the view wires to the drag (e.g. finger 0.5 0, tap OnDragOutEvent).
		private void Finger(string rest) {
			string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x;
			float y;
			if (parts.Length != 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) || Math.Abs(x) > 1f || Math.Abs(y) > 1f) {
				m_out.WriteLine("error: finger <x> <y> (each from -1 to 1)");
				return;
			}
			UICamera.lastWorldPosition = new Vector3(x, y, 0f);
			UICamera.lastEventPosition = new Vector2((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height);
			m_out.WriteLine("finger at " + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture));
		}

		// ---- wait <seconds> ----

		private void Wait(string rest) {
			double seconds;
			if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0) {
				m_out.WriteLine("error: wait <seconds>");
				return;
			}
			m_waitFramesLeft = (int)Math.Ceiling(seconds * Program.m_framesPerSecond);
		}

		// ---- show ----

		/// <summary>The scene, the screen stack bottom to top, the texts of the top screen's active labels and its gauges, then those of message boxes and toasts that are not on the stack, the top bar, the overlays under UirootCommon and the scene objects that are no screen.</summary>
		private void Show() {
			List<ViewController> stack = ScreenStack();
			m_out.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			var names = new List<string>();
			foreach (ViewController screen in stack) {
				names.Add(screen.gameObject.name);
			}
			m_out.WriteLine("screens: " + (names.Count > 0 ? string.Join(" > ", names) : "(none)"));
			ViewController top = stack.Count > 0 ? stack[stack.Count - 1] : null;
			if (top != null) {
				PrintLabels(top.gameObject);
				PrintGauges(top.gameObject);
				PrintButtons(top.gameObject);
			}

			foreach (GameObject go in LiveObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				ViewController panel = (ViewController)go.GetComponent<UIMessageBoxController>() ?? go.GetComponent<UIToastController>();
				if (panel == null || stack.Contains(panel)) {
					continue;
				}
				m_out.WriteLine("[" + go.name + "]");
				PrintLabels(go);
			}

			// What is on screen besides the stack: the top bar (hooks, gold, cash), the overlays under the
			// common UI root (the tutorial), and the scene's own objects that are no screen (Entry's logo,
			// Intro's title, tip and "touch to start").
			foreach (GameObject go in LiveObjects()) {
				if (go.activeInHierarchy && go.GetComponent<UITopController>() != null) {
					PrintSection(go);
				}
			}
			GameObject common = GameObject.FindGameObjectWithTag("UirootCommon");
			UICamera commonCamera = common != null ? common.GetComponentInChildren<UICamera>() : null;
			if (commonCamera != null) {
				foreach (Transform child in commonCamera.transform) {
					if (child.gameObject.activeInHierarchy) {
						PrintSection(child.gameObject);
					}
				}
			}
			foreach (GameObject go in LiveObjects()) {
				if (!go.activeInHierarchy || go.transform.parent != null || go.CompareTag("Uiroot") || go.CompareTag("UirootCommon")) {
					continue;
				}
				ViewController screen = go.GetComponent<ViewController>();
				if (screen != null && stack.Contains(screen)) {
					continue;
				}
				PrintSection(go);
			}
		}

		// The active buttons that do something when clicked (enabled, with an onClick set by the game's code or
		// wired in the view), and the badges: active objects named Sprite(New), by their parent.
		private void PrintButtons(GameObject root) {
			foreach (string line in ButtonLines(root)) {
				m_out.WriteLine(line);
			}
		}

		private static List<string> ButtonLines(GameObject root) {
			var buttons = new List<string>();
			foreach (UIButton button in root.GetComponentsInChildren<UIButton>()) {
				if (button.onClick.Count > 0 && button.isEnabled && !buttons.Contains(button.gameObject.name)) {
					buttons.Add(button.gameObject.name);
				}
			}
			var badges = new List<string>();
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
				if (t.name == "Sprite(New)" && t.parent != null && !badges.Contains(t.parent.name)) {
					badges.Add(t.parent.name);
				}
			}
			var lines = new List<string>();
			if (buttons.Count > 0) {
				lines.Add("  buttons: " + string.Join(", ", buttons));
			}
			if (badges.Count > 0) {
				lines.Add("  badges: " + string.Join(", ", badges));
			}
			return lines;
		}

		// "[name]" and the object's active labels, its textures that are fading in, its buttons and badges; nothing when it has none.
		private void PrintSection(GameObject root) {
			List<string> lines = LabelLines(root);
			foreach (UITexture texture in root.GetComponentsInChildren<UITexture>()) {
				if (texture.enabled && texture.alpha < 1f) {
					lines.Add("  " + texture.gameObject.name + ": alpha " + texture.alpha.ToString("0.00", CultureInfo.InvariantCulture));
				}
			}
			lines.AddRange(ButtonLines(root));
			if (lines.Count == 0) {
				return;
			}
			m_out.WriteLine("[" + root.name + "]");
			foreach (string line in lines) {
				m_out.WriteLine(line);
			}
		}

		private void PrintLabels(GameObject root) {
			foreach (string line in LabelLines(root)) {
				m_out.WriteLine(line);
			}
		}

		// The enabled labels' texts, one line each (line breaks shown as \n).
		private static List<string> LabelLines(GameObject root) {
			var lines = new List<string>();
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>()) {
				if (label.enabled) {
					lines.Add("  " + label.gameObject.name + ": " + (label.text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n"));
				}
			}
			return lines;
		}

		// The gauges the user reads off a filled sprite or texture (tension, fever, a fish's HP, experience):
		// the active ones that are not full.
		private void PrintGauges(GameObject root) {
			foreach (UIBasicSprite gauge in root.GetComponentsInChildren<UIBasicSprite>()) {
				if (gauge.enabled && gauge.fillAmount < 1f) {
					m_out.WriteLine("  " + gauge.gameObject.name + ": fill " + gauge.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
				}
			}
		}

		// ---- the game's screens ----

		private static ViewControllerManager FindManager() {
			foreach (GameObject go in LiveObjects()) {
				ViewControllerManager manager = go.GetComponent<ViewControllerManager>();
				if (manager != null) {
					return manager;
				}
			}
			return null;
		}

		/// <summary>ViewControllerManager's screens, bottom to top (destroyed ones left out).</summary>
		private static List<ViewController> ScreenStack() {
			var stack = new List<ViewController>();
			ViewControllerManager manager = FindManager();
			if (manager == null) {
				return stack;
			}
			FieldInfo field = typeof(ViewControllerManager).GetField("m_activeList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			IEnumerable list = field != null ? field.GetValue(manager) as IEnumerable : null;
			if (list == null) {
				return stack;
			}
			foreach (object item in list) {
				ViewController screen = item as ViewController;
				if (screen != null) {
					stack.Add(screen);
				}
			}
			return stack;
		}

		/// <summary>The top of ViewControllerManager's screen stack, or null.</summary>
		private static ViewController TopScreen() {
			List<ViewController> stack = ScreenStack();
			return stack.Count > 0 ? stack[stack.Count - 1] : null;
		}

		private static List<GameObject> LiveObjects() {
			var objects = new List<GameObject>();
			foreach (GameObject go in EngineHost.AllObjects) {
				if (go != null) {
					objects.Add(go);
				}
			}
			return objects;
		}

		private static string Unquote(string text) {
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') {
				return text.Substring(1, text.Length - 2);
			}
			return text;
		}
	}
}
