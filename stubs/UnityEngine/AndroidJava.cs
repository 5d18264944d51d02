// Stands in for the Unity engine (UnityEngine.AndroidJavaObject): a machine without Android,
// so every Java call does nothing and returns its type's default, unless a plugin's stand-in of
// that Java class (a class of the same full name, stubs/Plugins) is loaded: a void call goes to it.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		readonly object m_Plugin;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			Type type = EngineLoop.FindType(className);
			if (type != null)
				m_Plugin = Activator.CreateInstance(type, args);
		}

		public void Call(string methodName, params object[] args)
		{
			MethodInfo method = m_Plugin != null ? m_Plugin.GetType().GetMethod(methodName) : null;
			if (method != null)
				method.Invoke(m_Plugin, args);
		}
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
		public void Set<FieldType>(string fieldName, FieldType val) { }

		public void Dispose() { }
	}
}
