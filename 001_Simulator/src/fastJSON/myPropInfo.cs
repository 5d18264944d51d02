/*
 * Per-member reflection data: the related Types, setter and getter delegates, generic arguments, a
 * myPropInfoType category, and flags for writability, class, value type, generic and struct.
 */
using System;

namespace fastJSON
{
	internal struct myPropInfo
	{
		public Type pt;

		public Type bt;

		public Type changeType;

		public Reflection.GenericSetter setter;

		public Reflection.GenericGetter getter;

		public Type[] GenericTypes;

		public string Name;

		public myPropInfoType Type;

		public bool CanWrite;

		public bool IsClass;

		public bool IsValueType;

		public bool IsGenericType;

		public bool IsStruct;
	}
}
