// Stand-in for Unity's Object.Instantiate: clones a hierarchy and points the references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // reads the [Serializable]/[NonSerialized] marks as Unity does

namespace UnityEngine {
	static class Cloner {
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original) {
			var g = original as GameObject ?? (original as Component)?.go;
			if (g is null) {
				var copy = original.CloneAsset();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			var root = Copy(g, null, map, pairs);
			root.name = g.name + "(Clone)";
			// The root takes the original's world position and scale but only its local rotation,
			// so a clone of a child under a rotated parent turns differently than in Unity, which
			// keeps the world rotation.
			root.transform.localPosition = g.transform.position;
			root.transform.localScale = g.transform.lossyScale;
			foreach (var (from, to) in pairs) {
				if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
				CopyFields(from, to, map);
			}
			Host.Activate(pairs.Select(p => p.to).OfType<MonoBehaviour>().ToList());
			return map[original];
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			var n = new GameObject(g.name) { _active = g._active };
			var t = n.transform;
			t._parent = parent;
			parent?.children.Add(t);
			t.localPosition = g.transform.localPosition;
			t.localScale = g.transform.localScale;
			t.localEulerAngles = g.transform.localEulerAngles;
			map[g] = n;
			map[g.transform] = t;
			foreach (var c in g.components)
				if (!(c is Transform)) {
					var k = (Component)Activator.CreateInstance(c.GetType(), true);
					n.Attach(k);
					map[c] = k;
					pairs.Add((c, k));
				}
			foreach (var child in g.transform.children) Copy(child.go, t, map, pairs);
			return n;
		}

		// Fields Unity would serialize (all of them for the stand-ins' own types), below the engine's base classes.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (var t = from.GetType(); t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (t.Assembly == typeof(Cloner).Assembly || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						if (TryCopy(f.GetValue(from), map, out var value)) f.SetValue(to, value);
		}

		static bool TryCopy(object v, Dictionary<Object, Object> map, out object r) {
			r = v;
			switch (v) {
			// A null field of a serializable class type stays null in the clone, whereas Unity's
			// serializer gives such a field a new instance.
			case null:
			case string _:
				return true;
			case Object o:
				r = map.TryGetValue(o, out var clone) ? clone : o;
				return true;
			case Array a when a.Rank == 1:
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(TryCopy(a.GetValue(i), map, out var e) ? e : a.GetValue(i), i);
				r = na;
				return true;
			}
			var type = v.GetType();
			if (type.IsValueType) return true;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) list.Add(TryCopy(e, map, out var x) ? x : e);
				r = list;
				return true;
			}
			if ((type.Attributes & TypeAttributes.Serializable) == 0 || type.Assembly == typeof(object).Assembly) return false;
			r = type.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(v, r, map);
			return true;
		}
	}
}
