/*
 * Shows a PVP result popup with a title, body text and rank icon. The labels and icon are found
 * through fixed child paths under "ResultLabel" and "Contents". When SetMessge gets IsElevate, a
 * level-up effect is spawned under InstantObjectManager's root and a promotion sound is forced to
 * play. The OK button closes the dialog and destroys the spawned effect.
 */
using System;
using UnityEngine;
using Teldetec.Framework.Stage;
using System.Security.Cryptography;
using BaseTable;

public class PVP_BattleResultLevelUpDlg : UIForm
{
    private UILabel Label_Title;
    private UILabel Lebel_Contents;
    private UISprite Sprite_Icon;
    private UIButtonEx Btn_Yes;

	private GameObject EffectObj;
    
	//------------------------------------------------------------------------
	public override void BindUIControls()
	{
		Transform Trans_Title	= NkUtil.GetChildNoRecursive(UIObject.transform,"ResultLabel");
		// The title label is looked up only under the direct child "ResultLabel". The body text is
		// under "Contents/Text", and the icon under "Contents/Grade_Now".
		BindControl<UILabel>(Trans_Title,ref Label_Title,"Label_Notice");

		Transform Trans_Content = NkUtil.GetChildNoRecursive(UIObject.transform,"Contents");
		Transform Trans_Text	= NkUtil.GetChildNoRecursive(Trans_Content,"Text");
		BindControl<UILabel>(Trans_Text,ref Lebel_Contents,"Label");

		Transform Trans_RankIcon= NkUtil.GetChildNoRecursive(Trans_Content,"Grade_Now");
		BindControl<UISprite>(Trans_RankIcon,ref Sprite_Icon,"Sprite_NowIcon");
		BindControl<UIButtonEx>(UIObject.transform,ref Btn_Yes,"Button_OK");
	}
    
	//------------------------------------------------------------------------
	public override void BindUIEvents()
	{
        BindEvent(Btn_Yes   , OnClick_Yes     ); //< 닫기
	}

    //------------------------------------------------------------------------
	public void SetMessge(string title, string contents, string strSpriteName,bool IsElevate)
	{
		Label_Title.text    = title;
        Lebel_Contents.text = contents;
        Set_Icon(strSpriteName);

		// Only an elevated result spawns the effect and sound. Otherwise EffectObj keeps its
		// previous value.
		if(IsElevate)
		{
			string EffectPath = "Prefabs/Effects/eff_ui_rank_levup";
			GameObject objRoot = InstantObjectManager.GetRoot();
			UnityEngine.Object resObject = TsLoaderManager.Instance.Load_Object(EffectPath, TsLoadRequest.LoadType.None);
			EffectObj = GameObject.Instantiate(resObject) as GameObject;
			// The effect is parented to the shared instant-object root, not to this form, so
			// closing the form alone leaves it in the scene.
			EffectObj.transform.parent = objRoot.transform;

			// ePlayType.FORCE is passed so the promotion sound is requested even if other UI audio
			// is active.
			AudioManager.Instance.PlayUI(UIObject,"ETC/UI_SFX_PROMOTION", AudioManager.ePlayType.FORCE);
		}
	}

	//------------------------------------------------------------------------
	private void Set_Icon(string strSpriteName)
	{
		Sprite_Icon.spriteName = strSpriteName;
	}

	//------------------------------------------------------------------------
	private void OnClick_Yes()
	{
		// Closes first, then destroys the effect held in EffectObj, which is the last one spawned
		// by SetMessge.
		Close();

		GameObject.DestroyObject(EffectObj);
	}
}
