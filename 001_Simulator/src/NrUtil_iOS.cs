/*
 * iOS utility backend with no overrides, so every query returns the base default.
 */
using UnityEngine;

public class NrUtil_Ios : NrUtil_Base{
	
    public NrUtil_Ios()
	{	

	}
}
