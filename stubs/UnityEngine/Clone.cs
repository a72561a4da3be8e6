// Stand-in for the engine's Instantiate: clones a hierarchy with its components' serialized field values;
// references into the cloned hierarchy point at the clone's parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Clone
	{
		internal static Object Make(Object original, Transform parent, bool worldPositionStays, Vector3? position = null, Quaternion? rotation = null) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				// With all set, private and unserialized fields are copied too, while Unity copies
				// only the serialized fields of an instantiated asset.
				CopyFields(original, copy, null, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = Build(source, map);
			clone.name = source.name + "(Clone)";
			Transform ct = clone.transform, st = source.transform;
			if (position != null) {
				ct.SetParent(parent, false);
				ct.position = position.Value;
				ct.rotation = rotation.Value;
			} else if (parent != null && worldPositionStays) {
				ct.localPosition = st.position; ct.localRotation = st.rotation; ct.localScale = st.lossyScale;
				ct.SetParent(parent, true);
			} else ct.SetParent(parent, false);
			foreach (var kv in map)
				if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, false);
			Awake(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject Build(GameObject s, Dictionary<Object, Object> map) {
			var g = new GameObject(s.name);
			map[s] = g;
			g.layer = s.layer; g.tag = s.tag;
			if (!s.activeSelf) g.SetActive(false);
			Transform st = s.transform, gt = g.transform;
			if (st is RectTransform sr) {
				g.components.Remove(gt);
				var rt = new RectTransform();
				g.Attach(rt);
				rt.sizeDelta = sr.sizeDelta; rt.pivot = sr.pivot;
				gt = rt;
			}
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			map[st] = gt;
			foreach (Component c in s.components) {
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = n;
				g.Attach(n);
			}
			foreach (Transform child in st.children.ToArray()) {
				if (child.destroyed) continue;
				GameObject cg = Build(child.gameObject, map);
				cg.transform.SetParent(gt, false);
			}
			return g;
		}

		static void Awake(GameObject g) {
			foreach (Component c in g.components.ToArray())
				if (c is Behaviour b) {
					b.enabledRaw = ((Behaviour)c).enabledRaw;
					Host.Awaken(b);
				}
			foreach (Transform child in g.transform.children.ToArray()) Awake(child.gameObject);
		}

		// As the serializer does, a new script's serialized fields of the project's [Serializable] classes are never null.
		internal static void Defaults(Component c) {
			if (!(c is MonoBehaviour)) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && f.GetValue(c) == null
						&& f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly != typeof(object).Assembly)
						f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
		}

		// Serialized fields: public or [SerializeField], not static, readonly, const or [NonSerialized].
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all) {
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if (!all && !serialized && !IsEngineState(t)) continue;
					f.SetValue(to, Value(f.GetValue(from), map));
				}
			}
		}
		// The engine's own components keep all of their state on a copy (a stand-in has no serializer).
		static bool IsEngineState(Type t) => t.Assembly == typeof(Object).Assembly || t.Namespace != null && (t.Namespace.StartsWith("Spine") || t.Namespace.StartsWith("GoogleMobileAds"));

		static object Value(object v, Dictionary<Object, Object> map) {
			switch (v) {
				case null: return null;
				case string _: return v;
				case Object o: return map != null && map.TryGetValue(o, out Object m) ? m : o;
				// Delegates are shared with the original here. Unity does not serialize delegate
				// fields, so its clone keeps the field's initial value.
				case Delegate _: return v;
				case Array a: {
					Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
					return n;
				}
				case IList l when v.GetType().IsGenericType: {
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) n.Add(Value(e, map));
					return n;
				}
			}
			Type type = v.GetType();
			// A class that is not serializable is shared by reference here, while Unity leaves
			// such a field at its initial value in the clone.
			if (type.IsValueType || !type.IsSerializable) return v;
			object copy = Activator.CreateInstance(type, true);
			CopyFields(v, copy, map, true);
			return copy;
		}
	}
}
