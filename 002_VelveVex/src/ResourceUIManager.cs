/*
 * Maps each resource display to the UI widgets of whichever dialog shows it, and updates those
 * widgets when totals change. GetResourceUIData picks a dialog by resource type and scene and
 * returns that dialog's ResourceUIData, or null when the pair has no display. Set passes the
 * difference between the old and new totals to the counter and pulses the icon, effect and label.
 * SetRice, SetTree, SetCash, SetExploit and SetPrison each fan one change out to several display
 * variants of that resource. UpdateResourceUI instead writes the current totals straight into
 * every label it can resolve.
 */
using UnityEngine;
using System.Collections;
using Teldetec.Framework.Stage;

/// <summary>
/// Widgets one dialog exposes for a resource display, with the rest scales that Set restores before
/// each pulse.
/// </summary>
public class ResourceUIData
{
    public UISprite icon;
    public Vector3  defualticonscale;
    public UISprite effect;
    public Vector3  defualteffectscale;
    public UILabel  label;
    public Vector3  defaultlabelscale;
    public int      value_old;
    public int      value_new;
}

// 원래 game scene에서 자원은 쌀뿐이었으나 cash, 포로 등 추가 되므로 
// 넓은 개념으로 resource 라고 공통 명칭을 붙여두자.
public class ResourceUIManager : NrTSingleton<ResourceUIManager>
{
    /// <summary>
    /// UpdateResourceUI walks this enum from RICE up to MAX with ++, so the values must stay
    /// contiguous and MAX must remain last.
    /// </summary>
    public enum eResourceType
    {
        RICE                ,
        TREE                ,
        CASH                ,
        PRISON              ,
        MAKEUNIT_RICE       ,
        MAKEUNIT_TREE       ,
        MAKEUNIT_CASH       ,
        UNITUPGRADE_RICE    ,
        UNITUPGRADE_TREE    ,
        UNITUPGRADE_CASH    ,
        BUILDSELECT_RICE    ,
        BUILDSELECT_TREE    ,
        BUILDSELECT_CASH    ,
        MONEYPROMOTION_RICE,
        MONEYPROMOTION_CASH,
        EXPLOIT,
        MAX                 ,
    };

    private ResourceUIManager() { }

    public bool Initialize()
    {
        return true;
    }

    public void Update()
    {

    }

    public ResourceUIData GetResourceUIData(Scene.Type sceneType, eResourceType _resource)
    {
        // RICE and CASH resolve only in MAIN_2 and SIEGE, through the main dialog; in other scenes
        // they fall through to the final null.
        if (   ResourceUIManager.eResourceType.RICE == _resource
            || ResourceUIManager.eResourceType.CASH == _resource)
        {
            if (   Scene.Type.MAIN_2 == sceneType 
                || Scene.Type.SIEGE  == sceneType)
            {
                MainDlg dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
                if (null == dlg)
                    return null;
                if (ResourceUIManager.eResourceType.RICE == _resource)
                    return dlg.get_riceUIData();
                else if (ResourceUIManager.eResourceType.CASH == _resource)
                    return dlg.get_cashUIData();

                return null;
            }
        }
        else if (   ResourceUIManager.eResourceType.MAKEUNIT_RICE == _resource
              || ResourceUIManager.eResourceType.MAKEUNIT_CASH == _resource)
        {
            // The make-unit, build-select and money-promotion branches resolve only in MAIN_2,
            // each through its own dialog, and only for their RICE and CASH values.
            if (Scene.Type.MAIN_2 == sceneType)
            {
                MakeUnitDlg dlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
                if (null == dlg)
                    return null;
                if (ResourceUIManager.eResourceType.MAKEUNIT_RICE == _resource)
                    return dlg.get_riceUIData();
                else if (ResourceUIManager.eResourceType.MAKEUNIT_CASH == _resource)
                    return dlg.get_cashUIData();

                return null;
            }
        }
        else if (   ResourceUIManager.eResourceType.BUILDSELECT_RICE == _resource
              || ResourceUIManager.eResourceType.BUILDSELECT_CASH == _resource)
        {
            if (Scene.Type.MAIN_2 == sceneType)
            {
                BuildSelectDlg dlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New6");
                if (null == dlg)
                    return null;
                if (ResourceUIManager.eResourceType.BUILDSELECT_RICE == _resource)
                    return dlg.get_riceUIData();
                else if (ResourceUIManager.eResourceType.BUILDSELECT_CASH == _resource)
                    return dlg.get_cashUIData();

                return null;
            }
        }
        else if (ResourceUIManager.eResourceType.MONEYPROMOTION_RICE == _resource
              || ResourceUIManager.eResourceType.MONEYPROMOTION_CASH == _resource)
        {
            if (Scene.Type.MAIN_2 == sceneType)
            {
                MoneyPromotionDlg dlg = UIFormManager.Instance.FindUIForm<MoneyPromotionDlg>("MoneyPromotion3");
                if (null == dlg)
                    return null;
                if (ResourceUIManager.eResourceType.MONEYPROMOTION_RICE == _resource)
                    return dlg.get_riceUIData();
                else if (ResourceUIManager.eResourceType.MONEYPROMOTION_CASH == _resource)
                    return dlg.get_cashUIData();

                return null;
            }
        }
        else if (ResourceUIManager.eResourceType.EXPLOIT == _resource)
        {
            // EXPLOIT ignores the scene and fetches the main dialog with GetUIForm instead of
            // FindUIForm, so it resolves in any scene where that call returns the dialog.
            MainDlg dlg = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New9", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null == dlg)
                return null;
            if (ResourceUIManager.eResourceType.EXPLOIT == _resource)
                return dlg.get_exploitUIData();
        }

        // Reached for every type without a branch above, such as TREE, PRISON, the UNITUPGRADE
        // values and the TREE variants. It is also reached for RICE or CASH outside the listed
        // scenes.
        return null;
    }

    /// <summary>
    /// Always resolves against Scene.CurScene and does nothing when that scene has no display for
    /// the resource.
    /// </summary>
    public void Set(eResourceType _resource, int value_old, int value_new)
    {
        ResourceUIData _resourceUIData = GetResourceUIData(Scene.CurScene, _resource);
        if (_resourceUIData == null)
            return;

        // CountingNumeric receives only the difference: old 100 and new 150 add 50, and a drop to
        // 80 adds -20.
        int _value = value_new - value_old;

        // PRISON sets its text directly from the new count and the territory's maximum instead of
        // adding a difference.
        if (_resource != eResourceType.PRISON)
            NrTSingleton<CountingNumeric>.Instance.Add(_resourceUIData.label, _value);
        else
            _resourceUIData.label.text = string.Format("?щ줈 : {0}/{1}", value_new, NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt());

        if (eResourceType.RICE == _resource || eResourceType.TREE == _resource || eResourceType.CASH == _resource
            || eResourceType.EXPLOIT == _resource)
        {
            if (null != _resourceUIData.icon)
            {
                GameObject _icon = _resourceUIData.icon.gameObject;
                Vector3 _iconscale = new Vector3(1.2f, 1.2f, 1.2f);

                // ScaleFrom jumps to the given scale and tweens back to the current one. Resetting
                // to the default first keeps a pulse that starts during an earlier one from ending
                // enlarged.
                _icon.transform.localScale = _resourceUIData.defualticonscale;
                Hashtable _iconparam = new Hashtable();
                _iconparam.Add("time", 0.15f);
                _iconparam.Add("scale", _iconscale);
                _iconparam.Add("easetype", iTween.EaseType.easeOutQuad);
                iTween.ScaleFrom(_icon, _iconparam);
            }
        }

        // Unity's Object bool check skips a missing or destroyed effect; unlike the icon and label
        // pulses, this one runs for every resource type.
        if (_resourceUIData.effect)
        {
            GameObject _effect = _resourceUIData.effect.gameObject;
            Vector3 _effectscale = new Vector3(10, 10, 10);

            _effect.transform.localScale = _resourceUIData.defualteffectscale;
            Hashtable _effectparam = new Hashtable();
            _effectparam.Add("time", 0.15f);
            _effectparam.Add("scale", _effectscale);
            _effectparam.Add("easetype", iTween.EaseType.easeOutQuad);
            iTween.ScaleFrom(_effect, _effectparam);
        }

        // The label pulse is larger and twice as long as the icon's, from 1.5 over 0.3 seconds.
        if (eResourceType.RICE == _resource || eResourceType.TREE == _resource || eResourceType.CASH == _resource
            || eResourceType.EXPLOIT == _resource)
        {
            if (null != _resourceUIData.label)
            {
                GameObject _label = _resourceUIData.label.gameObject;
                Vector3 _labelscale = new Vector3(1.5f, 1.5f, 1.5f);

                _label.transform.localScale = _resourceUIData.defaultlabelscale;
                Hashtable _labelparam = new Hashtable();
                _labelparam.Add("time", 0.3f);
                _labelparam.Add("scale", _labelscale);
                _labelparam.Add("easetype", iTween.EaseType.easeOutQuad);
                iTween.ScaleFrom(_label, _labelparam);
            }
        }
    }

    /// <summary>
    /// Each Set resolves its own dialog and returns early where none resolves, so one call updates
    /// whichever of these cash displays currently exist.
    /// </summary>
    public void SetCash(int value_old, int value_new)
    {
        Set(eResourceType.CASH, value_old, value_new);
        Set(eResourceType.BUILDSELECT_CASH, value_old, value_new);
        Set(eResourceType.MONEYPROMOTION_CASH, value_old, value_new);
    }

    public void SetExploit(int value_old, int value_new)
    {
        Set(eResourceType.EXPLOIT, value_old, value_new);
    }

    /// <summary>
    /// Pushes one rice change to each rice display variant in turn; each call independently returns
    /// early where no display resolves.
    /// </summary>
    public void SetRice(int value_old, int value_new)
    {
        Set(eResourceType.RICE, value_old, value_new);
        Set(eResourceType.MAKEUNIT_RICE, value_old, value_new);
        Set(eResourceType.UNITUPGRADE_RICE, value_old, value_new);
        Set(eResourceType.BUILDSELECT_RICE, value_old, value_new);
        Set(eResourceType.MONEYPROMOTION_RICE, value_old, value_new);
    }

    public void SetTree(int value_old, int value_new)
    {
        Set(eResourceType.TREE, value_old, value_new);
        Set(eResourceType.MAKEUNIT_TREE, value_old, value_new);
        Set(eResourceType.UNITUPGRADE_TREE, value_old, value_new);
        Set(eResourceType.BUILDSELECT_TREE, value_old, value_new);
    }

    public void SetPrison(int value_old, int value_new)
    {
        Set(eResourceType.PRISON, value_old, value_new);
    }

    public void UpdateResourceUI()
    {
        // Tries every scene and resource pair. A display reachable from several scenes, such as
        // the main dialog's RICE in MAIN_2 and SIEGE or EXPLOIT in every scene, gets the same text
        // written more than once.
        for (Scene.Type sceneType = Scene.Type.LOAD; sceneType < Scene.Type.MAX; ++sceneType)
        {
            for (eResourceType resource = eResourceType.RICE; resource < eResourceType.MAX; ++resource)
            {
                ResourceUIData resourceUIData = GetResourceUIData(sceneType, resource);
                if (resourceUIData == null)
                    continue;

                if (null == resourceUIData.label)
                    continue;

                // Rice and tree come from the territory, and cash and exploit from the user. N0
                // adds group separators without decimals, so 12345 shows as 12,345 under an
                // English culture. Resources without a case leave their label untouched.
                switch (resource)
                {
                    case eResourceType.RICE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice());
                        break;
                    case eResourceType.TREE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetTree());
                        break;
                    case eResourceType.CASH:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
                        break;
                    case eResourceType.EXPLOIT:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Exploit);
                        break;
                    case eResourceType.MAKEUNIT_RICE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice());
                        break;
                    case eResourceType.MAKEUNIT_TREE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetTree());
                        break;
                    case eResourceType.MAKEUNIT_CASH:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
                        break;
                    case eResourceType.BUILDSELECT_RICE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice());
                        break;
                    case eResourceType.BUILDSELECT_TREE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetTree());
                        break;
                    case eResourceType.BUILDSELECT_CASH:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
                        break;
                    case eResourceType.MONEYPROMOTION_RICE:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice());
                        break;
                    case eResourceType.MONEYPROMOTION_CASH:
                        resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
                        break;
                    default:
                        break;
                }
            }
        }
    }
};
