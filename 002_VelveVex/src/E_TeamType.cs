/// <summary>
/// Team of a free battle room slot (PVP_USER_INFO.Team), numbered as the team select buttons send
/// them: 1 blue, 2 green (shown black), 3 red, 4 purple.
/// </summary>
public enum E_TeamType
{
	eNone = 0,
	eBlue = 1,
	eGreen = 2,
	eRed = 3,
	ePurple = 4,
}
