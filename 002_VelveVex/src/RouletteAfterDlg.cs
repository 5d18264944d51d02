/*
 * Shows the single reward from a roulette spin. BindUIControls builds an OtherCtrl that binds the
 * icon, count and name widgets, SetData looks up the item and fills them in, and the OK button
 * closes the form. On close, CloseProcess fires the stored callback once and then clears it, and
 * opening plays a reward sound.
 */
using UnityEngine;

public class RouletteAfterDlg : UIForm {
	/// <summary>
	/// 결과 팝업의 컨트롤들을 관리하는 클래스
	/// </summary>
	public class OtherCtrl {
		public int itemKind = 0;
		public int itemLevel = 0;
		public int itemNum = 0;

		public GameObject Obj;						// uiForm UI 들의 최상단 객체


		public UISprite SprItem;
		public UILabel LbItemNum;
		public UILabel LbItemName;

		public UIButton BtnOk;

		/// <summary>
		/// Widgets are found by child name under the given root object.
		/// </summary>
		public OtherCtrl(GameObject uiObject) {
			Obj = uiObject;
			
			Transform traObj = Obj.transform;
			BindControl<UISprite>(traObj, ref SprItem, "Sprite_Result");
			BindControl<UILabel>(traObj, ref LbItemNum, "Label_ResultNum");
			BindControl<UILabel>(traObj, ref LbItemName, "Label_ItemName");

			BindControl<UIButton>(traObj, ref BtnOk, "Btn_ok");
		}

		public void Initialize() {
		}

		public void Release() {
		}



		public void SetData(int _itemKind, int _itemLevel, int _itemNum) {
			itemKind = _itemKind;
			itemLevel = _itemLevel;
			itemNum = _itemNum;

			// The item is looked up by its kind and level pair; if there is no entry, all three
			// widgets are blanked.
			BaseTable.NrItemBasicInfo itemData = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(itemKind, itemLevel);
			if (null == itemData) {
				NDebug.LogError("[RouletteAfterDlg] SetData Kind:{0} Level:{1} 아이템 데이터는 없습니다. (ItemBasicInfo)"
								, itemKind, itemLevel);

				LbItemName.text = string.Empty;
				LbItemNum.text = string.Empty;
				SprItem.spriteName = string.Empty;

				return;
			}
			
			// The icon atlas path comes from the item's icon_atlas. If loading fails or no UIAtlas
			// component is found, the count and sprite are blanked, but the name label keeps its
			// earlier text.
			string atlasPath = string.Format("ArtResources/UI/{0}", itemData.icon_atlas);
			GameObject atlasResGo = TsLoaderManager.Instance.Load_Object( atlasPath.ToString() );
			if( null == atlasResGo ) {
				NDebug.LogError( string.Format("[RouletteDlg SetData] 해당 아틀라스가 없습니다. atlas:{0}", atlasPath) );
				LbItemNum.text = string.Empty;
				SprItem.spriteName = string.Empty;

				return;
			}

			UIAtlas atlasRef = atlasResGo.GetComponent<UIAtlas>();
			if( null == atlasRef ) {
				NDebug.LogError( string.Format("[RouletteDlg SetData] 해당 아틀라스가 없습니다. atlas:{0}", atlasPath) );
				LbItemNum.text = string.Empty;
				SprItem.spriteName = string.Empty;

				return;
			}

			SprItem.atlas = atlasRef;
			SprItem.spriteName = itemData.icon_sprite;

			LbItemName.text = ValtaNix.NTextManager.Instance.GetText(itemData.text_type_name, itemData.text_key_name);

			#region 결과 아이템의 갯수 (모두 국가 표기로)
			// Time-type items show their count as a duration string rather than a number.
			if (itemData.itemType == GameDef.eITEM_TYPE.ENUM_ITEMTYPE_TIME) {
				LbItemNum.text = GlobalFunc.TimeToString(itemNum);
			}
			else {
				string strNum = string.Empty;
				// Counts of 100000 and up are shown in thousands with integer division (123456 →
				// "123K"); smaller counts are shown in full, such as "99,999".
				if( itemNum >= 100000 ) {
					strNum	= string.Format( "{0:N0}K", ( itemNum / 1000 ) );
				}
				else {
					strNum	= string.Format("{0:N0}", itemNum);
				}
				LbItemNum.text = strNum;
			}
			#endregion		
		}
	}

	public static string UI_NAME = "Roulette_After";

	// 컨트롤들 관리 객체
	OtherCtrl otherCtrl;

	public CallBackClose callBackCloseEvent;


	#region Override

	public override void OpenInitialize() {

	}

	public override void BindUIControls() {
		// OtherCtrl must exist before BindUIEvents and Init use it.
		otherCtrl = new OtherCtrl(UIObject);
	}

	public override void BindUIEvents() {
		BindEvent(otherCtrl.BtnOk, OnClickOK);
	}

	public override void Init() {
		otherCtrl.Initialize();
	}

	public override void Open() {
		base.Open();

		// sfx
		AudioManager.Instance.PlaySFX( this.gameObject, "etc/ui_sfx_reward_popup", false, AudioManager.ePlayType.OVERLAP );
	}

	public override void Close() {
		base.Close();
	}

	public override void CloseProcess() {
		if( callBackCloseEvent != null ) {			
			callBackCloseEvent();
			// Cleared after it runs, so a later close will not fire it again unless a caller sets
			// it anew.
			callBackCloseEvent = null;
		}
	}

	public override void Hide() {
		base.Hide();
	}

	public override void Show() {
		base.Show();
	}

	public override void Update() {

	}
	#endregion

	#region Call Back
	
	//Ok
	public void OnClickOK() {
		Close();
	}

	#endregion


	// Item 종류, 레벨, 수량 
	public void SetData(int itemKind, int itemLevel, int itemNum) {
		// Relies on BindUIControls having already created otherCtrl.
		otherCtrl.SetData(itemKind, itemLevel, itemNum);
	}
}
