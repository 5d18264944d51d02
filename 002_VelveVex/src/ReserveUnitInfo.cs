/*
 * Holds a reserve unit's kind, level and count, a type string, and a separately set support unit
 * type that SupportUnitTypeCheck compares against.
 */
using System;

using UnityEngine;

using PROTOCOL.GAME;

/// <summary>
/// 예비 유닛 정보 셋
/// </summary>

public class ReserveUnitInfo
{
    public int          kind;
    public int          level;
    public int          count;

    private GameDef.eReserveUnitType m_eSupportUnitType;
    public string       ReserveUnitType = string.Empty;

    public ReserveUnitInfo(int _kind, int _level, int _count, string Type = null)
    {
        kind = _kind;
        level = _level;
        count = _count;

        // When Type is omitted this stores null, replacing the string.Empty from the field
        // initializer.
        ReserveUnitType = Type;
    }
    public void SetSupportUnitType(GameDef.eReserveUnitType eType)
    {
        m_eSupportUnitType = eType;
    }
    public GameDef.eReserveUnitType GetSupportUnitType()
    {
        return m_eSupportUnitType;
    }

    public bool SupportUnitTypeCheck(GameDef.eReserveUnitType eType)
    {
        return m_eSupportUnitType == eType;
    }
}
