/*
 * Lazily creates one persistent manager object that starts the agent connector with a fresh
 * handler and then, once per frame, pumps the connector's receive and send processing.
 */
using UnityEngine;

using ValtaNix.CyletixAgent;

public class CyletixAgent_Manager : MonoBehaviour 
{
	static public CyletixAgent_Manager Instance
	{ 
		get 
		{ 
			// The first access builds a new GameObject carrying this component, and
			// DontDestroyOnLoad keeps it alive across scene loads.
			if (Inst == null)
			{
				m_GameObj = new GameObject("CyletixAgent_Manager");
				Inst = m_GameObj.AddComponent<CyletixAgent_Manager>();
				DontDestroyOnLoad(m_GameObj);
			}

			return Inst;
		}
	}

	public CyletixAgent_Manager(){}

	static CyletixAgent_Manager Inst;
	static GameObject m_GameObj = null;
	private void Awake() { }

	public bool Init(string serverName, string serverType, string localRoot, string urlRoot)
	{
		// The last three boolean arguments are fixed; the result is whatever Connector.Start
		// returns.
		return ValtaNix.CyletixAgent.Connector.Start(serverName,
												serverType,
												new CyletixHandler(),
												localRoot,
												urlRoot,
												false,
												false,
												true);
	}

	// Update is called once per frame
	private void Update () 
	{
		// Until a connector instance exists, nothing is pumped; received data is processed before
		// outgoing data each frame.
		if(ValtaNix.CyletixAgent.Connector.Instance != null)
		{
			ValtaNix.CyletixAgent.Connector.Instance.RecvUpdate();
			ValtaNix.CyletixAgent.Connector.Instance.SendUpdate();
		}
	}
}
