/*
 * Editor utility backend that uses only the base defaults, so it makes no native calls.
 */
using UnityEngine;

public class NrUtil_Editor : NrUtil_Base
{       
	public NrUtil_Editor()
	{	

	}
}
