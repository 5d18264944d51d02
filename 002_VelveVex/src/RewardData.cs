/// <summary>
/// Holds one reward as a type, a kind and a count.
/// </summary>
public class RewardData
{	
	
    public enum RewardType
    {
        Unit = 0,
        Item,
        /// <summary>
        /// Same value as Unit (0), so the two compare equal.
        /// </summary>
        UNIT = Unit,
    }
	
    public RewardType _Type;
    public int _Kind;
    public int _Count;

}
