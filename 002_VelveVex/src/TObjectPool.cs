/// <summary>
/// The kept object under which reusable game objects wait between uses. Release (on logout)
/// destroys it with everything pooled under it; the next Instance makes a fresh pool.
/// </summary>
public class TObjectPool : MonoBehaviourSingleTon<TObjectPool>
{
}
