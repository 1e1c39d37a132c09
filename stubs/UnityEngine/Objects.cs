// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutine yields, inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string _name = "";
		internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }
		public static bool operator ==(Object a, Object b) {
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o == null);
		public static Object Instantiate(Object original) => Cloner.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
		public static void Destroy(Object obj) => Host.QueueDestroy(obj);
		public static void DontDestroyOnLoad(Object obj) {
			var g = obj as GameObject ?? (obj as Component)?.go;
			if (!(g is null)) g.transform.root.go.persistent = true;
		}
		public static T FindObjectOfType<T>() where T : Object {
			foreach (var g in Host.all)
				if (!g.destroyed && g.activeInHierarchy) foreach (var c in g.components) if (c is T t) return t;
			return null;
		}
		internal Object CloneAsset() => (Object)MemberwiseClone();
		public override string ToString() => name + " (" + GetType().Name + ")";
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent, _active = true;
		public Transform transform { get; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.all.Add(this);
		}
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform._parent is null || transform._parent.go.activeInHierarchy);
		public void SetActive(bool value) {
			if (_active == value) return;
			_active = value;
			Host.SyncTree(this);
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb) Host.Sync(mb);
			return c;
		}
		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
		}
		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponentInChildren<T>() {
			// Checks this object's own components even when it is inactive, and enters a child
			// only when that child's activeSelf is true; Unity returns a component only from an
			// active GameObject.
			var found = GetComponent<T>();
			if (found != null) return found;
			foreach (var child in transform.children)
				if (child.go._active && (found = child.go.GetComponentInChildren<T>()) != null) return found;
			return default;
		}
		public void SendMessage(string methodName) => Host.Send(this, methodName, null, false);
		public void SendMessage(string methodName, object value) => Host.Send(this, methodName, value, true);
		public static GameObject Find(string name) {
			// Compares the whole name only; Unity's GameObject.Find also takes a path with '/' and
			// walks the hierarchy.
			foreach (var g in Host.all) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		internal bool _enabled = true;
		public bool enabled {
			get => _enabled;
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb) Host.Sync(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, live, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Host.StopCoroutines(this);
	}

	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = Vector3.one, localEulerAngles;
		internal Transform() { }
		public Transform parent { get => _parent; set => SetParent(value); }
		public void SetParent(Transform p) {
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wp = position, ws = lossyScale;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			localPosition = p is null ? wp : Div(wp - p.position, p.lossyScale);
			localScale = p is null ? ws : Div(ws, p.lossyScale);
			Host.SyncTree(go);
		}
		static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
		public Vector3 position {
			// Parent rotation plays no part in position or lossyScale here, unlike Unity, where a
			// rotated parent turns its children's offsets.
			get => _parent is null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
			set => localPosition = _parent is null ? value : Div(value - _parent.position, _parent.lossyScale);
		}
		public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		/// <summary>
		/// Equals the local angles whatever the parents are; Unity composes the parents' rotations
		/// into the world angles.
		/// </summary>
		public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
		public Transform root => _parent is null ? this : _parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string path) {
			Transform t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.Find(c => c.go.name == part)) is null) return null;
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
