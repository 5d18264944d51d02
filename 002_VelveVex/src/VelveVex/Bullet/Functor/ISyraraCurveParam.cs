namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// The settings of a SyraraCurve bullet path.
    /// </summary>
    public interface ISyraraCurveParam
    {
        float TopLocation { get; set; }
        float TopScaler { get; set; }
    }
}
