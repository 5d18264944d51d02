using System;

namespace fastJSON
{
	/// <summary>
	/// Categories for a member's type, running from Int = 0 to Unknown = 15.
	/// </summary>
	internal enum myPropInfoType
	{
		Int,
		Long,
		String,
		Bool,
		DateTime,
		Enum,
		Guid,
		Array,
		ByteArray,
		Dictionary,
		StringKeyDictionary,
		NameValue,
		StringDictionary,
		Hashtable,
		Custom,
		Unknown
	}
}
