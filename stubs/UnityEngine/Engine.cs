// Stand-in for the Unity engine's player loop. Not a Unity API: the host (host/) calls Engine to load its
// scene objects, run frames, deliver key events and GUI clicks and pause or resume the app, and the
// engine calls the scripts' messages (Awake, Start, Update, OnGUI, OnApplicationPause, OnDestroy) by name
// as Unity does: on the most derived class that declares the method, public or private.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		static List<GameObject> objects = new List<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static bool loading;
		static bool appPaused;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static List<AudioSource> audioSources = new List<AudioSource>();
		static List<Animation> animations = new List<Animation>();

		internal static IEnumerable<GameObject> Objects() { return objects.ToArray(); }
		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Clears every object, the clock, the input and the cached preferences.</summary>
		public static void Reset() {
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); toDestroy.Clear(); pendingAwake.Clear(); audioSources.Clear(); animations.Clear();
			appPaused = false;
			Time.time = 0f; Time.deltaTime = 0f;
			Input.Clear();
			PlayerPrefs.Reload();
			GUI.clicked = null;
			Event.current = null;
		}

		/// <summary>Builds a scene: Awake is held back until every object and value is in place, as when Unity loads a scene.</summary>
		public static void LoadScene(Action build) {
			loading = true;
			try { build(); } finally { loading = false; }
			List<MonoBehaviour> todo = new List<MonoBehaviour>(pendingAwake);
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in todo) TryAwake(mb);
		}

		internal static void Added(Component c) {
			Serialized(c);
			if (c is AudioSource) audioSources.Add((AudioSource)c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (loading) pendingAwake.Add(mb);
			else TryAwake(mb);
		}
		/// <summary>As Unity's serializer does for a script in a scene: public fields that hold no value get
		/// an empty string, array or list, or a new instance of a [Serializable] class.</summary>
		static void Serialized(object o) {
			if (!(o is MonoBehaviour)) return;
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(o, Activator.CreateInstance(ft));
				}
			}
		}

		static void TryAwake(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
		}
		internal static void AwakeAll(GameObject go) {
			if (loading || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(false)) TryAwake(mb);
		}

		static MethodInfo Find(Type t, string name, int args) {
			string key = t.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType) {
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= args) { found = m; break; }
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}
		/// <summary>Calls the named message on one script; returns false when it has none.</summary>
		public static bool Call(MonoBehaviour mb, string name, object arg) {
			MethodInfo m = Find(mb.GetType(), name, arg == null ? 0 : 1);
			if (m == null) return false;
			try {
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + mb.GetType().Name + "." + name + "\n" + e.InnerException.StackTrace);
			}
			return true;
		}
		internal static bool Send(GameObject go, string name, object arg) {
			bool any = false;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && Call(mb, name, arg)) any = true;
			}
			return any;
		}

		static List<MonoBehaviour> Live() {
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.enabled && !mb.destroyed) l.Add(mb);
				}
			}
			return l;
		}

		/// <summary>Runs one frame of dt seconds: audio clocks, Start for new scripts, then Update. An app in the background runs no frames.</summary>
		public static void Frame(float dt) {
			if (appPaused) return;
			Time.deltaTime = dt;
			Time.time += dt;
			Input.BeginFrame();
			foreach (AudioSource a in audioSources.ToArray()) a.Advance(dt);
			animations.RemoveAll(a => a.destroyed);
			foreach (Animation a in animations.ToArray()) if (a.gameObject.activeInHierarchy) a.Advance(dt);
			foreach (MonoBehaviour mb in Live()) {
				if (mb.started || !mb.enabled || mb.destroyed) continue;
				TryAwake(mb);
				mb.started = true;
				Call(mb, "Start", null);
			}
			foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update", null);
			Flush();
		}

		/// <summary>Delivers a key press: Input.GetKeyDown sees it during the next frame, OnGUI gets it now as a KeyDown event.</summary>
		public static void Key(KeyCode key, bool shift, bool alt) {
			Input.Press(key);
			Event e = new Event();
			e.type = EventType.KeyDown;
			e.keyCode = key;
			e.shift = shift;
			e.alt = alt;
			Gui(e);
		}
		/// <summary>Delivers a click on the GUI.Button with this label; returns whether some OnGUI pass drew it.</summary>
		public static bool GuiClick(string label) {
			GUI.clicked = label;
			GUI.clickTaken = false;
			Event e = new Event();
			e.type = EventType.MouseDown;
			Gui(e);
			GUI.clicked = null;
			return GUI.clickTaken;
		}
		static void Gui(Event e) {
			Event.current = e;
			foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "OnGUI", null);
			Event.current = null;
			Flush();
		}

		/// <summary>Sends OnApplicationPause(paused) to every live script.</summary>
		public static void Pause(bool paused) {
			appPaused = paused;
			foreach (MonoBehaviour mb in Live()) Call(mb, "OnApplicationPause", paused);
		}

		internal static void Animate(Animation a) { if (!animations.Contains(a)) animations.Add(a); }


		internal static void Destroy(Object o) { if (!ReferenceEquals(o, null) && !toDestroy.Contains(o)) toDestroy.Add(o); }
		static void Flush() {
			while (toDestroy.Count > 0) {
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object o) {
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform t in go.transform) DestroyNow(t.gameObject);
				foreach (Component c in go.components.ToArray()) Remove(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null) {
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				Remove(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}
		static void Remove(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken) Call(mb, "OnDestroy", null);
			if (c is AudioSource) audioSources.Remove((AudioSource)c);
			c.destroyed = true;
		}

		/// <summary>Instantiate: copies a GameObject (with its children) or a component's GameObject, pointing
		/// references inside the copied hierarchy at their copies, as Unity does.</summary>
		internal static Object Clone(Object original) {
			if (!(original is GameObject) && !(original is Component)) return original.ShallowCopy();
			GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (Object o in map.Values) { Component c = o as Component; if (c != null) Remap(c, map); }
			copy.transform.SetParentRaw(null);
			List<MonoBehaviour> woken = new List<MonoBehaviour>();
			foreach (Object o in map.Values) {
				if (o is AudioSource) audioSources.Add((AudioSource)o);
				if (o is Animation) Animate((Animation)o);
				if (o is MonoBehaviour) woken.Add((MonoBehaviour)o);
			}
			foreach (MonoBehaviour mb in woken) { if (loading) pendingAwake.Add(mb); else TryAwake(mb); }
			return map[original];
		}
		class RefEq : IEqualityComparer<Object> {
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(false);
			go.name = src.name; go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			foreach (Component c in src.components) {
				Component cc = (Component)c.ShallowCopy();
				cc.gameObject = go;
				MonoBehaviour mb = cc as MonoBehaviour;
				if (mb != null) { mb.awoken = false; mb.started = false; }
				if (cc is Transform) ((Transform)cc).children = new List<Transform>();
				go.components.Add(cc);
				map[c] = cc;
			}
			objects.Add(go);
			foreach (Transform child in src.transform) {
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.SetParentRaw(null);
				cg.transform.SetParentRaw(go.transform);
			}
			return go;
		}
		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.Name == "m_parent" && c is Transform) continue;
					object v = f.GetValue(c);
					if (v == null) continue;
					if (v is Delegate) { f.SetValue(c, null); continue; }
					Object uo = v as Object;
					Object mapped;
					if (uo != null) { if (map.TryGetValue(uo, out mapped)) f.SetValue(c, mapped); continue; }
					if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType())) {
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) {
							Object e = a.GetValue(i) as Object;
							if (e != null && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
						}
						f.SetValue(c, a);
					} else if (v is IList && v.GetType().IsGenericType && !(v is Array)) {
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(e is Object && map.TryGetValue((Object)e, out mapped) ? mapped : e);
						f.SetValue(c, l);
					}
				}
			}
		}
	}
}
