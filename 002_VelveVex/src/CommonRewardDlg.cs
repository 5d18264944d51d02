/*
 * Shows a one-reward popup that plays in and then closes itself. SetControl must run first: it
 * picks up two scale and two alpha tweens on the "Center" child, binds the icon sprite and count
 * label, and loads two icon atlases. SetInfoReward then chooses an atlas and sprite by reward
 * type, writes the count and starts the show tweens. When the show scale tween finishes, the hide
 * tweens start after a one-second delay. When the hide scale tween finishes, the form closes.
 */
using UnityEngine;
using ValtaNix;

public class CommonRewardDlg : UIForm {

	// member value
	enum eAniShowHide {
		HIDE = 0,
		SHOW,
		MAX,
	}
	/// <summary>
	/// Seconds both hide tweens wait before playing, so the reward stays fully visible for one
	/// second after the show animation ends.
	/// </summary>
	const float HIDE_ANI_DELAY_TIME			= 1f;


	private TweenScale _tweenScaleHide = null;
	private TweenAlpha _tweenAlphaHide = null;
	
	private TweenScale _tweenScaleShow = null;
	private TweenAlpha _tweenAlphaShow = null;

	private UISprite _spriteReward = null;
	private UILabel _labelReward = null;

	/// <summary>
	/// Atlas for the CASH, GOLD, TIME and EXPLOIT icons; the attack atlas below is used only for
	/// ITEM icons.
	/// </summary>
	private UIAtlas _newImageAtlas = null;
	private UIAtlas _newImageAtlasAttack = null;

	// system

	public CommonRewardDlg() { }

	#region MonoBehaviour Functions

	public override void SetControl() {
		// ani
		Transform trans_center = NkUtil.GetChildNoRecursive(UIObject.transform, "Center");
		if (null != trans_center) {
			TweenScale[] tweenScales = trans_center.GetComponents<TweenScale>();
			// With fewer than two scale tweens, all scale fields stay null: the null checks skip
			// them, but then nothing fires OnAniShowFinish and the popup never closes by itself.
			if (2 <= tweenScales.Length) {
				_tweenScaleHide = tweenScales[(int)eAniShowHide.HIDE];
				// Only the hide scale tween's finish closes the form; the hide alpha tween has no
				// callback.
				EventDelegate.Add(_tweenScaleHide.onFinished, OnAniHideFinish);
				_tweenScaleHide.delay = HIDE_ANI_DELAY_TIME;
				// Tweens start disabled so they play only when OnAniStart or OnAniShowFinish
				// resets and enables them.
				_tweenScaleHide.enabled = false;

				_tweenScaleShow = tweenScales[(int)eAniShowHide.SHOW];
				EventDelegate.Add(_tweenScaleShow.onFinished, OnAniShowFinish);
				_tweenScaleShow.enabled = false;
			}

			TweenAlpha[] tweenAlpha = trans_center.GetComponents<TweenAlpha>();
			if (2 <= tweenAlpha.Length) {
				_tweenAlphaHide = tweenAlpha[(int)eAniShowHide.HIDE];
				_tweenAlphaHide.delay = HIDE_ANI_DELAY_TIME;
				_tweenAlphaHide.enabled = false;

				_tweenAlphaShow = tweenAlpha[(int)eAniShowHide.SHOW];
				_tweenAlphaShow.enabled = false;
			}

			// The count label is searched under the sprite's "line" child, so it stays null if the
			// sprite isn't found.
			UIForm.BindControl<UISprite>(trans_center, ref _spriteReward, "Sprite_IconImage");
			if(null != _spriteReward) {
				Transform trans = NkUtil.GetChildNoRecursive(_spriteReward.transform, "line");
				if(null != trans) {
					UIForm.BindControl<UILabel>(trans, ref _labelReward, "Label_Reward");
				}
			}
		}

		// atlas
		GameObject obj_new_image_atlas = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas", TsLoadRequest.LoadType.None);
		// If a load fails the atlas field stays null, and a reward type that selects it assigns a
		// null atlas to the sprite.
		if(null != obj_new_image_atlas) {
			_newImageAtlas = obj_new_image_atlas.GetComponent<UIAtlas>();
		}
		
		GameObject obj_new_image_atlas_attack = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
		if(null != obj_new_image_atlas_attack) {
			_newImageAtlasAttack = obj_new_image_atlas_attack.GetComponent<UIAtlas>();
		}
	}

	// Use this for initialization
	public override void Open() {
		base.Open();
	}

	#endregion MonoBehaviour Functions

	/// <summary>
	/// Types are matched exactly and case-sensitively against five strings; an unknown type leaves
	/// the atlas unchanged and sets an empty sprite name, but still shows a count and plays the
	/// animation. For example ("GOLD", 0, 0, 12500) shows Icon_Rice with "12,500". The item
	/// arguments are read only for "ITEM".
	/// </summary>
	public void SetInfoReward(string strRewardType, int i32ItemKind, int i32ItemCount, int i32Count) {
		// sprite
		if(null != _spriteReward) {
			string strSpriteName = string.Empty;
			if(true == strRewardType.Equals("CASH")) {
				_spriteReward.atlas = _newImageAtlas;
				strSpriteName = "Icon_Jade";
			}
			
			if(true == strRewardType.Equals("ITEM")) {
				_spriteReward.atlas = _newImageAtlasAttack;
				// If the item kind has no table row, the sprite name stays empty.
				BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(i32ItemKind);
				if(null != itemInfo) {
					strSpriteName = itemInfo.ITEM_IMAGE;
				}
			}
			if(true == strRewardType.Equals("GOLD")) {
				_spriteReward.atlas = _newImageAtlas;
				strSpriteName = "Icon_Rice";
			}
			if(true == strRewardType.Equals("TIME")) {
				_spriteReward.atlas = _newImageAtlas;
				strSpriteName = "Icon_TimeSubtract";
			}
			if(true == strRewardType.Equals("EXPLOIT")) {
				_spriteReward.atlas = _newImageAtlas;
				strSpriteName = "Icon_Score_PVP";
			}
			_spriteReward.spriteName = strSpriteName;
		}

		// label
		if(null != _labelReward) {
			if(true == strRewardType.Equals("ITEM")) {
				// N0 adds group separators and drops decimals under the current culture, e.g. 1500
				// becomes "1,500".
				_labelReward.text = string.Format("{0:N0}", i32ItemCount);
			}
			else {
				_labelReward.text = string.Format("{0:N0}", i32Count);
			}
		}

		// ani
		OnAniStart();
	}

	/// <summary>
	/// ResetToBeginning lets a second SetInfoReward replay the show animation from its start.
	/// </summary>
	private void OnAniStart() {
		if(null != _tweenScaleShow) {
			_tweenScaleShow.ResetToBeginning();
			_tweenScaleShow.enabled = true;
		}

		if(null != _tweenAlphaShow) {
			_tweenAlphaShow.ResetToBeginning();
			_tweenAlphaShow.enabled = true;
		}
	}
	
	/// <summary>
	/// Runs when the show scale tween finishes; the hide tweens then wait HIDE_ANI_DELAY_TIME
	/// before playing.
	/// </summary>
	void OnAniShowFinish() {
		if(null != _tweenScaleHide) {
			_tweenScaleHide.ResetToBeginning();
			_tweenScaleHide.enabled = true;
		}

		if(null != _tweenAlphaHide) {
			_tweenAlphaHide.ResetToBeginning();
			_tweenAlphaHide.enabled = true;
		}
	}

	void OnAniHideFinish() {
		Close();
	}
}
