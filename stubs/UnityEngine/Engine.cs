// The frame driver that plays Unity's player loop for the host and the tests (not a Unity type):
// object registry, Start/Update/FixedUpdate/OnAnimatorMove/LateUpdate, coroutines, triggers, deferred
// Destroy, Instantiate's deep clone, SendMessage dispatch and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static event Action Frame;
		public static List<string> Log = new List<string>();
		public static bool Echo = true;
		// XZ distance within which a pawn is inside another collider (and |dy| below TriggerHeight).
		public static float TriggerRadius = 0.1f, TriggerHeight = 1f;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static Dictionary<GameObject, HashSet<Collider>> contacts = new Dictionary<GameObject, HashSet<Collider>>();
		static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static double clock, fixedAccum;
		internal static int frameCount;


		public static void Step(float dt = 1f / 30f)
		{
			frameCount++;
			clock += dt;
			Time.deltaTime = dt;
			Raise(Frame);
			SceneManagement.SceneManager.LoadPending();
			while (startQueue.Count > 0)
			{
				MonoBehaviour mb = startQueue[0];
				startQueue.RemoveAt(0);
				mb.startQueued = false;
				if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			RunAll("Update");
			foreach (Coroutine c in routines.ToList())
			{
				if (c.done || c.yieldFrame >= frameCount || clock + 1e-6 < c.resumeAt) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.waitAsync != null && !c.waitAsync.isDone) continue;
				Advance(c);
			}
			Time.deltaTime = Time.fixedDeltaTime;
			// FixedUpdate runs after Update and the coroutine pass, once for each whole fixed step
			// in the accumulated time, whereas Unity runs a frame's fixed steps before Update.
			for (fixedAccum += dt; fixedAccum >= Time.fixedDeltaTime - 1e-6; fixedAccum -= Time.fixedDeltaTime) RunAll("FixedUpdate");
			Time.deltaTime = dt;
			RunAll("OnAnimatorMove");
			RunAll("LateUpdate");
			// Trigger messages go out once a frame after LateUpdate, whereas Unity sends them from
			// the physics step right after FixedUpdate.
			CheckTriggers();
			foreach (KeyValuePair<Object, double> d in destroyQueue.ToList())
				if (clock + 1e-6 >= d.Value) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			SceneManagement.SceneManager.FinishUnloads();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			double end = clock + seconds - 1e-6;
			while (clock < end) Step();
		}

		public static void Reset()
		{
			// The old scene's objects are gone: handlers they left in static events (billing, store) see them as destroyed.
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); routines.Clear(); startQueue.Clear(); destroyQueue.Clear(); contacts.Clear();
			Frame = null;
			clock = 0; fixedAccum = 0; frameCount = 0;
			Time.deltaTime = 0;
			Log.Clear();
			Input.Reset();
			Random.Reset();
			Application.quitRequested = false;
			SceneManagement.SceneManager.Reset();
			PlayerPrefs.Reload();
		}

		// Host API: a prefab is an object outside every scene; it never runs and Find does not see it.
		// Children parented under it become part of it. Instantiate makes live copies.
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			MarkAsset(g);
			return g;
		}
		internal static void MarkAsset(GameObject g) { foreach (GameObject x in Subtree(g)) { x.asset = true; objects.Remove(x); } }

		internal static void Register(GameObject g)
		{
			objects.Add(g);
			g.sceneHandle = SceneManagement.SceneManager.CurrentHandle();
		}

		internal static List<GameObject> Subtree(GameObject g)
		{
			List<GameObject> r = new List<GameObject>();
			Collect(g.transform, r);
			return r;
		}
		static void Collect(Transform t, List<GameObject> r) { r.Add(t.go); foreach (Transform c in t.children) Collect(c, r); }

		static List<MonoBehaviour> Behaviours(GameObject g) { return g.components.OfType<MonoBehaviour>().ToList(); }

		internal static GameObject Find(string path)
		{
			bool anchored = path.StartsWith("/");
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject g in objects)
			{
				if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.transform.parent;
				int i = parts.Length - 2;
				for (; i >= 0 && t != null && t.go.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!anchored || t == null)) return g;
			}
			return null;
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}
		internal static void QueueStart(MonoBehaviour mb)
		{
			if (mb.started || mb.startQueued) return;
			mb.startQueued = true;
			startQueue.Add(mb);
		}

		// Runs change (an activation or reparenting) and calls Awake/OnEnable or OnDisable on
		// every object whose activeInHierarchy it flips.
		internal static void ChangeActive(GameObject g, Action change)
		{
			List<GameObject> sub = Subtree(g);
			List<bool> before = sub.Select(x => x.activeInHierarchy).ToList();
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				bool now = sub[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (MonoBehaviour mb in Behaviours(sub[i]))
				{
					if (now)
					{
						Awaken(mb);
						if (mb.enabledField && !mb.destroyed) { Call(mb, "OnEnable"); QueueStart(mb); }
					}
					else
					{
						if (mb.enabledField && mb.awoken) Call(mb, "OnDisable");
						StopRoutines(mb, c => true);
					}
				}
			}
		}

		static void RunAll(string method)
		{
			List<MonoBehaviour> due = new List<MonoBehaviour>();
			foreach (GameObject g in objects)
				if (g.activeInHierarchy && (method != "OnAnimatorMove" || g.GetComponent<Animator>() != null))
					foreach (Component c in g.components)
						if (c is MonoBehaviour && ((MonoBehaviour)c).started && Methods(c.GetType(), method).Length > 0) due.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in due)
				if (mb.enabledField && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, method);
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] r;
			if (methodCache.TryGetValue(key, out r)) return r;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		// Calls a parameterless method (Awake, Start, Update...) if the behaviour has one.
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			return m == null ? null : Invoke(mb, m, new object[0]);
		}

		static MethodInfo Pick(MonoBehaviour mb, string name, object value, bool hasArg)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (hasArg)
			{
				MethodInfo one = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value));
				if (one != null) return one;
			}
			return ms.FirstOrDefault(x => x.GetParameters().Length == 0);
		}
		static bool Fits(Type t, object v) { return v == null ? !t.IsValueType || Nullable.GetUnderlyingType(t) != null : t.IsInstanceOfType(v) || Numeric(t) && Numeric(v.GetType()); }
		static bool Numeric(Type t) { return t.IsPrimitive && t != typeof(bool) && t != typeof(char); }

		// A method returning IEnumerator is started as a coroutine unless the caller starts it.
		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object r = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0]))
				args = new[] { Convert.ChangeType(args[0], ps[0].ParameterType) }; // a number given to a parameter of another number type
			Guard(() => r = m.Invoke(mb, args), mb);
			IEnumerator e = r as IEnumerator;
			if (e != null && m.ReturnType == typeof(IEnumerator)) { StartRoutine(mb, e); return null; }
			return r;
		}

		// Calls each handler of an event on its own, so one that throws does not stop the others.
		internal static void Raise(Delegate d, params object[] args)
		{
			if (d != null) foreach (Delegate h in d.GetInvocationList()) Guard(() => h.DynamicInvoke(args), null);
		}

		internal static void Guard(Action a, Object context)
		{
			try { a(); }
			catch (Exception ex)
			{
				while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
				string frame = (ex.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0) ?? "";
				Debug.LogError(ex.GetType().Name + ": " + ex.Message + (context == null ? "" : " (" + context.name + ")") + " " + frame);
			}
		}

		// SendMessage: every MonoBehaviour on an active object that has the method.
		internal static bool Send(GameObject g, string name, object value, bool hasArg, SendMessageOptions options)
		{
			bool found = false;
			if (!(g == null) && g.activeInHierarchy)
				foreach (MonoBehaviour mb in Behaviours(g))
				{
					if (mb.destroyed) continue;
					MethodInfo m = Pick(mb, name, value, hasArg);
					if (m == null)
					{
						if (Methods(mb.GetType(), name).Length > 0)
						{
							found = true;
							Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": the parameters do not match.");
						}
						continue;
					}
					found = true;
					Invoke(mb, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
				}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + (ReferenceEquals(g, null) ? "null" : g.name) + ")");
			return found;
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			if (mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, root = e };
			c.stack.Push(e);
			routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more = false;
				bool failed = true;
				Guard(() => { more = top.MoveNext(); failed = false; }, c.owner);
				if (c.done) return;
				if (failed) { Finish(c); return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.yieldFrame = frameCount; c.resumeAt = 0; c.waitFor = null; c.waitAsync = null;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				// Any other yielded value, including null and Unity's WaitForEndOfFrame or
				// WaitForFixedUpdate, resumes in the next frame's coroutine pass after Update,
				// whereas Unity resumes those two at the end of the same frame and after the next
				// FixedUpdate.
				if (y is WaitForSeconds) c.resumeAt = clock + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) c.waitFor = (Coroutine)y;
				else if (y is AsyncOperation) c.waitAsync = (AsyncOperation)y;
				return;
			}
		}
		static void Finish(Coroutine c) { c.done = true; routines.Remove(c); }

		internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in routines.ToList()) if (c.owner == (object)mb && which(c)) Finish(c);
		}

		// Triggers: an active object with a Collider in its hierarchy and a script with OnTriggerEnter
		// is inside another active collider when their XZ distance is within TriggerRadius.
		static void CheckTriggers()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject g in objects) if (g.activeInHierarchy) foreach (Component c in g.components) if (c is Collider && ((Collider)c).enabled && !c.destroyed) all.Add((Collider)c);
			// Collider positions are taken once a frame (world positions are costly; a whole game must run in seconds).
			Vector3[] at = all.Select(c => c.transform.position).ToArray();
			HashSet<Collider> alive = new HashSet<Collider>(all);
			foreach (GameObject g in objects.ToList())
			{
				if (!g.activeInHierarchy || !g.components.Any(mb => mb is MonoBehaviour && Methods(mb.GetType(), "OnTriggerEnter").Length > 0)) continue;
				HashSet<GameObject> sub = new HashSet<GameObject>(Subtree(g));
				if (!all.Any(c => sub.Contains(c.go))) continue;
				HashSet<Collider> inside;
				if (!contacts.TryGetValue(g, out inside)) contacts[g] = inside = new HashSet<Collider>();
				Vector3 p = g.transform.position;
				for (int i = 0; i < all.Count; i++)
				{
					Collider c = all[i];
					if (sub.Contains(c.go)) continue;
					Vector3 q = at[i];
					// Only positions count here: collider size and shape and any Rigidbody are
					// ignored, whereas Unity tests the collider volumes and needs a Rigidbody on
					// one side.
					bool now = new Vector2(p.x - q.x, p.z - q.z).magnitude <= TriggerRadius && Math.Abs(p.y - q.y) < TriggerHeight;
					// Only the object with the script gets OnTriggerEnter and OnTriggerExit, and
					// there is no OnTriggerStay, whereas Unity sends these messages to the scripts
					// on both objects.
					if (now && inside.Add(c)) Send(g, "OnTriggerEnter", c, true, SendMessageOptions.DontRequireReceiver);
					else if (!now && inside.Remove(c)) Send(g, "OnTriggerExit", c, true, SendMessageOptions.DontRequireReceiver);
				}
				inside.RemoveWhere(c => !alive.Contains(c));
			}
		}

		internal static void QueueDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, double>(o, clock + t)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g != null)
			{
				List<GameObject> sub = Subtree(g);
				foreach (GameObject x in sub)
					if (x.activeInHierarchy) foreach (MonoBehaviour mb in Behaviours(x)) if (mb.enabledField && mb.awoken) Call(mb, "OnDisable");
				foreach (GameObject x in sub)
					foreach (MonoBehaviour mb in Behaviours(x)) if (mb.awoken) Call(mb, "OnDestroy");
				if (g.transform.parentField != null) g.transform.parentField.children.Remove(g.transform);
				foreach (GameObject x in sub) { Forget(x); foreach (Component c in x.components) { c.destroyed = true; Forget(c); } }
			}
			else if (comp is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.isActiveAndEnabled && mb.awoken) Call(mb, "OnDisable");
				if (mb != null && mb.awoken) Call(mb, "OnDestroy");
				comp.go.components.Remove(comp);
				Forget(comp);
			}
			o.destroyed = true;
		}
		static void Forget(Object o)
		{
			GameObject g = o as GameObject;
			if (g != null) { g.destroyed = true; objects.Remove(g); contacts.Remove(g); }
			MonoBehaviour mb = o as MonoBehaviour;
			if (mb != null) { mb.destroyed = true; StopRoutines(mb, c => true); }
		}

		// Instantiate: copies the hierarchy, its transforms and components; fields are copied and any
		// reference to a part of the original hierarchy is pointed at the clone's part.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) return original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> srcs = Subtree(src);
			List<GameObject> clones = new List<GameObject>();
			foreach (GameObject s in srcs)
			{
				GameObject c = new GameObject(s.name);
				c.activeSelfField = s.activeSelfField;
				c.layer = s.layer;
				map[s] = c; map[s.transform] = c.transform;
				clones.Add(c);
				Transform st = s.transform, ct = c.transform;
				ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
				if (s != src) { ct.parentField = (Transform)map[st.parentField]; ct.parentField.children.Add(ct); }
			}
			for (int i = 0; i < srcs.Count; i++)
				foreach (Component sc in srcs[i].components)
				{
					if (sc is Transform && !(sc is RectTransform) || sc.destroyed) continue;
					Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
					cc.go = clones[i];
					clones[i].components.Add(cc);
					map[sc] = cc;
				}
			foreach (KeyValuePair<object, object> kv in map.ToList())
				if (kv.Key is Component && !(kv.Key is Transform && !(kv.Key is RectTransform))) CopyFields(kv.Key, kv.Value, map);
			GameObject root = clones[0];
			root.name = src.name + "(Clone)";
			if (parent != null) { root.transform.parentField = parent; parent.children.Add(root.transform); if (parent.go.asset) MarkAsset(root); }
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			foreach (GameObject c in clones)
				if (c.activeInHierarchy)
					foreach (MonoBehaviour mb in Behaviours(c))
					{
						Awaken(mb);
						if (mb.enabledField && !mb.destroyed && c.activeInHierarchy) { Call(mb, "OnEnable"); QueueStart(mb); }
					}
			return original is GameObject ? root : (Object)map[original];
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).enabledField = ((Behaviour)src).enabledField;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// For a type from this assembly every writable field is copied, private ones
					// included, whereas Unity's Instantiate copies only public or [SerializeField]
					// fields it can serialize.
					if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			object m;
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Array a = v as Array;
			if (a != null)
			{
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(vt);
				foreach (object x in (IList)v) r.Add(CopyValue(x, map));
				return r;
			}
			// a stand-in's [Serializable] class (NGUI's EventDelegate) is copied by value, as Unity serializes it
			if (vt.IsClass && vt.IsSerializable && vt.Assembly == typeof(Engine).Assembly && !(v is IEnumerable))
			{
				object r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
				foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(r, CopyValue(f.GetValue(v), map));
				return r;
			}
			// Any other value ends up shared by the clone and the original, such as a Dictionary,
			// a class Unity does not serialize, or a [Serializable] class from another assembly.
			// Unity would copy the last of these and give the others the clone's own initial
			// value.
			return v;
		}
	}
}
