// Stand-in for the Unity engine (UnityEngine): the player loop that Unity runs (messages, coroutines, triggers, destroy, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly HashSet<long> touching = new HashSet<long>();
		/// <summary>Callbacks that plugins deliver on the next frame, as native SDKs answer through the message queue.</summary>
		internal static readonly List<Action> later = new List<Action>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.children.ToList())
				foreach (var g in Hierarchy(child.gameObject)) yield return g;
		}

		static MethodInfo Find(Type type, string message)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethod(message, All | BindingFlags.DeclaredOnly);
				if (m != null) return m;
			}
			return null;
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			var m = Find(c.GetType(), message);
			if (m == null) return;
			object result;
			try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return; }
			var routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
		}

		/// <summary>As Unity's serializer leaves them on a new script: serialized arrays, lists and [Serializable] objects are never null.</summary>
		internal static void Serialize(Component c)
		{
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(c) != null) continue;
					var ft = f.FieldType;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		/// <summary>As Unity does, a script's exception is logged and stops only that call or coroutine.</summary>
		internal static void Report(Exception e)
		{
			Host.Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static void Awake(Behaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static IEnumerable<Behaviour> Live()
		{
			return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.ToList()).OfType<Behaviour>().Where(b => !b.destroyed && b.enabled);
		}

		internal static void Step(Coroutine co)
		{
			if (co.done) return;
			if (co.owner.destroyed || co.owner.gameObject.destroyed) { co.done = true; return; }
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { co.done = true; return; }
			var y = co.routine.Current;
			co.waiting = null;
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is IEnumerator) co.waiting = co.owner.StartCoroutine((IEnumerator)y);
			else if (y is Coroutine || y is AsyncOperation || y is WWW) co.waiting = y;
			else co.resumeAt = 0;
		}

		static bool Ready(Coroutine co)
		{
			if (co.waiting is Coroutine) return ((Coroutine)co.waiting).done;
			if (co.waiting is AsyncOperation) return ((AsyncOperation)co.waiting).isDone;
			if (co.waiting is WWW) return ((WWW)co.waiting).isDone;
			return Time.time >= co.resumeAt;
		}

		internal static void Frame(float delta)
		{
			Time.unscaledDelta = delta;
			Time.deltaTime = delta * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			var answers = later.ToList();
			later.Clear();
			foreach (var answer in answers) answer();
			foreach (var b in Live())
				if (!b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
			// FixedUpdate runs exactly once per frame here, whatever the delta, where Unity runs
			// it zero or more times on a fixed timestep.
			foreach (var b in Live()) Send(b, "FixedUpdate");
			// Only BoxCollider2D pairs are tested and only OnTriggerEnter2D is sent, while Unity
			// also sends OnTriggerStay2D and OnTriggerExit2D and needs a trigger collider and a
			// Rigidbody2D on one side.
			Triggers();
			foreach (var b in Live()) Send(b, "Update");
			var running = coroutines.ToList();
			foreach (var co in running)
				if (!co.done && co.owner.gameObject.activeInHierarchy && Ready(co)) Step(co);
			coroutines = coroutines.Where(c => !c.done).ToList();
			GUI.BeginFrame();
			// OnGUI is called once per frame here, while Unity calls it once per GUI event, often
			// several times a frame.
			foreach (var b in Live()) Send(b, "OnGUI");
			Event.current = new Event();
			EndOfFrame();
		}

		internal static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			Application.FinishLoad();
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			if (go != null)
			{
				foreach (var g in Hierarchy(go).ToList())
				{
					foreach (var c in g.components.ToList())
					{
						var b = c as Behaviour;
						if (b != null && b.awoken) { if (b.enabled && g.activeInHierarchy) Send(b, "OnDisable"); Send(b, "OnDestroy"); }
						c.destroyed = true;
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			var comp = o as Component;
			if (comp != null)
			{
				var b = comp as Behaviour;
				if (b != null && b.awoken) { if (b.enabled && comp.gameObject.activeInHierarchy) Send(b, "OnDisable"); Send(b, "OnDestroy"); }
				comp.gameObject.components.Remove(comp);
			}
			o.destroyed = true;
		}

		static void Triggers()
		{
			var boxes = objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(b => b.enabled && !b.destroyed)
				.Select(b => new { box = b, min = b.MinX, max = b.MaxX }).OrderBy(b => b.min).ToList();
			var now = new HashSet<long>();
			// sweep along x: only boxes whose x ranges meet are tested
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count && boxes[j].min <= boxes[i].max; j++)
				{
					var a = boxes[i].box; var b = boxes[j].box;
					if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
					long key = Key(a, b);
					now.Add(key);
					if (touching.Contains(key)) continue;
					foreach (var s in a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!s.destroyed && s.enabled) Send(s, "OnTriggerEnter2D", b);
					foreach (var s in b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!s.destroyed && s.enabled) Send(s, "OnTriggerEnter2D", a);
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		static long Key(Object a, Object b)
		{
			long x = a.id, y = b.id;
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var sourceComponent = original as Component;
			var source = sourceComponent != null ? sourceComponent.gameObject : original as GameObject;
			// An original that is neither a GameObject nor a Component is returned itself,
			// uncloned, where Unity would make a copy of it.
			if (source == null) return original;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
				foreach (var g in Hierarchy(copy).ToList())
					foreach (var b in g.components.OfType<Behaviour>().ToList())
						if (g.activeInHierarchy) { Awake(b); if (b.enabled) Send(b, "OnEnable"); }
			return sourceComponent != null ? map[sourceComponent] : copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				Serialize(n);
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (var child in source.transform.children.ToList())
			{
				var cc = CopyTree(child.gameObject, map);
				cc.transform.parentInternal(copy.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
				{
					// Unity copies what it serializes: public fields and [SerializeField] ones, not [NonSerialized] or readonly.
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					// Only Unity objects, arrays and List<T> are remapped, so any other
					// serializable class value is shared by reference with the original, where
					// Unity gives the clone its own copy.
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			var b = from as Behaviour;
			if (b != null) ((Behaviour)to).enabled = b.enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var array = value as Array;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	internal static class TransformExtensions
	{
		internal static void parentInternal(this Transform t, Transform p)
		{
			var local = t.localPosition;
			t.parent = p;
			t.localPosition = local;
		}
	}
}
