// Stand-in for the Unity engine: Engine, the driver (not Unity API) that runs frames: scene loads, the script messages, physics, coroutines and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> gos = new List<GameObject>();
		internal static List<MonoBehaviour> mbs = new List<MonoBehaviour>();
		internal static List<Collider> cols = new List<Collider>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		internal static string pendingScene;
		static bool loading, quitSent;
		static double fixedAccum;
		static long tick;

		// Set by the host: builds the named scene's objects.
		public static Action<string> SceneBuilder;
		public static event Action EndOfFrame;
		public static bool QuitRequested;

		enum Phase { Fixed, Update, End }

		public static void Frame()
		{
			Time.Advance();
			if (pendingScene != null) LoadNow();
			// Start before the first Update, also for behaviours that start others
			for (int i = 0; i < mbs.Count; i++)
			{
				MonoBehaviour mb = mbs[i];
				if (mb.destroyed || mb.started || !mb.live) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			// One fixed step per 0.02 s of scaled time: FixedUpdate, physics, WaitForFixedUpdate
			fixedAccum += Time.deltaTimeD;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-9)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Step();
				Resume(Phase.Fixed);
			}
			Call("Update");
			Resume(Phase.Update);
			Call("LateUpdate");
			Resume(Phase.End);
			// Destroy(obj[, t]) whose time has come
			for (int i = 0; i < doomed.Count; i++)
			{
				if (doomed[i].Value > Time.timeD + 1e-6) continue;
				Object o = doomed[i].Key;
				doomed.RemoveAt(i--);
				DestroyNow(o);
			}
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				Call("OnApplicationQuit");
			}
			gos.RemoveAll(g => g.destroyed);
			mbs.RemoveAll(m => m.destroyed);
			cols.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			routines.RemoveAll(c => c.done);
			Input.EndFrame();
			if (EndOfFrame != null) EndOfFrame();
		}

		public static void Run(float seconds)
		{
			double end = Time.unscaledD + seconds - 1e-6;
			while (Time.unscaledD < end && !QuitRequested) Frame();
		}

		// The live scene objects, roots and children (not prefab templates).
		public static IEnumerable<GameObject> Objects()
		{
			List<GameObject> res = new List<GameObject>();
			foreach (GameObject g in gos) if (!g.destroyed && !g.tr.root.go.isPrefab) res.Add(g);
			return res;
		}

		// Makes go a prefab template: inactive without OnDisable, kept over scene loads, hidden from the scene's finds.
		public static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			go.activeSelfField = false;
			Silence(go);
		}

		static void Silence(GameObject go)
		{
			foreach (Component c in go.comps)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null) continue;
				mb.live = false;
				StopRoutines(mb, r => true);
			}
			foreach (Transform ch in go.tr.children) Silence(ch.go);
		}

		public static void Reset()
		{
			foreach (GameObject g in gos)
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			gos.Clear();
			mbs.Clear();
			cols.Clear();
			bodies.Clear();
			routines.Clear();
			doomed.Clear();
			pendingScene = null;
			loading = quitSent = QuitRequested = false;
			fixedAccum = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Resources.Reset();
			SceneManager.SetActive("");
		}

		static void LoadNow()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in gos.ToArray())
				if (!g.destroyed && (object)g.tr.parentTr == null && !g.isPrefab && !g.dontDestroy) DestroyNow(g);
			SceneManager.SetActive(name);
			// As Unity loads a scene, Awake and OnEnable wait until all its objects and fields are set.
			loading = true;
			try
			{
				if (SceneBuilder != null) SceneBuilder(name);
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject g in gos.ToArray())
				if (!g.destroyed && (object)g.tr.parentTr == null) Activate(g);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour) mbs.Add((MonoBehaviour)c);
			else if (c is Collider) cols.Add((Collider)c);
			else if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		// ---- messages ----
		class Msg
		{
			public MethodInfo m;
			public bool arg;
		}

		static readonly Dictionary<(Type, string), Msg> msgCache = new Dictionary<(Type, string), Msg>();

		internal static MethodInfo FindMethod(Type type, string name, int paramCount, Type argType)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == paramCount && (paramCount == 0 || argType == null || ps[0].ParameterType.IsAssignableFrom(argType))) return m;
				}
			return null;
		}

		internal static void Send(MonoBehaviour mb, string msg) { Send(mb, msg, null, null); }

		internal static void Send(MonoBehaviour mb, string msg, object arg, Type argType)
		{
			Msg h;
			if (!msgCache.TryGetValue((mb.GetType(), msg), out h))
			{
				h = new Msg();
				if (argType != null) h.m = FindMethod(mb.GetType(), msg, 1, argType);
				h.arg = h.m != null;
				if (h.m == null) h.m = FindMethod(mb.GetType(), msg, 0, null);
				msgCache[(mb.GetType(), msg)] = h;
			}
			if (h.m == null) return;
			try
			{
				object r = h.m.Invoke(mb, h.arg ? new object[] { arg } : null);
				if (r is IEnumerator) StartRoutine(mb, (IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static void Call(string msg)
		{
			// as in Unity, a behaviour enabled during this pass gets its first call in the next frame
			List<MonoBehaviour> list = mbs.FindAll(m => !m.destroyed && m.started && m.live);
			foreach (MonoBehaviour mb in list)
				if (!mb.destroyed && mb.live) Send(mb, msg);
		}

		// ---- activation ----
		internal static void Wake(MonoBehaviour mb)
		{
			if (loading || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (!mb.disabled && !mb.live && !mb.destroyed && mb.go.activeInHierarchy)
			{
				mb.live = true;
				Send(mb, "OnEnable");
			}
		}

		// go has just become active in the hierarchy: Awake (first time) and OnEnable on its subtree.
		internal static void Activate(GameObject go)
		{
			if (loading || go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour) Wake((MonoBehaviour)c);
			foreach (Transform ch in go.tr.children.ToArray()) Activate(ch.go);
		}

		// go has just become inactive in the hierarchy: OnDisable on its subtree, whose coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null) continue;
				StopRoutines(mb, r => true);
				if (!mb.live) continue;
				mb.live = false;
				Send(mb, "OnDisable");
			}
			foreach (Transform ch in go.tr.children.ToArray()) if (ch.go.activeSelfField) Deactivate(ch.go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || (object)mb.go == null) return;
			if (!mb.disabled) Wake(mb);
			else if (mb.live)
			{
				mb.live = false;
				Send(mb, "OnDisable");
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, double>(o, Time.timeD + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if ((object)go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				SendDestroy(go);
				if (go.destroyed) return;
				if ((object)go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
				go.tr.parentTr = null;
				MarkDestroyed(go);
				return;
			}
			Component c = o as Component;
			if ((object)c == null)
			{
				o.destroyed = true;
				return;
			}
			// Destroying a Transform is silently ignored in this stub, whereas Unity logs an error
			// that the transform component cannot be destroyed.
			if (c is Transform) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopRoutines(mb, r => true);
				if (mb.live)
				{
					mb.live = false;
					Send(mb, "OnDisable");
				}
				if (mb.awoken) Send(mb, "OnDestroy");
			}
			if ((object)c.go != null) c.go.comps.Remove(c);
			c.destroyed = true;
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnDestroy");
			foreach (Transform ch in go.tr.children.ToArray()) SendDestroy(ch.go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.comps) c.destroyed = true;
			foreach (Transform ch in go.tr.children) MarkDestroyed(ch.go);
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in routines) if ((object)c.owner == mb && !c.done && which(c)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			while (true)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						return;
					}
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.wait = y;
				c.waitFrame = Time.frameCount;
				c.waitTick = tick;
				if (y is WaitForSeconds) c.until = Time.timeD + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void Resume(Phase phase)
		{
			long now = ++tick;
			int n = routines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = routines[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				if (Ready(c, phase, now)) Step(c);
			}
		}

		static bool Ready(Coroutine c, Phase phase, long now)
		{
			object w = c.wait;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed && c.waitTick < now;
			if (w is WaitForEndOfFrame) return phase == Phase.End && c.waitTick < now;
			if (phase != Phase.Update || c.waitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.timeD >= c.until - 1e-5;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}
	}
}
