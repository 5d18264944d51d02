/*
 * Shows the five reward tiers of the current conquest step. BindUIControls binds a rate, gold and
 * level label under each of "Checkbox_SS", "Checkbox_S", "Checkbox_A", "Checkbox_B" and
 * "Checkbox_C", at indexes 0 to 4. On each Open, tier i+1 of ConquestWorker's current step is read
 * from TableConquestInfo and written into index i.
 */
using UnityEngine;

public class ConquestInfoDlg : UIForm
{
    public static string UI_PREFAB_NAME = "conquestinfo";
    /// <summary>
    /// Index 0 to 4 follows the SS, S, A, B, C order bound below and tier i+1 read in Open.
    /// </summary>
    private UILabel[] labels_rice = new UILabel[5];
    private UILabel[] labels_level = new UILabel[5];
    private UILabel[] labels_rate = new UILabel[5];

    public override void BindUIControls()
    {
        UIButton btn_close = null;
        UIForm.BindControl<UIButton>(this.UIObject.transform, ref btn_close, "Button_Close");
        UIForm.BindEvent(btn_close, Close);

        // The rate label sits one level deeper, under the checkbox's "Rate" child.
        Transform conditiontrans = NkUtil.GetChild(UIObject.transform, "Checkbox_SS");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_rice[0], "Label_Rice");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_level[0], "Label_Level");
        Transform ratetrans = NkUtil.GetChildNoRecursive(conditiontrans, "Rate");
        UIForm.BindControl<UILabel>(ratetrans, ref labels_rate[0], "Label_Rate");

        conditiontrans = NkUtil.GetChild(UIObject.transform, "Checkbox_S");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_rice[1], "Label_Rice");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_level[1], "Label_Level");
        ratetrans = NkUtil.GetChildNoRecursive(conditiontrans, "Rate");
        UIForm.BindControl<UILabel>(ratetrans, ref labels_rate[1], "Label_Rate");

        conditiontrans = NkUtil.GetChild(UIObject.transform, "Checkbox_A");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_rice[2], "Label_Rice");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_level[2], "Label_Level");
        ratetrans = NkUtil.GetChildNoRecursive(conditiontrans, "Rate");
        UIForm.BindControl<UILabel>(ratetrans, ref labels_rate[2], "Label_Rate");

        conditiontrans = NkUtil.GetChild(UIObject.transform, "Checkbox_B");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_rice[3], "Label_Rice");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_level[3], "Label_Level");
        ratetrans = NkUtil.GetChildNoRecursive(conditiontrans, "Rate");
        UIForm.BindControl<UILabel>(ratetrans, ref labels_rate[3], "Label_Rate");

        conditiontrans = NkUtil.GetChild(UIObject.transform, "Checkbox_C");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_rice[4], "Label_Rice");
        UIForm.BindControl<UILabel>(conditiontrans, ref labels_level[4], "Label_Level");
        ratetrans = NkUtil.GetChildNoRecursive(conditiontrans, "Rate");
        UIForm.BindControl<UILabel>(ratetrans, ref labels_rate[4], "Label_Rate");

    }


    public override void Open()
    {
        base.Open();

        // Index 0 shows tier 1 in the SS labels. Each row is dereferenced without a null check, so
        // the table needs all five tiers for the current step.
        for (int i = 0 ; i < 5 ; ++i)
        {
            NrConquestInfo conquest = NrTSingleton<TableConquestInfo>.Instance.Get(NrTSingleton<ConquestWorker>.Instance.step, i + 1);
            // For example MIN_PERCENT 30 and MAX_PERCENT 49 give "30~49%".
            labels_rate[i].text = string.Format("{0}~{1}%",conquest.MIN_PERCENT , conquest.MAX_PERCENT);
            labels_rice[i].text = string.Format("{0:N0}", conquest.GOLD_REWARD);
            labels_level[i].text = string.Format("Lv.{0}",conquest.REWARD_GENERAL_LV);
        }
    }

    public override void Update()
    {
        base.Update();
    }


}
