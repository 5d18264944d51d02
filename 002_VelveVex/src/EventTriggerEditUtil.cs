using System;

namespace EventTriggerSystem
{
	/// <summary>
	/// Makes trigger items (Event_*, State_*, Action_*, PvPAction_*) by type.
	/// </summary>
	public static class EventTriggerEditUtil
	{
		public static TriggerItem CreateItem( Type itemType )
		{
			if ( itemType == null || !typeof(TriggerItem).IsAssignableFrom( itemType ) || itemType.IsAbstract )
			{
				NDebug.LogError( "EventTriggerEditUtil.CreateItem : not a trigger item {0}", itemType );
				return null;
			}

			return (TriggerItem)Activator.CreateInstance( itemType, true );
		}
	}
}
