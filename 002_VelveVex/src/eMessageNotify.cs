/// <summary>
/// Texts of the "Notify" group by their number.
/// </summary>
public enum eMessageNotify
{
	/// <summary>The store has no room for more.</summary>
	NotEnouthRiceForStorage = 64,
}
