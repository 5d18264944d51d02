/// <summary>
/// Fixed sizes of the territory's natural objects.
/// </summary>
public enum eCONSTANT
{
	/// <summary>Workers a natural object has at most: one at each corner of an animal.</summary>
	MAX_WORKER = 4,
}
