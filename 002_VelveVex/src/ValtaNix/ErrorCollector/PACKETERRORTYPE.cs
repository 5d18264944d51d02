namespace ValtaNix.ErrorCollector.PROTOCOL
{
    /// <summary>
    /// Why an error report got no usable reply (NServerConnector.eFailure, in the same order).
    /// </summary>
    public enum PACKETERRORTYPE
    {
        CONNECT_FAILED,
        SERVER_ERROR,
        BROKEN_PACKET,
    }
}
