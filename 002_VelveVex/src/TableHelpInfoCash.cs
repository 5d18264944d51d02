/*
 * Stores help info rows by Kind. Add keeps the first row seen for each kind, and Get returns null
 * for an unknown kind.
 */
using System.Collections.Generic;
using ValtaNix;

public class TableHelpInfoCash : NrTSingleton<TableHelpInfoCash> , ITable
{	
	private Dictionary<int, NrHelpInfoCash> _helpInfoCashList = new Dictionary<int, NrHelpInfoCash>();
	
	TableHelpInfoCash()
	{ } 
	
	public bool Initialize()
	{
		return true;
	}
	
	public void Clear()
	{
		_helpInfoCashList.Clear();	
	}
	
	public void Add(ISetRow isr)
	{
		NrHelpInfoCash stage = isr as NrHelpInfoCash;
		if(null != stage)
		{
			// Duplicates are dropped without a log, so the earliest row in load order wins.
			if(_helpInfoCashList.ContainsKey(stage.Kind) == false)
				_helpInfoCashList.Add(stage.Kind, stage);
		}
		else
			UnityEngine.Debug.LogError("NrHelpInfoCash cast error!");
	}

	public NrHelpInfoCash Get(int kind)
	{
		if ( _helpInfoCashList.ContainsKey(kind) == false )
		{
			return null;
		}
		
		return _helpInfoCashList[kind];
	}
	
	
}
