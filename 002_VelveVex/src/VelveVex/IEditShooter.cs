namespace VelveVex
{
    /// <summary>
    /// A shooter whose settings PathHandler copies from the loaded preset onto the target's copy.
    /// </summary>
    public interface IEditShooter : IPathFunc
    {
        bool CopyFrom(IEditShooter src);
        void CloneFunctorFrom(IEditShooter src);
    }
}
