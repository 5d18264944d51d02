using UnityEngine;

public partial class PVP_ObserveMainDlg
{
    /// <summary>
    /// Binds the commander strips: team A under the top-left root, team B under the top-right
    /// one. Each team holds Player1 and Player2, each with a Grid of three general slots
    /// (General1..General3); a slot is a toggle and a button whose press moves the camera to its
    /// general (OnClickGeneral). TeamInfo_Init must have allocated the arrays.
    /// </summary>
    void TeamInfo_BindUIControls()
    {
        for (int nTeamKind = 0; nTeamKind < (int)eTeamKind.TK_MAX; ++nTeamKind)
        {
            Transform teamRoot = (nTeamKind == (int)eTeamKind.TK_A) ? m_tTopLeft.Trans_TopLeftRoot : m_tTopRight.Trans_TopRightRoot;

            for (int nPlayerKind = 0; nPlayerKind < (int)ePlayerKind.PK_MAX; ++nPlayerKind)
            {
                UIForm.BindControl<Transform>(teamRoot, ref m_tTeamInfo[nTeamKind].Trans_Root[nPlayerKind], string.Format("Player{0}", nPlayerKind + 1));
                UIForm.BindControl<UIGrid>(m_tTeamInfo[nTeamKind].Trans_Root[nPlayerKind], ref m_tTeamInfo[nTeamKind].Grid[nPlayerKind], "Grid");

                Transform gridRoot = m_tTeamInfo[nTeamKind].Grid[nPlayerKind].transform;
                for (int nGeneralIndex = 0; nGeneralIndex < 3; ++nGeneralIndex)
                {
                    string slotName = string.Format("General{0}", nGeneralIndex + 1);
                    UIForm.BindControl<UIToggle>(gridRoot, ref m_tTeamInfo[nTeamKind].Toggle[nPlayerKind, nGeneralIndex], slotName);
                    UIForm.BindControl<UIButtonEx>(gridRoot, ref m_tTeamInfo[nTeamKind].ButtonEx[nPlayerKind, nGeneralIndex], slotName);

                    Transform slot = m_tTeamInfo[nTeamKind].Toggle[nPlayerKind, nGeneralIndex].transform;
                    UIForm.BindControl<UISlicedSprite>(slot, ref m_tTeamInfo[nTeamKind].Sprite_Pot[nPlayerKind, nGeneralIndex], "Pot_General");
                    UIForm.BindControl<UISlicedSprite>(slot, ref m_tTeamInfo[nTeamKind].Pot_Frame[nPlayerKind, nGeneralIndex], "SlicedSprite (NormalButton_WhiteLineBold)");
                    UIForm.BindControl<UIProgressBar>(slot, ref m_tTeamInfo[nTeamKind].ProgressBar_HP[nPlayerKind, nGeneralIndex], "Foreground_HP");
                    UIForm.BindControl<UIFilledSprite>(slot, ref m_tTeamInfo[nTeamKind].FilledSprite_SkillTime[nPlayerKind, nGeneralIndex], "FilledSprite (GaugeBlackBack)");

                    UIForm.BindEvent(m_tTeamInfo[nTeamKind].ButtonEx[nPlayerKind, nGeneralIndex], OnClickGeneral);
                }
            }
        }
    }
}
