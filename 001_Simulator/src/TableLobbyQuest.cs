/*
 * Keeps lobby quest rows in a list in the order they arrive and hands them out by position.
 */
using System;
using System.Collections.Generic;

public class TableLobbyQuest : NrTSingleton<TableLobbyQuest>, ValtaNix.ITable
{
	List<NrLobbyQuest> table = new List<NrLobbyQuest>();

	TableLobbyQuest( )
	{
	}

	public bool Initialize( )
	{
		return true;
	}

	public void Clear( )
	{
		table.Clear();
	}


	/// <summary>
	/// Same effect as Clear.
	/// </summary>
	public void Release( )
	{
		table.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrLobbyQuest info = isr as NrLobbyQuest;
		if (info != null)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("[TableLobbyQuest] NrLobbyQuest Cast Error");
		}
	}

	public void Add(NrLobbyQuest info)
	{
		table.Add(info);
	}


	public List<NrLobbyQuest> GetList() {
		return table;
	}

	public NrLobbyQuest Get(int idx) {
		// Only an index at or past the end is caught here; it is logged with the count and gives
		// null.
		if ( table.Count <= idx ) {
			MPLOG.LogError("[TableLobbyQuest] Index Over. cnt:" + table.Count + " idx:" + idx);
			return null;
		}

		return table[idx];
	}
}
