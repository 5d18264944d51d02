/*
 * Start, Update and both click handlers have empty bodies, so this component does nothing.
 */
using UnityEngine;

public class UIEventBeaconRecord : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnClickSendRequest(GameObject sender)
	{
	}

	private void OnClickClose(GameObject sender)
	{
	}
}
