/*
 * Runs the on-screen display for a battle replay. Once the child widgets are bound by name,
 * set_stage links the form to a SimReplayStage, fills in both player names and stores the gold cap
 * that scales the gold bar. OnReplay_Start records the start time and playback length, which
 * set_left_time then uses to count down. OnReplay_End swaps the speed button for the play-again
 * button. The gold total adds up across SetPlunderGoldText calls and goes back to zero each time
 * Open runs.
 */
using UnityEngine;

public class ReplayNoticeDlg :  UIForm
{
	SimReplayStage	replay_stage;
	UILabel			lb_time;
	UILabel			lb_destroy;
	UILabel			lb_plunder;
	UILabel			lb_droplimit;
	UILabel			lb_dropunitqty;
	UILabel			lb_goldqty;
	UISlider		sld_dropunit_rate;
	UISlider		sld_gold_rate;
	UISlider		sld_winrate;
	UISlider		sld_battletimerate;
	UIButton		btn_speedup;
	UILabel			lb_speedup;
	UIButton		btn_exit;
	UIButtonEx		btn_replayshare;
	UIButton		btn_playagain;
	
	UILabel			lb_attacker_name;
	UILabel			lb_defender_name;
	UISprite		spr_attacker_rankinggroup;
	UISprite		spr_defender_rankinggroup;

	float			battle_start_time;
	float			battle_play_time;
	/// <summary>
	/// Running gold total on display; Open sets it to 0 and each SetPlunderGoldText call adds to
	/// it.
	/// </summary>
	long			totalPlunderAmount = 0;

    /// <summary>
    /// Shared buffer used by SetPlunderGoldText and SetDropLimitText; each clears Length to 0
    /// before formatting, so leftover text never carries over.
    /// </summary>
    System.Text.StringBuilder tempString = new System.Text.StringBuilder();
    /// <summary>
    /// Gold cap from the plunder result, used as the divisor for the gold bar; 0 leaves the bar
    /// empty.
    /// </summary>
    int m_nMaxRice = 0;
	
	public override void BindUIControls()
	{
		// Lookups are non-recursive, so each name must be a direct child of the transform it is
		// searched under.
		Transform mainPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "Top");
		BindControl< UILabel >( mainPanel, ref lb_time, "Label_CountDown" );
		Transform mainPanel2 = NkUtil.GetChildNoRecursive(mainPanel, "Time");
		BindControl< UISlider >( mainPanel2, ref sld_battletimerate, "ProgressBar_Time" );
		Transform mainPanel3 = NkUtil.GetChildNoRecursive(mainPanel, "WinRate");
		BindControl< UILabel >( mainPanel3, ref lb_destroy, "Label_DestroyNumber" );
		BindControl< UISlider >( mainPanel3, ref sld_winrate, "ProgressBar_Resource1" );
		
		
		Transform BottomLeft = NkUtil.GetChildNoRecursive(UIObject.transform, "Bottomleft");
		BindControl< UILabel >( BottomLeft, ref lb_plunder, "Label_plunder" );
		BindControl< UILabel >( BottomLeft, ref lb_droplimit, "Label_droplimit" );
		
		
		
		Transform BottomRight = NkUtil.GetChildNoRecursive(UIObject.transform, "BottomRight");

		BindControl< UIButton >( BottomRight, ref btn_speedup, "Button_SpeedUp" );
		// The speed label is found under the button itself, so btn_speedup must be bound before
		// this line.
		BindControl< UILabel >( btn_speedup.transform, ref lb_speedup, "Label" );
		
		
		Transform Center = NkUtil.GetChildNoRecursive(UIObject.transform, "Center");
		BindControl< UIButtonEx >( Center, ref btn_replayshare, "ReplayShare" );
		BindControl< UIButton >( Center, ref btn_playagain, "Button_PlayAgain" );
		
		
		Transform TopRight = NkUtil.GetChildNoRecursive(UIObject.transform, "TopRight");

		BindControl< UIButton >( TopRight, ref btn_exit, "Button_Back" );
		
		Transform TopLeft = NkUtil.GetChildNoRecursive(UIObject.transform, "TopLeft");
		Transform Attacker = NkUtil.GetChildNoRecursive(TopLeft, "Info_Attacker");
		BindControl<UILabel>(Attacker, ref lb_attacker_name, "Label_AttackerName");
		BindControl<UISprite>(Attacker, ref spr_attacker_rankinggroup, "Sprite_AttackerBattleField");
		
		Transform Defender = NkUtil.GetChildNoRecursive(TopLeft, "Info_Defender");
		BindControl<UILabel>(Defender, ref lb_defender_name, "Label_DefenderName");
		BindControl<UISprite>(Defender, ref spr_defender_rankinggroup, "Sprite_DefenderBattleField");

		Transform dropUnit = NkUtil.GetChildNoRecursive(TopLeft, "DropUnit");
		BindControl<UILabel>(dropUnit, ref lb_dropunitqty, "Label_DropUnitQty");
		BindControl<UISlider>(dropUnit, ref sld_dropunit_rate, "ProgressBar_DropUnit");
		// The drop-unit group starts hidden and the gold group is shown in its place.
		dropUnit.gameObject.SetActive(false);

		Transform goldTrans = NkUtil.GetChildNoRecursive(TopLeft, "GetResource");
		BindControl<UILabel>(goldTrans, ref lb_goldqty, "Label_GoldQty");
		BindControl<UISlider>(goldTrans, ref sld_gold_rate, "ProgressBar_Gold");
		goldTrans.gameObject.SetActive(true);
	}
	
	public override void BindUIEvents()
	{
		BindEvent( btn_speedup, OnClick_SpeedUp );
		BindEvent( btn_exit, OnClick_Exit );
		BindEvent( btn_replayshare, OnClick_ReplayShare );
		BindEvent( btn_playagain, OnClick_PlayAgain );
	}
	
	
	
	public override void Open()
	{
		base.Open();

		// Puts the buttons in their during-replay state: exit and speed-up visible, play-again and
		// share hidden.
		btn_playagain.gameObject.SetActive( false );
		btn_exit.gameObject.SetActive( true );
		btn_speedup.gameObject.SetActive( true );
		btn_replayshare.gameObject.SetActive( false );
		
		// Clears the destruction bar and label to 0%.
		this.set_breakpercent( 0.0f );
		totalPlunderAmount = 0;
	}

	public void Set_AttackerDefenderName(string attackerName, string defenderName)
	{
		lb_attacker_name.text = attackerName;
		lb_defender_name.text = defenderName;
	}
	
	public void	set_stage( SimReplayStage _replay_stage )
	{
		replay_stage = _replay_stage;
		
		// The label shows the stage's current speed truncated to an int, so 1.0 shows as "X 1".
		set_speedup_text( (int)replay_stage.get_replay_speed() );

		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 plunderResultInfo = replay_stage.get_plunder_result_info();
		// With no result record, the names fall back to N/A and the gold cap and gold display keep
		// their previous values.
		if (plunderResultInfo == null)
		{
			lb_attacker_name.text = "N/A";
			lb_defender_name.text = "N/A";
			return;
		}
		else
		{
			lb_attacker_name.text = TKString.NEWString(plunderResultInfo.szID_Attack);
			lb_defender_name.text = TKString.NEWString(plunderResultInfo.szID_Defense);
			m_nMaxRice = plunderResultInfo.winGold_Attack;

			// Adding 0 redraws the label and bar from the current total without changing it.
			SetPlunderGoldText(0);
		}
	}

    public void SetPlunderGoldText(long num)
    {
        // The argument is added to the total rather than assigned, so callers pass increments.
        totalPlunderAmount += num;

        tempString.Length = 0;
        tempString.AppendFormat("{0:N0}", totalPlunderAmount);
        // Example: a total of 2500 against a cap of 10000 gives a bar value of 0.25 and a
        // group-separated label such as "2,500".
        if ( m_nMaxRice != 0 )
            sld_gold_rate.value = (float)(totalPlunderAmount) / (float)(m_nMaxRice);
        else
            sld_gold_rate.value = 0;

        lb_goldqty.text = tempString.ToString();
    }

	public void SetDropLimitText(float now, float max)
	{
		tempString.Length = 0;
		// Example: now 3.5 and max 10 give "3.5 / 10.0" and a bar value of 0.35.
		tempString.AppendFormat("{0:0.0} / {1:0.0}", now, max);	
		sld_dropunit_rate.value = now / max;
		lb_dropunitqty.text = tempString.ToString();
	}

	public void	set_time_text( string text )
	{
		lb_time.text = text;
	}
	
	public void	set_speedup_text( int speed )
	{
		lb_speedup.text = string.Format("X {0}",speed);
	}
	
	void OnClick_Exit()
	{
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( new TerritoryStage() );
	}

	void	OnClick_SpeedUp()
	{
		float	speed = replay_stage.get_replay_speed();
		
		// Each click doubles the speed and wraps to 1 once it passes 4: 1 → 2 → 4 → 1.
		speed = speed * 2;
		
		if ( speed > 4.0f )
			speed = 1.0f;
		
		replay_stage.set_replay_speed( speed );
		set_speedup_text( (int)speed );
	}

	void OnClick_ReplayShare()
	{
	}
	
	void OnClick_PlayAgain()
	{
		// Play-again reloads the whole current stage rather than rewinding inside this form.
		Teldetec.Framework.Stage.StageSystem.ReloadStage();
	}
	
	public void	OnReplay_Start()
	{
		btn_playagain.gameObject.SetActive( false );
		btn_replayshare.gameObject.SetActive( false );
		btn_speedup.gameObject.SetActive( true );
		
		// The Time.time stamp set here is the zero point set_left_time measures elapsed time from.
		battle_start_time = Time.time;
		battle_play_time = replay_stage.get_replay_playTime();
		NDebug.Log( "battle_play_time = {0}", battle_play_time );
	}

	public void	OnReplay_End()
	{
		// At the end the speed button is hidden and play-again is shown; the exit button is left
		// as it was.
		btn_playagain.gameObject.SetActive( true );
		btn_replayshare.gameObject.SetActive( false );
		btn_speedup.gameObject.SetActive( false );
	}

	public	void	set_breakpercent( float percent )
	{
		// Returns quietly if the controls have not been bound yet.
		if ( sld_winrate == null )
			return;
		
		sld_winrate.value = percent;
		// The percent is a fraction; 0.456 becomes 45.6, rounds to 46 and shows "46%".
		lb_destroy.text = string.Format( "{0}%" , (int)System.Math.Round( percent * 100.0f ) );
	}
	
	public	void	set_left_time( float left_time )
	{
		// Remaining time is computed from the stored start time and play time and clamped at 0;
		// with 180 s play time and 30 s elapsed, 150 s remain and the bar reads about 0.83.
		left_time = battle_play_time - (Time.time - battle_start_time);
		if ( left_time <= 0 )
			left_time = 0;
		
		float	percent = left_time / battle_play_time;
		
		sld_battletimerate.value = percent;
		// The cast drops fractional seconds before formatting.
		lb_time.text = PublicMethod.BattleConvertTimeShortString( (int)left_time, true );
	}
}
