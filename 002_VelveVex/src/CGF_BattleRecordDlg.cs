/*
 * Fills one grid row with a single plunder battle result, always seen from the local user's side.
 * BindControls finds the row's labels, markers and face sprite once. SetGridData then reads the
 * record from obj[1] and compares its attacker ID with the local UID to choose which side's name,
 * score, gold and ranking icon to show. The Detail button carries the record itself, so the click
 * handler can open the detail dialog. Outside the editor, the opponent's portrait is requested,
 * and the two callbacks swap the fallback sprite for the downloaded texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGF_BattleRecordDlg : CustomGridFunction
{
	UILabel				Label_Name;
	UILabel				Label_Time;
	UILabel				Label_Resource;
	UILabel				Label_Enemyscore;
	UILabel				Label_Destroy;

	Transform			Trans_Attack;
	Transform			Trans_Defense;

	UISprite			Sprite_Target_RankingGroup;

	UIButtonEx			Button_Detail;

	UISprite			Sprite_Face;
	/// <summary>
	/// Lives on the same GameObject as Sprite_Face; UpdateUserPortrait shows one or the other
	/// depending on whether the download failed.
	/// </summary>
	UITexture			Texture_Face;
	
	protected override void BindControls()
	{
		base.BindControls();		
		BindControl<UILabel>(transform, 	ref Label_Name, "Label_Target");
		BindControl<UILabel>(transform, 	ref Label_Time, "Label_receiveTime");
		BindControl<UILabel>(transform,	 	ref Label_Destroy,"Label_DestroyRate");

		BindControl<UIButtonEx>(transform, 	ref Button_Detail, "Btn_Detail");

		BindControl<UISprite>(transform, 	ref Sprite_Target_RankingGroup, "Sprite_TargetGrade");
		
		BindControl<Transform>(transform, ref Trans_Attack,	"TextBox_Attack");
		BindControl<Transform>(transform, ref Trans_Defense,	"TextBox_Defence");
		
		Transform trans;
		
		// The resource and score labels sit under their own child containers, so they are looked
		// up relative to those children rather than the row root.
		trans = transform.FindChild("Resource1");
		BindControl<UILabel>(trans, 	ref Label_Resource, "Label_Resource1Qty");		

		trans = transform.FindChild("EnemyScore");
		BindControl<UILabel>(trans, 	ref Label_Enemyscore,	"Label_Score");		
		
		BindControl<UISprite>(transform, 	ref Sprite_Face, "Sprite_TargetFace");
		if(null != Sprite_Face)
		{
			Texture_Face	= Sprite_Face.gameObject.GetComponent<UITexture>();

			if(null == Texture_Face )
				Texture_Face	= Sprite_Face.gameObject.AddComponent<UITexture>();

			// Copying pivot, depth and size makes the portrait texture cover exactly the rectangle
			// the placeholder sprite occupies.
			Texture_Face.pivot 		= Sprite_Face.pivot;
			Texture_Face.depth 		= Sprite_Face.depth;
			Texture_Face.SetDimensions(Sprite_Face.width, Sprite_Face.height);
		}		
	}
	
	protected override void BindEvents()
	{
		base.BindEvents();
	}

	public override void SetGridData( object [] obj )
	{
		base.SetGridData( obj);
		// obj[1] must hold a PLUNDER_RESULT_INFO2; any other type makes this cast throw.
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2	plunder = (PROTOCOL.COMMON.PLUNDER_RESULT_INFO2)obj[1];

		string text = ValtaNix.NTextManager.Instance.GetText( "interface", 2186 );
		
		Label_Time.text = string.Format( "{0}{1}",PublicMethod.ConvertTimeShortString( (int)plunder.AttackTime ,false), text );
		
		// 내가 공격했다면
		bool isMeAttack = ( plunder.UserID_Attack == NrTSingleton<CUser>.Instance.UID );
		// The name shown is always the opponent's: the defender when the local user attacked, the
		// attacker otherwise.
		Label_Name.text = ( isMeAttack == true ) ? TKString.NEWString(plunder.szID_Defense) : TKString.NEWString(plunder.szID_Attack);
		
		Trans_Attack.gameObject.SetActive( isMeAttack );
		Trans_Defense.gameObject.SetActive( !isMeAttack );
		
		// "{0:N0}" adds group separators, e.g. 12345 becomes "12,345" under a culture that uses
		// commas.
		Label_Enemyscore.text = string.Format( "{0:N0}", ( isMeAttack == true ) ? plunder.winScore_Attack : plunder.winScore_Defense );
		
		// The ranking icon is also the opponent's, so the sides are crossed compared with the
		// score and gold lines.
		Sprite_Target_RankingGroup.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(( isMeAttack == true ) ? plunder.rankinggroup_defense : plunder.rankinggroup_attack );

		// The record is stored on the button because OnClick_Detail has no parameters and reads it
		// back through UIButton.current.
		Button_Detail.data = plunder;
		BindEvent( Button_Detail, OnClick_Detail );

		Label_Resource.text = string.Format( "{0:N0}", ( isMeAttack == true ) ? plunder.winGold_Attack : plunder.winGold_Defense );
		Label_Destroy.text = string.Format( "{0}%", plunder.DestroyPercent );

		if ( !TsPlatform.IsEditor )
		{
			// The portrait requested is the opponent's, matching the name shown.
			long userID =  isMeAttack ? plunder.UserID_Defense : plunder.UserID_Attack;
			NrTSingleton<PortraitManager>.Instance.
				SetUserPortrait(userID, DownloadUserPortrait, UpdateUserPortrait);
		}		
	}	
	
	void OnClick_Detail()
	{
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2	plunder = (PROTOCOL.COMMON.PLUNDER_RESULT_INFO2)((UIButtonEx)UIButton.current).data;

		BattleRecordDetailDlg			dlg					= (BattleRecordDetailDlg)UIFormManager.Instance.OpenUIForm<BattleRecordDetailDlg>( "BattleRecord_Detail2",TsLoadRequest.LoadType.None, "UI Root (2D)"  );
		// The detail dialog receives the local user's UID together with the plunder ID.
		dlg.set_plunderid(NrTSingleton<CUser>.Instance.UID, plunder.PlunderID);
	}
	
	IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		// The user ID is recovered from the download URL. On error the texture is null, and it is
		// cached in PortraitManager only on success.
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
	    Texture texture = (error == true) ? null : www.texture;
		UpdateUserPortrait(userID, texture, error);
	    if(error == false)
	    {
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
	    }
	    yield break;
	}
	
	void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// download finishing after the row is gone exits here.
		if(null == this)
			return;

		if(this.transform.gameObject.activeInHierarchy == false)
			return;				
					
		// These toggles run before the ID and texture checks, so a non-error call with a zero ID
		// or a null texture still enables the texture without assigning one.
		Texture_Face.enabled	= !error;
		Sprite_Face.enabled		= error;

		if ( error == true )  return;
		if(0 >= userID)	return;
		if ( null == texture )		return;
		
		Texture_Face.mainTexture 			= texture;
	}
	
}
