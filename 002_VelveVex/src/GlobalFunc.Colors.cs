using UnityEngine;

/// <summary>
/// The colours of the colour table (TableColorInfo) for GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
	/// <summary>
	/// The colour of the kind at the index (a player's or team's number: 0 blue, 1 green, 2 red,
	/// 3 purple, 4 sky blue, 5 orange); all zeros (clear) for a colour the table lacks.
	/// </summary>
	public static Color GetColor( BaseTable.TableColorInfo.eColorType eKind, int iColorIdx )
	{
		BaseTable.NrColorInfo.tColorInfo kInfo = NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor( eKind, iColorIdx );
		return new Color( kInfo.R, kInfo.G, kInfo.B, kInfo.A );
	}

	/// <summary>
	/// The colour of the kind by its name in the table (a team battle player's colour, "Blue").
	/// </summary>
	public static Color GetColor( BaseTable.TableColorInfo.eColorType eKind, string strColorName )
	{
		BaseTable.NrColorInfo.tColorInfo kInfo = NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor( eKind, strColorName );
		return new Color( kInfo.R, kInfo.G, kInfo.B, kInfo.A );
	}
}
