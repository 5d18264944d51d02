/*
 * Drives one rune cell in the rune inventory list. BindControls collects the cell's sprites and
 * labels, its own toggle and button, and the RunesInventoryDlg form, and BindEvents routes the
 * button to that dialog's select handler. SetGridData fills the cell from a RUNE_INFO in obj[1]
 * using the item, rune detail and rune compose tables. It reads the dialog again while filling, to
 * lock the toggle during composition and to mark runes already placed in compose slots.
 */
using UnityEngine;
using Simulator;

public class CGF_RuneBagList : CustomGridFunction 
{
    UISprite sprite_rune;
    UISprite sprite_atb;
    UILabel label_roma_grade;
    UILabel label_name;
    UILabel label_grade;
    UILabel label_atb;
    UIToggle toggle;
    UISprite sprite_selected_line;
    UIButtonEx btn_rune;
    GameObject check_mark;
    GameObject sprite_new;

    RunesInventoryDlg RuneFrom;
	
	
	public CGF_RuneBagList() {
	}


	protected override void BindControls()
    {
        base.BindControls();

        BindControl<UISprite>(base.transform, ref sprite_rune, "Sprite_Runes");
        BindControl<UISprite>(base.transform, ref sprite_atb, "Sprite_ATB");
        BindControl<UILabel>(base.transform, ref label_roma_grade, "Label_Text");
        BindControl<UILabel>(base.transform, ref label_name, "Label_RunesName");
        BindControl<UILabel>(base.transform, ref label_grade, "Label_Grade");
        BindControl<UILabel>(base.transform, ref label_atb, "Label_ATB");
        BindControl<UISprite>(base.transform, ref sprite_selected_line, "Sprite_SelectedLine");

        toggle = base.gameObject.GetComponent<UIToggle>();
        btn_rune = base.gameObject.GetComponent<UIButtonEx>();

        sprite_new = NkUtil.GetChildNoRecursive(base.transform, "Sprite_New").gameObject;
        check_mark = NkUtil.GetChildNoRecursive(base.transform, "CheckMark").gameObject;

        // The dialog is looked up once, when the cell wakes; if it is not found then, the cell
        // binds no event and every later SetGridData returns at once.
        RuneFrom = UIFormManager.Instance.FindUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME);
    }

    protected override void BindEvents()
    {
        base.BindEvents();

        if (RuneFrom == null)
            return;

        // BindEvent attaches the handler only if btn_rune matches one of the control types it
        // checks.
        BindEvent(btn_rune, RuneFrom.onclick_select_rune);
    }

	public override void SetGridData(object[] obj) 
    {
        base.SetGridData(obj);

        if (RuneFrom == null)
            return;

        RUNE_INFO info = (RUNE_INFO)obj[1];
        int kind = info.kind;
        int level = info.level;

        BaseTable.NrItemBasicInfo basic_info = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(kind, level);
        // On a missing table entry the error is logged and the cell keeps the previous rune's
        // contents.
        if (basic_info == null)
        {
            Debug.LogError("rune_basic_info is null! kind : " + kind + " level : " + level);
            return;
        }
        BaseTable.NrRuneDetailInfo rune_detail_info = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(kind, level);
        if (rune_detail_info == null)
        {
            Debug.LogError("rune_detail_info is null! kind : " + kind + " level : " + level);
            return;
        }

        // The selection line and check mark are reset first, so a reused cell does not carry the
        // previous rune's state; the loop below may turn the mark back on.
        sprite_selected_line.alpha = 0;
        check_mark.SetActive(false);
        sprite_rune.spriteName = basic_info.icon_sprite;
        sprite_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(kind,level);
        BaseTable.NrRuneComposeInfo rune_compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune_detail_info.grade);
        label_roma_grade.text = ValtaNix.NTextManager.Instance.GetText("item",rune_compose_info.grade_text_key);
        label_name.text = ValtaNix.NTextManager.Instance.GetText(basic_info.text_type_name, basic_info.text_key_name, string.Empty);

		string getText = ValtaNix.NTextManager.Instance.GetText("Interface", 2872);
		string parsedText = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref parsedText,
				new object[] {
						getText, "param", rune_detail_info.grade,
				});
		label_grade.text = parsedText;

        string atb_text = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetTextATB(kind, level);
        label_atb.text = atb_text;
        // The button's data is replaced on every fill, so it holds the rune the cell currently
        // shows.
        btn_rune.data = info;

        sprite_new.SetActive(NrTSingleton<Inventory>.Instance.NewRunes.ContainsKey(info.idx));

        // 합성슬롯에 룬이 등록된 상태에서는 누를수 없다.
        toggle.enabled = !RuneFrom.GetComposeGameObjectActive();

        // 합성슬롯에 등록된 상태이면 체크표시를 한다.
        for (int i = 0; i < 6; ++i)
        {
            // ReferenceEquals matches only the very same RUNE_INFO object, not an equal copy, and
            // each of the six slots is checked.
            if (object.ReferenceEquals(RuneFrom.GetComposeRuneInfo(i), info))
                check_mark.SetActive(true);
        }
	}
}
