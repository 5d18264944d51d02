namespace VelveVex.Bullet
{
    /// <summary>
    /// The shooter of a bullet's flight (TsBulletPathCtrl), driven through BulletHandler.
    /// </summary>
    public interface IBulletShooter : IShooter
    {
    }
}
