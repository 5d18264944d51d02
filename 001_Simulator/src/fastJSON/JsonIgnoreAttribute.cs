using System;

namespace fastJSON
{
	/// <summary>
	/// Keeps a field or property out of the JSON that JSON writes, and out of what it reads back.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute
	{
	}
}
