/// <summary>
/// The guarded value of PublicMethod.
/// </summary>
public static partial class PublicMethod
{
	/// <summary>
	/// The value as it comes back from the memory guard (ACInt32: kept xor-ed with a fresh key), so
	/// a value shown on screen has gone through the same guard as the battle's.
	/// </summary>
	public static int SecureInt( int value )
	{
		AC.ACInt32 kSecure = new AC.ACInt32( value );
		return kSecure.value;
	}
}
