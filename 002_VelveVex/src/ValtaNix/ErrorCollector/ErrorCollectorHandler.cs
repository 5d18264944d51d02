using ValtaNix.ErrorCollector.PROTOCOL;

namespace ValtaNix.ErrorCollector
{
    /// <summary>
    /// Hears from the error collector Connector, from its RecvUpdate: the collector answers
    /// nothing but failures.
    /// </summary>
    public abstract class ErrorCollectorHandler
    {
        /// <summary>
        /// A report could not be delivered.
        /// </summary>
        public abstract void Occur_PacketError(PACKETERRORTYPE type);
    }
}
