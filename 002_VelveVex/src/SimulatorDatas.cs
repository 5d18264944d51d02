/*
 * Plain data holders with public fields for used units, used items and support units: kind, count
 * and level, with exp gain and type on used units.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;

public class UsedUnitData
{
	public int _unitKind;
	public int _unitCnt;
	public int _unitLevel;
	public int _unitExpAdd;
	public byte _unitType;
}

public class UsedItemData
{
	public int itemkind;
	public int itemlevel;
	public int itemnum;
}

public class SupportUnitData
{
	public int _unitKind;
	public int _unitCnt;
	public int _unitLevel;
}
