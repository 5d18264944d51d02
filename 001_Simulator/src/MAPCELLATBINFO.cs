/*
 * Describes one kind of map-cell attribute for display: the attribute value, a readable name and
 * an overlay color, all kept in Unity-serialized fields. Index-based presets come from ATBInit,
 * either through the int constructor or a direct call. SetCellATBInfo or the properties can change
 * the fields afterwards. The parameterless constructor leaves the attribute at its default value,
 * the name empty and the color white.
 */
using System;
using UnityEngine;


[System.Serializable]
public class MAPCELLATBINFO
{
    /// <summary>
    /// Private but marked SerializeField, so Unity still saves and shows it.
    /// </summary>
    [SerializeField] MAPCELLATB m_CellATB; // 셀의 속성
    [SerializeField] public string m_szCellName = string.Empty; // 셀의 이름
    [SerializeField] public Color m_CellColor = Color.white; // 셀의 색  

    public MAPCELLATBINFO()
    {
    }

    public MAPCELLATBINFO(int index)
    {
        ATBInit(index);
    }

    /// <summary>
    /// Maps a preset index to a fixed attribute, name and color. Only 0 to 15 are recognised; any
    /// other index changes nothing.
    /// </summary>
    public void ATBInit(int index)
    {
        // 초기 속성값을 부여해준다. Editor application 상에서 보여지는 
        if (index == 0)
        {
            // Preset colors mostly use alpha 0.5, so the cell overlay stays translucent over the
            // map.
            SetCellATBInfo(MAPCELLATB.CELLATB_BUILD_LAND, "BUILD_LAND", new Color(1f, 1f, 0, 0.5f));
        }
        else if (index == 1)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_WATER, "WATER", new Color(0, 0, 1, 0.5f));//파랑색
        }
        else if (index == 2)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_BUFF_OBJECT, "BUFF_OBJECT", new Color(0, 1, 0, 0.5f));// 녹색
        }
        else if (index == 3)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_WALLFLOOR, "WALLFLOOR", new Color(0, 1, 1, 0.5f));// 하늘색
        }
        else if (index == 4)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_DEFENSETOWER, "DEFENSETOWER", new Color(1f, 0.0f, 1f, 0.5f));//보라색
        }
        else if (index == 5)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_UNITDROPLIMIT, "CELLATB_UNITDROPLIMIT", new Color(0, 0, 0, 0.5f));
        }
        else if (index == 6)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_STREET, "도로", new Color(0.4f, 0, 0, 0.5f));
        }
        else if (index == 7) //IGNOREOBSTACLE
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_IGNOREOBSTACLE, "장애물 무시", new Color(0.4f, 0.1f, 0.4f, 0.5f));
        }
        else if (index == 8)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_FOREST, "숲", new Color(0.2f, 1, 0.5f, 0.5f));
        }
        else if (index == 9)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_RICE, "쌀", new Color(0.5f, 0.5f, 0.2f, 0.5f));
        }
        else if (index == 10)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_NOFLY_ZONE, "공중장애물", new Color(1.0f, 1.0f, 0.9f, 0.5f));
        }
        else if (index == 11)
        {
            // Color.blue has alpha 1, so this preset draws opaque, unlike the 0.5-alpha presets.
            SetCellATBInfo(MAPCELLATB.CELLATB_MOAT, "MOAT", Color.blue);
        }
        else if (index == 12)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_TESTSIGHT, "테스트용 시야", new Color(0.0f, 0.0f, 0.7f, 0.5f));
        }
        else if (index == 13)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_TESTSIGHT2, "테스트용 시야2", new Color(0.7f, 0.0f, 0, 0.5f));
        }
        else if (index == 14)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_BRRICADE, "BRRICADE", Color.white);
        }

        else if (index == 15)
        {
            SetCellATBInfo(MAPCELLATB.CELLATB_BLOCK, "BLOCK", Color.white);
        }

    }

    /// <summary>
    /// Overwrites all three fields together. It is the only member shown that replaces the
    /// attribute outright.
    /// </summary>
    public void SetCellATBInfo(MAPCELLATB eATB, string szName, Color cellColor)
    {
        m_CellATB = eATB;
        m_szCellName = szName;
        m_CellColor = cellColor;
    }

    public string Name
    {
        get { return m_szCellName; }
        set { m_szCellName = value; }
    }

    public Color CellColor
    {
        get { return m_CellColor; }
        set { m_CellColor = value; }
    }

    public MAPCELLATB ATB
    {
        get { return m_CellATB; }
        // Assignment ORs the new value into the stored one instead of replacing it. For example, a
        // stored WATER assigned FOREST ends up holding both values' bits, and bits already set are
        // never cleared here.
        set { m_CellATB |= value; }
    }

}
