/*
 * Bundles a text's drawing rectangle, font, size, line spacing and shadow flag, with defaults of
 * 12, 6 and off.
 */
using UnityEngine;

public class CRENDER_TEXT_INFO
{
	public Rect		stRect = new Rect(0,0,0,0);
	
	public Font		cFont;
	public int		i32FontSize;

	public int		i32LineSpace;
	public bool		bShadow;
	
	public CRENDER_TEXT_INFO()
	{	
		i32FontSize		= 12;
		i32LineSpace	= 6;
		bShadow			= false;
	}
}
