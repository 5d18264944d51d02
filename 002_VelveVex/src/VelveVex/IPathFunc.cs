namespace VelveVex
{
    /// <summary>
    /// A shooter whose path is shaped by a PathFunc, which PathHandler clones from the preset.
    /// </summary>
    public interface IPathFunc
    {
        PathFunc PathFunc { get; set; }
    }
}
