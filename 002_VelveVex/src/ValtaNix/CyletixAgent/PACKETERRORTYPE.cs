namespace ValtaNix.CyletixAgent.PROTOCOL
{
    /// <summary>
    /// Why an agent request got no usable reply (NServerConnector.eFailure, in the same order).
    /// </summary>
    public enum PACKETERRORTYPE
    {
        CONNECT_FAILED,
        SERVER_ERROR,
        BROKEN_PACKET,
    }
}
