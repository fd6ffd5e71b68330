// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the messages Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects count as null once destroyed, Destroy only queues them for the engine, and
	/// transforms build world positions, scales and angles from their parents.
	/// </summary>
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && this == null; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }

		public static void Destroy(Object o)
		{
			if (o == null) return;
			Engine.pendingDestroy.Add(o);
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool awoken, asset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (register) Engine.objects.Add(this);
			awoken = true;
		}

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			bool after = activeInHierarchy;
			if (before == after) return;
			foreach (var c in Engine.Hierarchy(this).SelectMany(g => g.components.ToList()))
			{
				var b = c as Behaviour;
				if (b == null) continue;
				if (after) { Engine.Awake(b); if (b.enabled) Engine.Send(b, "OnEnable"); }
				else if (b.awoken && b.enabled) Engine.Send(b, "OnDisable");
			}
		}

		public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }
		public T GetComponentInChildren<T>()
		{
			foreach (var g in Engine.Hierarchy(this))
				if (g.activeInHierarchy || g == this) { var c = g.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Serialize(c);
			var b = c as Behaviour;
			if (b != null && activeInHierarchy && Host.building == 0) { Engine.Awake(b); if (b.enabled) Engine.Send(b, "OnEnable"); }
			return c;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				var root = Engine.objects.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy);
				Transform t = root == null ? null : root.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return Engine.objects.FirstOrDefault(g => g.name == name && !g.destroyed && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(g => g.tag == tag && !g.destroyed && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		internal bool awoken, started;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObject == null || !gameObject.activeInHierarchy) return;
				if (value) { Engine.Awake(this); Engine.Send(this, "OnEnable"); }
				else if (awoken) Engine.Send(this, "OnDisable");
			}
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waiting;
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = this };
			Engine.Step(co);
			if (!co.done) Engine.coroutines.Add(co);
			return co;
		}
		public void StopAllCoroutines()
		{
			foreach (var co in Engine.coroutines.Where(c => c.owner == this)) co.done = true;
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 world = position;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Vector3 lossyScale
		{
			get { var s = parentT == null ? Vector3.one : parentT.lossyScale; return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z); }
		}
		/// <summary>
		/// Only the parent's position and scale are applied here; Unity also turns the local
		/// position by the parent's rotation.
		/// </summary>
		public Vector3 position
		{
			get
			{
				if (parentT == null) return localPosition;
				var s = parentT.lossyScale;
				return parentT.position + new Vector3(s.x * localPosition.x, s.y * localPosition.y, s.z * localPosition.z);
			}
			set
			{
				if (parentT == null) { localPosition = value; return; }
				var s = parentT.lossyScale; var d = value - parentT.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		/// <summary>
		/// Angles are added to the parent's component by component, where Unity composes the
		/// rotations as quaternions.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return parentT == null ? localEulerAngles : parentT.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parentT == null ? value : value - parentT.eulerAngles; }
		}
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

		public int childCount { get { return children.Count(c => !c.gameObject.destroyed); } }
		public Transform GetChild(int index) { return children.Where(c => !c.gameObject.destroyed).ElementAt(index); }
		public Transform FindChild(string name)
		{
			var parts = name.Split('/');
			Transform t = this;
			foreach (var p in parts) { t = t.children.FirstOrDefault(c => c.name == p && !c.gameObject.destroyed); if (t == null) return null; }
			return t;
		}
		public IEnumerator GetEnumerator() { return children.Where(c => !c.gameObject.destroyed).ToList().GetEnumerator(); }

		/// <summary>
		/// The translation is added to localPosition as it is, while Unity's Translate moves along
		/// the object's own axes by default.
		/// </summary>
		public void Translate(Vector3 translation) { localPosition += translation; }
		/// <summary>
		/// The relativeTo argument is ignored and the angles are simply added, unlike Unity, which
		/// also honours Space.World.
		/// </summary>
		public void Rotate(float x, float y, float z, Space relativeTo) { localEulerAngles += new Vector3(x, y, z); }
	}

	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// The required type is ignored, so nothing is added, whereas Unity adds the required component
	/// when this one is added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
