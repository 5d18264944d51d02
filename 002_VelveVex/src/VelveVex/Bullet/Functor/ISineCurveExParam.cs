namespace VelveVex.Bullet.Functor
{
    /// <summary>
    /// The settings of a sine-shaped bullet path whose height follows the distance (SineCurveEx).
    /// </summary>
    public interface ISineCurveExParam
    {
        float Min_height { get; set; }
        float Max_height { get; set; }
        float Min_dist { get; set; }
        float Max_dist { get; set; }
        float TopLocation { get; set; }
    }
}
