/*
 * Provides an empty Trigger method, so calling it does nothing.
 */
using UnityEngine;

public class HelpUnitUIAnimationEventTrigger : MonoBehaviour {

	public void Trigger()
	{

	}
}
