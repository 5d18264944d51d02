// Stands in for the Unity engine (UnityEngine.Object): names, ids, destroy, instantiate, find, and "== null" for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61
	}

	public class Object
	{
		static int s_NextInstanceID;
		internal static readonly LinkedList<Object> s_Live = new LinkedList<Object>();
		LinkedListNode<Object> m_LiveNode;

		internal int m_InstanceID;
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		// Loaded as an asset (a prefab or resource): not part of the scene, no lifecycle calls.
		internal bool m_IsAsset;
		// A blank stand-in for an asset the repository lacks.
		internal bool m_IsPlaceholder;
		internal string m_Name = string.Empty;
		HideFlags m_HideFlags;

		public Object()
		{
			m_InstanceID = ++s_NextInstanceID;
			AddLive();
		}

		internal void AddLive()
		{
			lock (s_Live) m_LiveNode = s_Live.AddLast(this);
		}

		internal void RemoveLive()
		{
			lock (s_Live)
			{
				if (m_LiveNode != null && m_LiveNode.List != null) s_Live.Remove(m_LiveNode);
				m_LiveNode = null;
			}
		}

		internal virtual string GetNameInternal() { return m_Name; }
		internal virtual void SetNameInternal(string value) { m_Name = value ?? string.Empty; }

		public string name
		{
			get { return GetNameInternal(); }
			set { SetNameInternal(value); }
		}

		public HideFlags hideFlags
		{
			get { return m_HideFlags; }
			set { m_HideFlags = value; }
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return CompareBaseObjects(this, o);
		}

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			// Only a destroyed object counts as null here; Unity also treats a script object made
			// with new, which has no native object behind it, as equal to null.
			bool lhsNull = (object)lhs == null || lhs.m_Destroyed;
			bool rhsNull = (object)rhs == null || rhs.m_Destroyed;
			if (lhsNull && rhsNull) return true;
			if (lhsNull || rhsNull) return false;
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		public override string ToString()
		{
			return string.Format("{0} ({1})", name, GetType().FullName);
		}

		// ---- destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj.m_IsAsset && !allowDestroyingAssets)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			if (m_Destroyed) return;
			m_Destroyed = true;
			RemoveLive();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if ((object)go == null && (object)c != null) go = c.gameObject;
			// Any game object gets the flag, root or child, with no warning; Unity keeps only root
			// objects across loads and warns for the others.
			if ((object)go != null) go.m_DontDestroyOnLoad = true;
		}

		// ---- find ----

		static bool IsInScene(Object o, bool includeInactive)
		{
			if (o.m_Destroyed || o.m_IsAsset) return false;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if ((object)c != null) go = c.m_GameObject;
			if ((object)go != null)
			{
				if (go.m_IsAsset || go.m_Destroyed) return false;
				if (!includeInactive && !go.activeInHierarchy) return false;
			}
			return true;
		}

		internal static List<Object> Snapshot()
		{
			lock (s_Live) return new List<Object>(s_Live);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Snapshot())
			{
				if (type.IsInstanceOfType(o) && IsInScene(o, false)) return o;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Snapshot())
			{
				if (type.IsInstanceOfType(o) && IsInScene(o, false)) list.Add(o);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Snapshot())
			{
				if (type.IsInstanceOfType(o) && !o.m_Destroyed) list.Add(o);
			}
			return list.ToArray();
		}

		// ---- instantiate ----

		public static Object Instantiate(Object original)
		{
			return Internal_Instantiate(original, null, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Internal_Instantiate(original, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Internal_Instantiate(original, null, null);
		}

		static Object Internal_Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)comp != null) go = comp.gameObject;
			if ((object)go != null)
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				GameObject clone = go.CloneHierarchy(null, map);
				clone.m_Name = go.m_Name + "(Clone)";
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
				clone.RemapReferences(map);
				clone.ActivateTree();
				if ((object)comp != null) return map[comp];
				return clone;
			}
			// A field-by-field shallow copy, so lists, arrays and other reference fields stay
			// shared with the original unless an OnCloned override replaces them; Unity gives the
			// copy its own copies of the serialized fields.
			Object copy = (Object)original.MemberwiseClone();
			copy.m_InstanceID = ++s_NextInstanceID;
			copy.m_IsAsset = false;
			copy.m_DestroyPending = false;
			copy.m_Name = original.m_Name + "(Clone)";
			copy.AddLive();
			copy.OnCloned(original);
			return copy;
		}

		internal virtual void OnCloned(Object original) { }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
		internal void NewIdentity()
		{
			m_InstanceID = ++s_NextInstanceID;
			AddLive();
		}
	}
}
