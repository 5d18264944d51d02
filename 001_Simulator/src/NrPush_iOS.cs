/*
 * iOS push backend that overrides nothing, leaving all push calls as no-ops.
 */
using UnityEngine;

public class NrPush_Ios : NrPush_Base{
	
    public NrPush_Ios()
	{	

	}
}
