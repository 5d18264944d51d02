/*
 * Shows a five-bar connection quality indicator for PvP. Init paints every bar in the table's
 * color entry 1, and Open applies PVP_PingManager's NormalPing through Set_Ping. Set_Ping looks up
 * the table row for that ping, hides bars whose color id is 0 and colors the rest, and
 * Active_Caution shows a warning label with the ping value when it exceeds the rank battle limit.
 */
using UnityEngine;
using System;
using ValtaNix;

public class PingDlg : UIForm
{
	public Transform Trans_Ping;
	public UILabel Label_LimitPing;
	public UISprite[] Sprite_Ping = new UISprite[5];

	public override void BindUIControls()
	{
		Trans_Ping = NkUtil.GetChildNoRecursive(UIObject.transform, "Ping_Info");

		// Bars are bound from Sprite_Ping1..Sprite_Ping5 under Ping_Info into array slots 0..4.
		for (int i = 0; i < 5; ++i)
		{
			string a_strName = string.Format("Sprite_Ping{0}", i + 1);
			BindControl<UISprite>(Trans_Ping, ref Sprite_Ping[i], a_strName);
		}

		BindControl<UILabel>(UIObject.transform, ref Label_LimitPing, "Label_Caution");
	}

	public override void Init()
	{
		Init_PingColor();
	}
	public override void Open()
	{
		base.Open();

		Set_Ping(NrTSingleton<PVP_PingManager>.Instance.NormalPing);
	}

	public void Init_PingColor()
	{
		BaseTable.PvpPingColorInfo colorinfo = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(1);
		if (colorinfo == null)
		{
			NDebug.LogError("PvpPingColorInfo is null");
			return;
		}
		// Table color channels are 0 to 255 and are scaled to Unity's 0 to 1 range, so 255 becomes
		// 1.0 and 128 about 0.502.
		Color DefaultColor = new Color(colorinfo.R / 255.0f, colorinfo.G / 255.0f, colorinfo.B / 255.0f, colorinfo.A / 255.0f);

		for (int i = 0; i < 5; ++i)
		{
			Sprite_Ping[i].color = DefaultColor;
		}
	}

	public void Set_Ping(long a_nPing)
	{
		// 주의 디스플레이
		Active_Caution(a_nPing);

		// The caution label is updated before this lookup, so it still changes when no row matches
		// the ping.
		BaseTable.NrPvpPingInfo pingInfo = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetFromPing(a_nPing);
		if (pingInfo == null)
		{
			NDebug.LogError("NrPvpPingInfo is null");
			return;
		}

		for (int i = 0; i < 5; ++i)
		{
			// A color id of 0 in the row hides that bar; any other id selects its color entry.
			if (0 == pingInfo.colorvalue[i])
			{
				// 비활성화
				Sprite_Ping[i].gameObject.SetActive(false);
			}
			else
			{
				BaseTable.PvpPingColorInfo colorinfo = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(pingInfo.colorvalue[i]);
				if (colorinfo == null)
				{
					NDebug.LogError("PvpPingColorInfo is null");
					// When the color entry is missing, the bar keeps whatever visibility and color
					// it already had.
					continue;
				}

				Sprite_Ping[i].gameObject.SetActive(true);
				Color MyColor = new Color(colorinfo.R / 255.0f, colorinfo.G / 255.0f, colorinfo.B / 255.0f, colorinfo.A / 255.0f);
				Sprite_Ping[i].color = MyColor;
			}
		}
	}

	public void Active_Caution(long a_nPing)
	{
		int nMaxPing = (int)NrTSingleton<BaseTable.TableBattleConstant>.Instance.GetValue("PVP_RANKBATTLE_LIMIT_PING");
	

		// The comparison is strict: with a limit of 150, a ping of 150 hides the warning and 151
		// shows it.
		bool Active = nMaxPing < a_nPing ? true : false;
		Label_LimitPing.gameObject.SetActive(Active);

		if (Active)
		{
			//주의, 체감께 불이익이 있을 수 있습니다.(임계치 [%1])
			string Temp = String.Format("{0}", a_nPing);
			Label_LimitPing.text = GlobalFunc.Get_TextMsg("system", 494, "param", Temp);
		}
	}

}
