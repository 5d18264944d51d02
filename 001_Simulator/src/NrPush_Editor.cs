/*
 * Editor push backend that keeps every base no-op, so push calls are ignored.
 */
using UnityEngine;

public class NrPush_Editor : NrPush_Base
{       
	public NrPush_Editor()
	{	

	}
}
