using System;

/// <summary>
/// A map cell's attributes, one bit each; a grid cell's bitFlag holds them.
/// </summary>
[Flags]
public enum MAPCELLATB
{
	CELLATB_NONE = 0,
	CELLATB_BUILD_LAND = 1 << 0,
	CELLATB_WATER = 1 << 1,
	CELLATB_BUFF_OBJECT = 1 << 2,
	CELLATB_WALLFLOOR = 1 << 3,
	CELLATB_DEFENSETOWER = 1 << 4,
	CELLATB_UNITDROPLIMIT = 1 << 5,
	CELLATB_STREET = 1 << 6,
	CELLATB_IGNOREOBSTACLE = 1 << 7,
	CELLATB_FOREST = 1 << 8,
	CELLATB_RICE = 1 << 9,
	CELLATB_NOFLY_ZONE = 1 << 10,
	CELLATB_MOAT = 1 << 11,
	CELLATB_TESTSIGHT = 1 << 12,
	CELLATB_TESTSIGHT2 = 1 << 13,
	CELLATB_BRRICADE = 1 << 14,
	CELLATB_BLOCK = 1 << 15,
}
