// Stand-in for the Unity engine's UnityEngine.Object: Unity's null rule, Destroy, Instantiate (a deep copy
// of a GameObject tree whose references inside the tree point at the copies), FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		int id = nextId++;
		internal bool destroyed;
		string objName;
		public HideFlags hideFlags;

		public virtual string name { get { return objName ?? GetType().Name; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// Destroy waits for the end of the frame (or t seconds); DestroyImmediate acts at once.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Host.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored and anything is destroyed, whereas Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (obj) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Called for a child, this marks the child's whole root tree as kept; Unity acts only
			// on root objects and just warns for a child.
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copy(original, null, null, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copy(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Copy(original, position, rotation, parent); }
		public static Object Instantiate(Object original) { return Copy(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation, null); }

		static Object Copy(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				// A plain asset (material, profile ...): a member-wise copy.
				var clone = (Object)original.MemberwiseClone();
				CopyFields(original, clone, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				clone.id = nextId++;
				clone.name = original.name + "(Clone)";
				return clone;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			using (Host.DeferAwake())
			{
				copy = sourceGo.CloneTree(map, parent);
				copy.name = sourceGo.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, src.GetType(), map);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			return original is Component comp ? (Object)map[comp] : copy;
		}

		// Copies what Unity would serialize: the fields below the engine's own base classes.
		internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields without SerializeField and fields marked NonSerialized are
					// copied as well, while Unity's Instantiate carries over only serialized
					// fields and leaves the rest at their initial values.
					if (f.IsDefined(typeof(NoCopyAttribute), false) || f.IsInitOnly) continue;
					if (TryCopy(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
				}
		}

		// References that lead inside the copied tree point at the copies; lists, arrays and serializable
		// classes are copied; other engine objects (assets, prefabs) are shared. Anything else Unity would
		// not serialize (dictionaries, sets, delegates) keeps the new object's own initial value.
		static bool TryCopy(object v, Dictionary<object, object> map, out object result)
		{
			result = v;
			if (v == null) return true;
			if (map.TryGetValue(v, out result)) return true;
			result = v;
			Type t = v.GetType();
			if (v is Object || t.IsPrimitive || t.IsValueType || v is string || t.IsEnum) return true;
			if (v is Array arr)
			{
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = result = na;
				for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), map, out object e)) na.SetValue(e, i);
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = result = nl;
				foreach (object e in (IList)v) nl.Add(TryCopy(e, map, out object c) ? c : null);
				return true;
			}
			if (!t.IsSerializable || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			object n = Activator.CreateInstance(t, true);
			map[v] = result = n;
			CopyFields(v, n, t, map);
			return true;
		}
	}

	// Marks a stand-in's bookkeeping field that a copy must not share with its original.
	[AttributeUsage(AttributeTargets.Field)]
	internal class NoCopyAttribute : Attribute { }
}
