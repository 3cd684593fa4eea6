// Stand-in only: the player loop of the stand-in engine. The host (the example, a test) builds scenes,
// steps frames and resets the world here; nothing of this exists in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal sealed class SceneRecord { public string name; public int handle; }
		sealed class SceneOp { public bool load; public string name; public AsyncOperation op; public int frame; }
		sealed class Timed { public MonoBehaviour owner; public Object target; public string method; public double at; }

		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timed> invokes = new List<Timed>();
		static readonly List<Timed> destroys = new List<Timed>();
		static readonly List<Action> nextFrame = new List<Action>();
		static readonly List<SceneOp> sceneOps = new List<SceneOp>();
		internal static readonly List<SceneRecord> loaded = new List<SceneRecord>();
		internal static SceneRecord active, building;
		static SceneRecord keep;
		static int nextHandle = 1;
		static int templateDepth;
		static double clock;

		/// <summary>What SceneManager.LoadSceneAsync(name) builds: the scene's objects, made in code.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		public static int FrameCount { get; private set; }

		public static int ScreenWidth { get => Screen.width; set => Screen.width = value; }
		public static int ScreenHeight { get => Screen.height; set => Screen.height = value; }

		/// <summary>The folder behind Application.persistentDataPath (PlayerPrefs live there).</summary>
		public static string DataPath { get => Application.persistentDataPath; set => Application.SetDataPath(value); }

		internal static IEnumerable<GameObject> Live => all.Where(g => !g.destroyed && !IsTemplate(g)).ToArray();

		static bool IsTemplate(GameObject go) => go.transform.root.gameObject.template;

		internal static void Register(GameObject go)
		{
			if (templateDepth > 0) go.template = true;
			else go.sceneOf = Wrap(building ?? active);
			all.Add(go);
		}

		internal static Scene Wrap(SceneRecord rec) => rec == null ? default(Scene) : new Scene(rec.name, rec.handle);
		static SceneRecord Find(Scene scene) => loaded.FirstOrDefault(r => r.handle == scene.handle);

		static bool CanRun(GameObject go)
		{
			if (go.destroyed || IsTemplate(go) || !go.activeInHierarchy) return false;
			return building == null || go.scene.handle != building.handle;
		}

		#region Lifecycle
		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && CanRun(c.gameObject)) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				pendingStarts.Add(mb);
				mb.SendMessageNow("Awake");
			}
			if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enableSent = true;
				mb.SendMessageNow("OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableSent) return;
			mb.enableSent = false;
			mb.SendMessageNow("OnDisable");
		}

		static IEnumerable<GameObject> ActiveTree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					foreach (var g in ActiveTree(child.gameObject)) yield return g;
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				foreach (var g in Tree(child.gameObject)) yield return g;
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (var g in ActiveTree(go).ToArray())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (nowActive) { if (CanRun(g)) Wake(mb); }
					else
					{
						Disable(mb);
						foreach (var co in coroutines) if (co.owner == mb) co.stopped = true;
					}
				}
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool value)
		{
			if (!CanRun(mb.gameObject)) return;
			if (value) Wake(mb); else Disable(mb);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is Component comp && !(obj is Transform))
			{
				if (comp is MonoBehaviour mb) { Disable(mb); if (mb.awoken) mb.SendMessageNow("OnDestroy"); }
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null) { obj.destroyed = true; return; }
			var tree = Tree(go).ToArray();
			foreach (var g in tree)
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					Disable(mb);
					if (mb.awoken) mb.SendMessageNow("OnDestroy");
				}
			foreach (var g in tree)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
				all.Remove(g);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		internal static void DestroyLater(Object obj, float t) =>
			destroys.Add(new Timed { target = obj, at = clock + t });

		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (keep == null) keep = new SceneRecord { name = "DontDestroyOnLoad", handle = nextHandle++ };
			// For a child object the whole root moves to the kept scene; Unity only accepts root
			// objects and warns for others.
			go.transform.root.gameObject.sceneOf = Wrap(keep);
		}
		#endregion

		#region Coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.finished = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.stopped || co.finished) return;
			var routine = co.stack.Peek();
			if (!routine.MoveNext()) { co.finished = true; coroutines.Remove(co); return; }
			co.waitingFor = routine.Current;
			co.resumeAt = FrameCount + 1;
			if (routine.Current is WaitForSeconds wait) co.resumeAt = clock + wait.seconds;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.waitingFor)
			{
				case WaitForSeconds _: return clock + 1e-5 >= co.resumeAt;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.finished || other.stopped;
				// Any other yielded value, null included, resumes one frame later; Unity would run
				// a yielded IEnumerator such as WaitUntil as a nested routine and time
				// WaitForSecondsRealtime in real seconds.
				default: return FrameCount >= co.resumeAt;
			}
		}

		internal static void NextFrame(Action action) => nextFrame.Add(action);

		internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
			invokes.Add(new Timed { owner = owner, method = method, at = clock + time });
		#endregion

		#region Scenes
		internal static AsyncOperation QueueScene(string name, bool load)
		{
			var op = new AsyncOperation();
			sceneOps.Add(new SceneOp { load = load, name = name, op = op, frame = FrameCount + 1 });
			return op;
		}

		/// <summary>Builds a scene at once (the boot scene); the first scene built becomes the active one.</summary>
		public static Scene BuildScene(string name, Action builder)
		{
			var rec = Build(name, builder);
			SceneManager.RaiseLoaded(Wrap(rec));
			return Wrap(rec);
		}

		static SceneRecord Build(string name, Action builder)
		{
			var rec = new SceneRecord { name = name, handle = nextHandle++ };
			loaded.Add(rec);
			if (active == null) active = rec;
			var outer = building;
			building = rec;
			try { builder?.Invoke(); }
			finally { building = outer; }
			foreach (var go in all.Where(g => g.scene.handle == rec.handle).ToArray())
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
					if (CanRun(go)) Wake(mb);
			return rec;
		}

		static void Unload(string name)
		{
			var rec = loaded.FirstOrDefault(r => r.name == name);
			if (rec == null) return;
			foreach (var go in all.Where(g => g.transform.parent == null && g.sceneOf.handle == rec.handle).ToArray())
				DestroyNow(go);
			loaded.Remove(rec);
			// With no scene left, active becomes null; Unity does not unload the last loaded
			// scene.
			if (active == rec) active = loaded.FirstOrDefault();
			SceneManager.RaiseUnloaded(Wrap(rec));
		}

		internal static Scene SceneByName(string name) => Wrap(loaded.FirstOrDefault(r => r.name == name));

		internal static bool SetActive(Scene scene)
		{
			var rec = Find(scene);
			if (rec == null) return false;
			active = rec;
			return true;
		}
		#endregion

		/// <summary>Makes a template object: it belongs to no scene and runs no script until instantiated.
		/// Objects made inside build (children, components) belong to the template too.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			templateDepth++;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
			finally { templateDepth--; }
		}

		#region Instantiate
		internal static Object Instantiate(Object original)
		{
			var rootGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(rootGo, map);
			foreach (var pair in map.ToArray())
				if (pair.Value is Component c) Remap(c, map);
			copy.template = false;
			copy.sceneOf = Wrap(building ?? active);
			foreach (var go in Tree(copy).ToArray())
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
					if (CanRun(go)) Wake(mb);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			// The copy keeps the source's name; Unity's Instantiate adds "(Clone)" to the copied
			// root's name.
			var go = new GameObject(source.name, true) { tag = source.tag };
			go.CopyActive(source);
			map[source] = go;
			foreach (var c in source.components)
			{
				var clone = (Component)c.ShallowCopy();
				clone.gameObject = go;
				if (clone is MonoBehaviour mb) { mb.awoken = mb.started = mb.enableSent = false; }
				if (clone is Transform t) t.ResetHierarchy();
				go.components.Add(clone);
				map[c] = clone;
			}
			all.Add(go);
			foreach (var child in source.transform.children)
			{
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentRaw(go.transform);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (var type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(Transform) || f.DeclaringType == typeof(Object)) continue;
					var value = f.GetValue(c);
					if (value is Object o) { if (map.TryGetValue(o, out var m)) f.SetValue(c, m); }
					else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is object e && map.TryGetValue(e, out var m2)) copy.SetValue(m2, i);
						f.SetValue(c, copy);
					}
					else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var copy = (IList)Activator.CreateInstance(value.GetType());
						foreach (var e in list) copy.Add(e != null && map.TryGetValue(e, out var m3) ? m3 : e);
						f.SetValue(c, copy);
					}
				}
		}
		#endregion

		#region Frames
		/// <summary>Runs one frame of dt unscaled seconds.</summary>
		public static void Frame(float dt)
		{
			FrameCount++;
			Time.Advance(dt);
			clock += dt * Time.timeScale;

			var callbacks = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (var callback in callbacks) callback();

			foreach (var op in sceneOps.Where(o => o.frame <= FrameCount).ToArray())
			{
				sceneOps.Remove(op);
				if (op.load)
				{
					// A name with no registered builder still loads, as an empty scene; Unity logs
					// an error for a scene missing from the build settings and loads nothing.
					Scenes.TryGetValue(op.name, out var builder);

					var rec = Build(op.name, builder);
					op.op.isDone = true;
					SceneManager.RaiseLoaded(Wrap(rec));
				}
				else
				{
					Unload(op.name);
					op.op.isDone = true;
				}
			}

			for (int pass = 0; pass < 10; pass++)
			{
				var ready = pendingStarts.Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy).ToArray();
				if (ready.Length == 0) break;
				foreach (var mb in ready)
				{
					pendingStarts.Remove(mb);
					if (mb.destroyed || mb.started) continue;
					mb.started = true;
					mb.SendMessageNow("Start");
				}
			}
			pendingStarts.RemoveAll(mb => mb.destroyed);

			foreach (var go in Live)
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
					if (mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy && !go.destroyed)
						mb.SendMessageNow("Update");

			foreach (var co in coroutines.ToArray())
			{
				if (co.stopped || co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (Ready(co)) Step(co);
			}

			foreach (var inv in invokes.Where(i => clock + 1e-5 >= i.at).ToArray())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed) inv.owner.SendMessageNow(inv.method);
			}

			foreach (var d in destroys.Where(i => clock + 1e-5 >= i.at).ToArray())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}

			Input.EndFrame();
		}

		/// <summary>Runs frames of 1/60 s for the given scaled-or-not seconds of frames.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60f);
			for (int i = 0; i < frames; i++) Frame(1f / 60f);
		}

		/// <summary>Sends OnApplicationPause(paused) to every running script, as the OS does.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (var go in Live)
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
					if (mb.awoken && !mb.destroyed) mb.SendMessageNow("OnApplicationPause", paused);
		}

		/// <summary>Clears every object, scene, time and stand-in state (the data folder stays).</summary>
		public static void Reset()
		{
			foreach (var go in all.Where(g => g.transform.parent == null).ToArray())
			{
				try { DestroyNow(go); }
				catch (Exception) { foreach (var g in Tree(go)) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; } }
			}
			all.Clear(); pendingStarts.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); sceneOps.Clear();
			loaded.Clear(); active = building = keep = null; templateDepth = 0;
			Scenes.Clear();
			clock = 0; FrameCount = 0;
			Time.Reset();
			SceneManager.ResetEvents();
			Screen.width = 1080; Screen.height = 1920;
			Input.Reset();
			PlayerPrefs.Reload();
			Application.ResetState();
			nextFrame.Clear();
			global::NPBinding.ResetState();
			Advertisements.Advertisement.ResetState();
			GoogleMobileAds.Api.InterstitialAd.ResetState();
			CodeStage.AntiCheat.Detectors.TimeCheatingDetector.failing = false;
			Analytics.Analytics.events.Clear();
		}
		#endregion
	}
}
