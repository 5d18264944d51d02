namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// The settings of a sine-shaped bullet path (SineCurve).
    /// </summary>
    public interface ISineCurveParam
    {
        float CurveHeight { get; set; }
        float TopLocation { get; set; }
    }
}
