// Stands in for the Unity engine (UnityEngine.Component, Behaviour): the parts attached to a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the engine's serializer reads [NonSerialized] and [Serializable]

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] static GameObject s_PendingOwner;

		internal GameObject m_GameObject;

		public Component()
		{
			m_GameObject = s_PendingOwner;
			s_PendingOwner = null;
		}

		internal static Component Create(Type type, GameObject owner)
		{
			s_PendingOwner = owner;
			try
			{
				Component c;
				try
				{
					c = (Component)Activator.CreateInstance(type, true);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException ?? e;
				}
				c.m_GameObject = owner;
				c.m_IsAsset = owner.m_IsAsset;
				return c;
			}
			finally
			{
				s_PendingOwner = null;
			}
		}

		internal override string GetNameInternal() { return (object)m_GameObject != null ? m_GameObject.m_Name : m_Name; }
		internal override void SetNameInternal(string value)
		{
			if ((object)m_GameObject != null) m_GameObject.name = value;
			else m_Name = value ?? string.Empty;
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject != null ? m_GameObject.m_Transform : null; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents<T>(results); }
		public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return m_GameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_GameObject.GetComponentsInChildren<T>(includeInactive, result); }
		public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren<T>(results); }
		public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

		// ---- destroy ----

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is Transform)
			{
				if ((object)m_GameObject != null && !m_GameObject.m_Destroyed)
				{
					Debug.LogError("Can't destroy Transform component of '" + m_GameObject.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
			}
			bool live = (object)m_GameObject != null && m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset;
			DestroyComponent(live);
			if ((object)m_GameObject != null) m_GameObject.m_Components.Remove(this);
		}

		internal virtual void DestroyComponent(bool live)
		{
			base.DestroyNow();
		}

		// ---- cloning (Instantiate) ----

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Component).Assembly; }

		internal Component CloneFor(GameObject owner)
		{
			Type type = GetType();
			Component clone;
			if (IsEngineType(type))
			{
				clone = (Component)ShallowCopy();
				clone.NewIdentity();
				clone.m_Destroyed = false;
				clone.m_DestroyPending = false;
				clone.m_IsAsset = false;
				clone.m_GameObject = owner;
				clone.ResetAfterCopy();
				return clone;
			}
			try
			{
				clone = Create(type, owner);
			}
			catch (MissingMethodException)
			{
				clone = (Component)ShallowCopy();
				clone.NewIdentity();
				clone.m_GameObject = owner;
				clone.ResetAfterCopy();
				return clone;
			}
			Behaviour sb = this as Behaviour;
			Behaviour cb = clone as Behaviour;
			if ((object)sb != null && (object)cb != null) cb.m_Enabled = sb.m_Enabled;
			foreach (FieldInfo f in SerializedFields(type))
			{
				object v = f.GetValue(this);
				f.SetValue(clone, CopyValue(v));
			}
			return clone;
		}

		internal virtual void ResetAfterCopy() { }

		static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();

		// The fields the engine copies on Instantiate: public or [SerializeField], not static, not [NonSerialized].
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			lock (s_SerializedFields)
			{
				List<FieldInfo> list;
				if (s_SerializedFields.TryGetValue(type, out list)) return list;
				list = new List<FieldInfo>();
				for (Type t = type; t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
						if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
						if (!IsSerializableType(f.FieldType)) continue;
						list.Add(f);
					}
				}
				s_SerializedFields[type] = list;
				return list;
			}
		}

		static bool IsSerializableType(Type t)
		{
			// Accepts any struct, jagged arrays, nested lists and any .NET class marked
			// [Serializable] such as Dictionary, which Unity's serializer does not store, so a
			// clone here can copy fields that a Unity clone would leave unset.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object v)
		{
			if (v == null) return null;
			Array arr = v as Array;
			if (arr != null) return arr.Clone();
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(t, v);
			// Arrays and lists are copied one level deep, and every other value, including an
			// instance of a [Serializable] class, is handed over by reference, so clone and
			// original share it; Unity's Instantiate gives the clone its own copy.
			return v;
		}

		internal void RemapReferences(Dictionary<Object, Object> map)
		{
			Type type = GetType();
			if (IsEngineType(type)) return;
			foreach (FieldInfo f in SerializedFields(type))
			{
				object v = f.GetValue(this);
				if (v == null) continue;
				Object o = v as Object;
				Object mapped;
				if ((object)o != null)
				{
					if (map.TryGetValue(o, out mapped)) f.SetValue(this, mapped);
					continue;
				}
				// Only a reference held directly in a field, array or generic list is remapped;
				// Unity also remaps references inside nested [Serializable] class instances, which
				// here keep pointing at the originals.
				IList list = v as IList;
				if (list != null && (v is Array || v.GetType().IsGenericType))
				{
					for (int i = 0; i < list.Count; i++)
					{
						Object e = list[i] as Object;
						if ((object)e != null && map.TryGetValue(e, out mapped)) list[i] = mapped;
					}
				}
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if ((object)m_GameObject != null && !m_Destroyed)
					UpdateLifecycle(m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset);
			}
		}

		internal virtual void UpdateLifecycle(bool live) { }
	}
}
