/*
 * Animates numeric labels so they count from a start value to a target over about one second. Add
 * registers one entry per label, or retargets the existing one, always restarting the clock.
 * Update, throttled to run at most every 0.05 s of Time.time, interpolates each entry linearly by
 * elapsed milliseconds and writes the formatted value. An entry is dropped once it reaches 100%.
 * Re-adding a label mid-count continues from its current value, so the number does not jump.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// One animation: init and goal are the end points, amount is goal minus init, cur is the latest
/// value, and begintime is in milliseconds.
/// </summary>
class CountNumericInfo
{
	public UILabel label;
	public long init;
	public long goal;
	public long cur;
	public long amount;
	public long begintime;
	public bool playsound;
	public string format = "{0}";
}
class CountingNumeric : NrTSingleton <CountingNumeric>
{
	List<CountNumericInfo> datas = new List<CountNumericInfo>();
	float lastupdate = 0;
	float interval = 0.05f;
	
	private CountingNumeric()
	{
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	public void Clear()
	{
		datas.Clear();
	}

	public CountNumericInfo Get( UILabel label )
	{
		foreach( CountNumericInfo data in datas )
		{
			if( data.label != label )
				continue;
			return data;
		}
		return null;
	}
	
	public void Add( UILabel label, int relative )
	{
		long begintime = PublicMethod.time_inms();
		
		// Get runs before the null check, so a null label is looked up first and then rejected.
		CountNumericInfo data = Get ( label );
				
		if( label == null )
		{
			NDebug.Log( "label == null" );
			return;
		}
		if( data == null )
		{
			data = new CountNumericInfo();
			datas.Add ( data );
			data.label = label;
			if(!string.IsNullOrEmpty(label.text))
			{
				// A new entry starts from the label's current text, thousands separators allowed.
				// Example: "1,200" with +300 counts from 1200 to 1500. Non-numeric text or a value
				// beyond int range throws.
				data.init = int.Parse( label.text,System.Globalization.NumberStyles.AllowThousands);
			}
			data.goal = data.init + relative;
		}
		else
		{
			// An existing entry restarts from cur and adds to its old goal. Example: heading for
			// 1500 and at 1350, a +100 moves it from 1350 toward 1600.
			data.init = data.cur;
			data.goal = data.goal + relative;
		}
		data.begintime = begintime;
		data.amount = data.goal - data.init;
		data.cur = data.init;
	}
	
	public void Add( UILabel label, int init, int goal, string format = "{0}" )
	{
		Add( label, init, goal, format, false );
	}
	
	public void Add( UILabel label, int init, int goal, string format, bool playSound )
	{
		long begintime = PublicMethod.time_inms();
		
		CountNumericInfo data = Get ( label );
		if( data == null )
		{
			data = new CountNumericInfo();
			data.label = label;
			datas.Add ( data );
			data.init = init;
		}
		else
		{
			// For a label already counting, the init argument is ignored and counting restarts
			// from the current value.
			data.init = data.cur;
		}
		data.goal = goal;
		data.format = format;
		data.begintime = begintime;
		data.amount = data.goal - data.init;
		data.cur = data.init;

		data.playsound = playSound;
	}
	
	public void Update()
	{
		if( datas.Count == 0 )
		{
			return;
		}
		if( Time.time < lastupdate + interval )
		{
			return;
		}
		lastupdate = Time.time;
		
		long duration = 1 * 1000;
		long curtime = PublicMethod.time_inms();
		List<CountNumericInfo> deletes = new List<CountNumericInfo>();
			
		foreach( CountNumericInfo data in datas )
		{
			long passing = curtime - data.begintime;
			passing = System.Math.Min( passing, duration );
			// Integer percentage. Example: 430 ms elapsed gives 43, so with amount 300 cur becomes
			// init + 129.
			long percent = (passing * 100) / duration;
			if( 100 == percent )
			{
				// The entry still writes its final value in this pass and is removed afterwards.
				deletes.Add( data );
			}
			data.cur = data.init + ( ( percent * data.amount ) / 100 );
			if( null == data.label )
				continue;
			string newtext = string.Format( "{0:N0}", data.cur );
			// The check compares against the "{0:N0}" text, so it skips repeated writes only when
			// the stored format leaves that text unchanged, as the default "{0}" does.
			if( data.label.text == newtext )
				continue;
			data.label.text = string.Format( data.format, newtext );
		}
		
		// Removal is deferred because changing the list inside its foreach would throw.
		foreach( CountNumericInfo  data in deletes )
		{
			datas.Remove( data );
		}
	}


}
