/*
 * Editor video backend that keeps PlayMovieURL as the base no-op.
 */
using UnityEngine;

public class NrVideoView_Editor : NrVideoView_Base
{       
	public NrVideoView_Editor()
	{	

	}
}
