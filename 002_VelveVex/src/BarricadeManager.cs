/*
 * Keeps a square grid of Barricade references, TerritoryMap.CELL_NUM cells on each side, indexed
 * by cell coordinates. Writes go through ChangeBarricade or ChangeBarricadeLine, which quietly
 * ignore out-of-range cells. Reads go through GetBarricade, which returns null for them.
 * ResetBarricade walks the grid and passes each occupant its own cell.
 */
using UnityEngine;

class BarricadeManager : NrTSingleton<BarricadeManager>{

#region Declaration, property
	public Barricade Prebar;

	private Barricade[,] dicBarricade = new Barricade[TerritoryMap.CELL_NUM,TerritoryMap.CELL_NUM];
	public Barricade[,] DICBARRICADE
	{
		get{ return dicBarricade;}
		set{ dicBarricade = value; }
	}
#endregion

	#region Constructor Method
	private BarricadeManager( )
	{
		for( int y=0; y<TerritoryMap.CELL_NUM; ++y)
		{
			for( int x=0; x<TerritoryMap.CELL_NUM; ++x)
			{
				dicBarricade[x, y] = null;
			}
		}
	}

	#endregion

	#region Method
	
	/// <summary>
	/// An add only fills an empty cell, so the first occupant keeps the cell. A remove clears the
	/// cell only if obj is the one stored there, so another barricade's cell is left alone.
	/// </summary>
	public void ChangeBarricade( int x, int y, bool add, Barricade obj)
	{
		if( x<0 || x>=TerritoryMap.CELL_NUM)
			return;

		if( y<0 || y>= TerritoryMap.CELL_NUM)
			return;

		if( add == true)
		{
			if( dicBarricade[x,y] == null)
			{
				dicBarricade[x,y] = obj;
			}

		}
		else
		{
			if( dicBarricade[x,y] == obj)
			{
				dicBarricade[x,y] = null;
			}
		}
	}

	/// <summary>
	/// Works like ChangeBarricade, except that an add may also overwrite a cell held by _obj and
	/// hand it to obj.
	/// </summary>
	public void ChangeBarricadeLine( int x, int y, bool add, Barricade _obj, Barricade obj )
	{
		if( x<0 || x>=TerritoryMap.CELL_NUM)
			return;
		
		if( y<0 || y>= TerritoryMap.CELL_NUM)
			return;

		if( add == true)
		{
			if( dicBarricade[x,y] == null || dicBarricade[x,y] == _obj)
			{
				dicBarricade[x,y] = obj;
			}
		}
		else
		{
			if( dicBarricade[x,y] == obj)
			{
				dicBarricade[x,y] = null;
			}
		}
	}

	public void ResetBarricade()
	{
		for( int x=0; x<TerritoryMap.CELL_NUM; ++x)
		{
			for( int y=0; y<TerritoryMap.CELL_NUM; ++y)
			{
				if( dicBarricade[x,y] != null)
				{
					dicBarricade[x,y].OnChanged( (int)x, (int)y );
				}
			}
		}
	}

	public Barricade GetBarricade(int x, int y)
	{
		if( x<0 || x>=TerritoryMap.CELL_NUM)
			return null;
		
		if( y<0 || y>= TerritoryMap.CELL_NUM)
			return null;

		return dicBarricade[x,y];
	}	
	#endregion
}
