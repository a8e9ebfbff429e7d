// Stand-in only, host-facing: the part of the Unity 3 engine that drives a game. It keeps the loaded
// scene's objects, calls their messages in Unity's frame order (Start, FixedUpdate + physics, Update,
// invokes and coroutines, LateUpdate, OnGUI, deferred Destroy), loads scenes that the host registers,
// keeps the log, takes the host's finger, touches and keys, and records what the last frame showed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class EngineHost
	{
		public class Drawn
		{
			public string Kind, Name, Text;
			public Rect Rect;
			public Color Color;
			public bool Loop;
			public float Volume = 1f;
			public override string ToString()
			{
				if (Kind == "sound")
					return string.Format("sound {0} on {1}{2}{3}", Name, Text, Loop ? " loop" : "",
						Volume < 1f ? string.Format(" volume {0:0.00}", Volume) : "");
				return string.Format("{0} {1}{2} at ({3:0},{4:0}) {5:0}x{6:0}{7}{8}", Kind, Name,
					Text == null ? "" : " \"" + Text.Replace("\n", "\\n") + "\"", Rect.x, Rect.y, Rect.width, Rect.height,
					Color.r < 1f || Color.g < 1f || Color.b < 1f ? string.Format(" rgb ({0:0.00},{1:0.00},{2:0.00})", Color.r, Color.g, Color.b) : "",
					Color.a < 1f ? string.Format(" alpha {0:0.00}", Color.a) : "");
			}
		}
		class InvokeEntry { public MonoBehaviour Target; public string Method; public float Due, Rate; }
		class SceneEntry { public int Index; public string Name; public Action Build; }

		public static float FrameTime = 1f / 30f;
		public const float FixedStep = 0.02f;
		public static bool Echo = true;
		public static readonly List<string> Log = new List<string>();
		public static List<Drawn> LastFrame = new List<Drawn>();

		static readonly List<SceneEntry> scenes = new List<SceneEntry>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static List<Component> batch;
		static bool building;
		static SceneEntry pendingScene;
		static float fixedTime;
		static List<Drawn> recording = new List<Drawn>();

		// ---- scenes ----
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			scenes.RemoveAll(s => s.Index == buildIndex);
			scenes.Add(new SceneEntry { Index = buildIndex, Name = name, Build = build });
		}
		static SceneEntry Scene(int index) { return scenes.Find(s => s.Index == index) ?? Missing("index " + index); }
		static SceneEntry Scene(string name) { return scenes.Find(s => s.Name == name) ?? Missing(name); }
		static SceneEntry Missing(string what) { throw new ArgumentException("no scene registered with " + what); }
		internal static void RequestLoad(int index) { pendingScene = Scene(index); }
		internal static void RequestLoad(string name) { pendingScene = Scene(name); }
		public static void LoadLevel(int index) { Load(Scene(index)); }
		public static void LoadLevel(string name) { Load(Scene(name)); }

		static void Load(SceneEntry scene)
		{
			pendingScene = null;
			Unload();
			Application.loadedLevel = scene.Index;
			Application.loadedLevelName = scene.Name;
			Time.timeSinceLevelLoad = 0f;
			building = true;
			try { scene.Build(); }
			finally { building = false; }
			WakeUp(AllComponents());
		}

		static void Unload()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
		}

		/// <summary>A clean start for tests: no scene, time, input, log or frame record left.</summary>
		public static void Reset()
		{
			Unload();
			pendingScene = null;
			Time.timeScale = 1f; Time.time = 0f; Time.timeSinceLevelLoad = 0f; fixedTime = 0f;
			Input.Clear();
			AudioListener.pause = false;
			Log.Clear();
			LastFrame = new List<Drawn>();
		}

		public static GameObject MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			objects.Remove(go);
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
			return go;
		}

		// ---- objects ----
		internal static void AddObject(GameObject go) { objects.Add(go); }
		static bool InScene(GameObject go) { return !go.isPrefab && !go.destroyed; }

		internal static void ComponentAdded(Component c)
		{
			if (batch != null) batch.Add(c);
			else if (!building) WakeUp(new List<Component> { c });
		}
		internal static void BeginBatch() { batch = new List<Component>(); }
		internal static void EndBatch() { List<Component> b = batch; batch = null; WakeUp(b); }

		static void WakeUp(List<Component> list)
		{
			foreach (Component c in list)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awoken && !b.destroyed && b.gameObject.activeSelf && InScene(b.gameObject))
				{
					b.awoken = true;
					Call(b, "Awake", null);
				}
			}
			foreach (Component c in list)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && b.enabled && !b.destroyed && b.gameObject.activeSelf) Call(b, "OnEnable", null);
			}
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (!InScene(go)) return;
			if (go.activeSelf) { WakeUp(new List<Component>(go.components)); return; }
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				coroutines.RemoveAll(r => r.owner == b);
				if (b.enabled && b.awoken) Call(b, "OnDisable", null);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || !b.awoken || !b.gameObject.activeSelf || !InScene(b.gameObject)) return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable", null);
		}

		internal static void DestroyLater(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				// A Transform passed here takes its whole object with it, unlike Unity, which
				// refuses to destroy a Transform and only logs an error.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c);
				c.owner.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken)
			{
				if (b.enabled && b.gameObject.activeSelf) Call(b, "OnDisable", null);
				Call(b, "OnDestroy", null);
			}
			if (b != null)
			{
				invokes.RemoveAll(i => i.Target == b);
				coroutines.RemoveAll(r => r.owner == b);
			}
			c.destroyed = true;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (!go.activeSelf || go.destroyed) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		static List<Component> AllComponents()
		{
			List<Component> all = new List<Component>();
			foreach (GameObject go in objects) all.AddRange(go.components);
			return all;
		}

		/// <summary>The behaviours that get frame messages: enabled, of active objects of the scene.</summary>
		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!go.activeSelf || go.destroyed) continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.enabled && b.awoken && !b.destroyed) live.Add(b);
				}
			}
			return live;
		}

		internal static IEnumerable<T> LiveComponents<T>() where T : Component
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeSelf || go.destroyed) continue;
				foreach (Component c in go.components.ToArray())
					if (c is T && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) yield return (T)c;
			}
		}

		// ---- messages ----
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && found.Length == 0; t = t.BaseType)
				found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name);
			byName[name] = found;
			return found;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name).Length > 0; }

		/// <summary>Calls a message by name at any visibility; an exception is logged and the frame goes on.</summary>
		internal static object Call(Component target, string name, object arg)
		{
			MethodInfo[] found = Find(target.GetType(), name);
			if (found.Length == 0) return null;
			MethodInfo method = found[0];
			foreach (MethodInfo m in found)
			{
				ParameterInfo[] p = m.GetParameters();
				if (arg == null ? p.Length == 0 : p.Length == 1 && p[0].ParameterType.IsInstanceOfType(arg)) { method = m; break; }
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
			try
			{
				object result = method.Invoke(target, args);
				// Only a Start that returns an IEnumerator becomes a coroutine here; Unity also
				// runs collision and trigger messages written as coroutines, while here their
				// result is returned without being run.
				if (name == "Start" && result is IEnumerator) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
				return result;
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (Exception e) { LogException(e); }
			return null;
		}

		static void LogException(Exception e) { AddLog("Exception: " + e); }

		internal static void AddLog(string line)
		{
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}
		/// <summary>A stand-in's service message: printed at once and kept in the log.</summary>
		public static void Print(string line) { AddLog(line); }

		// ---- invokes and coroutines ----
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { Target = target, Method = method, Due = Time.time + time, Rate = rate });
		}
		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.Target == target && i.Method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.Due > Time.time || !invokes.Contains(entry)) continue;
				if (entry.Rate > 0f) entry.Due += entry.Rate;
				else invokes.Remove(entry);
				if (!entry.Target.destroyed) Call(entry.Target, entry.Method, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (routine == null) { c.done = true; return c; }
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
			}
			catch (Exception e) { LogException(e); Finish(c); return; }
			c.waitingFor = c.routine.Current;
			WaitForSeconds wait = c.waitingFor as WaitForSeconds;
			if (wait != null) c.resumeAt = Time.time + wait.seconds;
		}
		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeSelf) { Finish(c); continue; }
				object w = c.waitingFor;
				// Only WaitForSeconds and a nested Coroutine hold a routine back; any other
				// yielded value, WaitForEndOfFrame and WaitForFixedUpdate included, resumes it on
				// the next frame's pass after the invokes, whereas Unity resumes those two after
				// the frame is drawn and after the physics step.
				if (w is WaitForSeconds && Time.time < c.resumeAt) continue;
				if (w is Coroutine && !((Coroutine)w).done) continue;
				Advance(c);
			}
		}

		// ---- the frame ----
		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
		public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Round(seconds / FrameTime))); }

		static void Frame()
		{
			if (pendingScene != null) Load(pendingScene);
			Input.BeginFrame();
			// Each frame advances by the fixed FrameTime times timeScale rather than by the real
			// time passed, so every frame has the same deltaTime, unlike Unity, which measures it.
			float dt = FrameTime * Time.timeScale;
			Time.time += dt;
			Time.timeSinceLevelLoad += dt;
			foreach (MonoBehaviour b in Live())
				if (!b.started && b.enabled && !b.destroyed) { b.started = true; Call(b, "Start", null); }
			fixedTime += dt;
			// The steps catch up on all accumulated time with no limit such as Unity's
			// Time.maximumDeltaTime, so a FrameTime of 0.1 at timeScale 1 gives about five
			// FixedUpdate and physics steps in every frame.
			while (Time.timeScale > 0f && fixedTime >= FixedStep)
			{
				fixedTime -= FixedStep;
				Time.deltaTime = FixedStep;
				Send("FixedUpdate");
				Physics.Step(FixedStep);
			}
			Time.deltaTime = dt;
			Send("Update");
			RunInvokes();
			RunCoroutines();
			ParticleEmitter.Advance(dt);
			Send("LateUpdate");
			AudioSource.Advance(FrameTime);
			RunGUI();
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			Input.EndFrame();
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour b in Live())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeSelf && Has(b, message)) Call(b, message, null);
		}

		static void RunGUI()
		{
			// Unity sends a Layout event before each other event.
			List<EventType> events = new List<EventType>();
			if (Input.GetMouseButtonDown(0)) events.AddRange(new[] { EventType.Layout, EventType.MouseDown });
			if (Input.GetMouseButtonUp(0)) events.AddRange(new[] { EventType.Layout, EventType.MouseUp });
			events.AddRange(new[] { EventType.Layout, EventType.Repaint });
			recording = new List<Drawn>();
			foreach (EventType type in events)
			{
				Event.current = new Event { type = type };
				foreach (MonoBehaviour b in Live())
				{
					if (!b.started || b.destroyed || !b.enabled || !b.gameObject.activeSelf || !Has(b, "OnGUI")) continue;
					GUI.color = Color.white;
					Call(b, "OnGUI", null);
				}
			}
			foreach (GUIElement e in LiveComponents<GUIElement>())
			{
				GUIText text = e as GUIText;
				GUITexture tex = e as GUITexture;
				Rect r = e.GetScreenRect();
				if (text != null) recording.Add(new Drawn { Kind = "guitext", Name = e.name, Text = text.text, Rect = r, Color = text.material != null ? text.material.color : Color.white });
				else if (tex != null) recording.Add(new Drawn { Kind = "guitexture", Name = e.name, Text = tex.texture != null ? tex.texture.name : null, Rect = r, Color = tex.color });
			}
			Camera cam = Camera.main;
			foreach (Renderer r in LiveComponents<Renderer>())
			{
				if (!r.isVisible) continue;
				Vector3 p = cam.WorldToScreenPoint(r.transform.position);
				recording.Add(new Drawn { Kind = "object", Name = r.name, Rect = new Rect(p.x, p.y, 0f, 0f), Color = Color.white });
			}
			foreach (AudioSource s in LiveComponents<AudioSource>())
				if (s.isPlaying) recording.Add(new Drawn { Kind = "sound", Name = s.clip.name, Text = s.name, Loop = s.loop, Volume = s.volume });
			LastFrame = recording;
		}

		/// <summary>Used by the GUI and by stand-ins (BitmapFont): one draw of the frame's Repaint.</summary>
		public static void RecordDraw(string kind, string name, string text, Rect rect, Color color)
		{
			if (Event.current == null || Event.current.type == EventType.Repaint)
				recording.Add(new Drawn { Kind = kind, Name = name, Text = text, Rect = rect, Color = color });
		}

		public static string DescribeLastFrame()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("scene {0} ({1}), time {2:0.00}s, timeScale {3}\n", Application.loadedLevelName, Application.loadedLevel, Time.timeSinceLevelLoad, Time.timeScale);
			foreach (Drawn d in LastFrame) sb.Append("  ").Append(d).Append('\n');
			return sb.ToString();
		}

		// ---- input from the host (screen pixels, origin bottom-left) ----
		public static void FingerDown(float x, float y) { Input.SetTouch(0, true, x, y); }
		public static void FingerMove(float x, float y) { Input.SetTouch(0, true, x, y); }
		public static void FingerUp() { Input.SetTouch(0, false, float.NaN, float.NaN); }
		public static void SecondFingerDown(float x, float y) { Input.SetTouch(1, true, x, y); }
		public static void SecondFingerMove(float x, float y) { Input.SetTouch(1, true, x, y); }
		public static void SecondFingerUp() { Input.SetTouch(1, false, float.NaN, float.NaN); }
		public static void KeyDown(KeyCode key) { Input.SetKey(key, true); }
		public static void KeyUp(KeyCode key) { Input.SetKey(key, false); }

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationPause", paused);
			foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationFocus", !paused);
		}
	}
}
