using ValtaNix.CyletixAgent.PROTOCOL;

namespace ValtaNix.CyletixAgent
{
    /// <summary>
    /// Receives what the publisher agent Connector gets back, from Connector.RecvUpdate.
    /// </summary>
    public abstract class CyletixAgentHandler
    {
        public abstract void OnNPA_Verify_Token_REQ(CN_VERIFY_NPA_TOKEN_ACK packet);
        public abstract void OnPlaylock_Reward_REQ(CN_PLAYLOCK_REWARD_ACK packet);

        /// <summary>
        /// A request got no usable reply, or the connector could not start.
        /// </summary>
        public abstract void Occur_PacketError(PACKETERRORTYPE type);
    }
}
