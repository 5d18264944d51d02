namespace ValtaNix.ServerAgent
{
    /// <summary>
    /// The client of the server agent, so nothing in this client starts it; the server-change logout releases
    /// it with the other connectors all the same.
    /// </summary>
    public class Connector
    {
        private static NServerConnector s_kInstance = null;

        public static void Release()
        {
            if (s_kInstance != null)
            {
                s_kInstance.Close();
                s_kInstance = null;
            }
        }
    }
}
