using ValtaNix.ErrorCollector;
using ValtaNix.ErrorCollector.PROTOCOL;

/// <summary>
/// The login's handler of the error collector: a report that could not be delivered is written
/// to the log, and the game goes on.
/// </summary>
public class ECHandler : ErrorCollectorHandler
{
	public override void Occur_PacketError( PACKETERRORTYPE type )
	{
		NDebug.LogWarning( "ErrorCollector : report not delivered ({0})", type );
	}
}
