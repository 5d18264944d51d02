// Stands in for the Unity engine (UnityEngine.GameObject): components, active state, tags, layers, find, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";
		int m_Layer;
		bool m_IsStatic;
		// A placeholder node of a prefab layout that holds only the children the layout lists (PrefabLayout).
		internal bool m_LayoutClosed;
		// The names that the prefab's layout holds only where it lists them, shared by its placeholder nodes.
		internal HashSet<string> m_LayoutOnly;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name ?? string.Empty;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted as a tag here, while Unity rejects, with an error, a tag that
			// is not defined in its tag manager.
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any value is stored here, while Unity accepts only layers 0 to 31 and logs an error
			// for others.
			set { m_Layer = value; }
		}

		public bool isStatic
		{
			get { return m_IsStatic; }
			set { m_IsStatic = value; }
		}

		public Collider collider { get { return GetComponentInternal(typeof(Collider), false) as Collider; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed) return false;
				Transform p = m_Transform.m_Parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			UpdateActiveStateTree();
		}

		// ---- lifecycle of the components of this object and its children ----

		internal void UpdateActiveStateTree()
		{
			if (m_Destroyed) return;
			bool live = activeInHierarchy && !m_IsAsset;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) mb.UpdateLifecycle(live);
				else
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null) b.UpdateLifecycle(live);
				}
			}
			if (!live)
			{
				foreach (Component c in m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) EngineLoop.StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.gameObject.UpdateActiveStateTree();
			}
		}

		internal void ActivateTree()
		{
			UpdateActiveStateTree();
		}

		// ---- components ----

		internal static Type FindType(string typeName)
		{
			return EngineLoop.FindType(typeName);
		}

		public Component AddComponent(string className)
		{
			Type t = FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent asking for \"" + className + "\" which is not a known script or component.");
				return null;
			}
			return AddComponent(t);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) return null;
			if (componentType == typeof(Transform)) return m_Transform;
			if (componentType == null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent asking for invalid type");
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1 })
				{
					if (req != null && !req.IsAbstract && GetComponentInternal(req, false) == null) AddComponent(req);
				}
			}
			Component c = Component.Create(componentType, this);
			m_Components.Add(c);
			if (!m_IsAsset && activeInHierarchy)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) mb.UpdateLifecycle(true);
				else
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null) b.UpdateLifecycle(true);
				}
			}
			return c;
		}

		internal Component GetComponentInternal(Type type, bool makeOnPlaceholder)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			// A placeholder object gets the missing component added and returned, where Unity's
			// GetComponent never adds a component and gives null.
			if (makeOnPlaceholder && m_IsPlaceholder && !m_Destroyed && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
				return AddComponent(type);
			return null;
		}

		internal void GetComponentsInternal(Type type, List<Component> result)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
		}

		public Component GetComponent(Type type) { return GetComponentInternal(type, true); }
		public T GetComponent<T>() { return (T)(object)GetComponentInternal(typeof(T), true); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			}
			if (m_IsPlaceholder)
			{
				Type t = FindType(type);
				if (t != null) return GetComponentInternal(t, true);
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			GetComponentsInternal(type, list);
			if (list.Count == 0)
			{
				Component made = GetComponentInternal(type, true);
				if ((object)made != null) list.Add(made);
			}
			return list.ToArray();
		}
		public T[] GetComponents<T>()
		{
			Component[] all = GetComponents(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component found = FindInChildren(type, includeInactive);
			if ((object)found == null && m_IsPlaceholder) found = GetComponentInternal(type, true);
			return found;
		}
		Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponentInternal(type, false);
			if ((object)c != null) return c;
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.gameObject.FindInChildren(type, includeInactive);
				if ((object)c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			if (list.Count == 0 && m_IsPlaceholder)
			{
				Component made = GetComponentInternal(type, true);
				if ((object)made != null) list.Add(made);
			}
			return list.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			GetComponentsInternal(type, list);
			foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponentInternal(type, false);
				if ((object)c != null) return c;
			}
			if (m_IsPlaceholder) return GetComponentInternal(type, true);
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool received = Deliver(methodName, parameter);
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (child.gameObject.Broadcast(methodName, parameter)) received = true;
			}
			return received;
		}

		// Messages reach every script of an active object, enabled or not; an inactive object gets none.
		internal bool Deliver(string methodName, object value)
		{
			if (m_Destroyed || !activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				MethodInfo mi = EngineLoop.FindMessageMethod(mb.GetType(), methodName, value);
				if (mi == null) continue;
				received = true;
				object[] args = mi.GetParameters().Length == 0 ? null : new object[] { value };
				EngineLoop.SafeInvoke(mi, mb, args);
			}
			return received;
		}

		// ---- find ----

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Object o in Snapshot())
			{
				GameObject go = o as GameObject;
				if ((object)go != null && !go.m_Destroyed && !go.m_IsAsset) list.Add(go);
			}
			return list;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				string rest = slash < 0 ? null : path.Substring(slash + 1);
				foreach (GameObject go in SceneObjects())
				{
					if ((object)go.m_Transform.m_Parent != null || go.m_Name != rootName) continue;
					GameObject target = go;
					if (!string.IsNullOrEmpty(rest))
					{
						Transform t = go.m_Transform.FindPath(rest, false);
						if ((object)t == null) continue;
						target = t.gameObject;
					}
					if (target.activeInHierarchy) return target;
				}
				return null;
			}
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_Name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null here, where Unity throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}

		// ---- destroy ----

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			Transform[] children = m_Transform.m_Children.ToArray();
			foreach (Transform child in children) child.gameObject.DestroyNow();
			bool live = activeInHierarchy && !m_IsAsset;
			foreach (Component c in m_Components.ToArray())
			{
				c.DestroyComponent(live);
			}
			if ((object)m_Transform.m_Parent != null)
			{
				m_Transform.m_Parent.m_Children.Remove(m_Transform);
				m_Transform.m_Parent = null;
			}
			base.DestroyNow();
		}

		// ---- cloning ----

		internal GameObject CloneHierarchy(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(m_Name);
			map[this] = clone;
			map[m_Transform] = clone.m_Transform;
			clone.m_ActiveSelf = m_ActiveSelf;
			clone.m_Tag = m_Tag;
			clone.m_Layer = m_Layer;
			clone.m_IsStatic = m_IsStatic;
			clone.m_IsPlaceholder = m_IsPlaceholder;
			clone.m_LayoutClosed = m_LayoutClosed;
			clone.m_LayoutOnly = m_LayoutOnly;
			clone.hideFlags = hideFlags;
			Transform ct = clone.m_Transform;
			ct.m_LocalPosition = m_Transform.m_LocalPosition;
			ct.m_LocalRotation = m_Transform.m_LocalRotation;
			ct.m_LocalScale = m_Transform.m_LocalScale;
			if ((object)parent != null)
			{
				ct.m_Parent = parent;
				parent.m_Children.Add(ct);
			}
			foreach (Component c in m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = c.CloneFor(clone);
				map[c] = cc;
				clone.m_Components.Add(cc);
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				child.gameObject.CloneHierarchy(ct, map);
			}
			return clone;
		}

		internal void RemapReferences(Dictionary<Object, Object> map)
		{
			foreach (Component c in m_Components) c.RemapReferences(map);
			foreach (Transform child in m_Transform.m_Children) child.gameObject.RemapReferences(map);
		}
	}

}
