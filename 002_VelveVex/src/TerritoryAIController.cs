using Teldetec.Framework.Stage;
using UnityEngine;

public class TerritoryAIController : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside; Update forwards each frame to it only while it is non-null.
    /// </summary>
    public CTerritoryUnit unit;

    // Use this for initialization
    void Start()
	{
	
	}

    // Update is called once per frame
    void Update()
	{

        if (unit != null)
            unit.Update();

    }

}
