/*
 * Shows a loading screen with a game tip: an image loaded from an atlas under ArtResources/UI/Tip
 * and a tip text. SetControl binds the text label, the image sprite and the two mode markers by
 * child name. SetData(isPvP) then fills them, picking the tip either from TableGameTip keyed by
 * the level of the building of kind 15, or from TablePvPGameTip keyed by the user's grade. Opening
 * the form also shows the LoadingAniDlg spinner in BOTTOM_LOADING mode through
 * GlobalFunc.ShowLoadingSpin. Closing or deleting the form hides that spinner before the base
 * class runs.
 */
using UnityEngine;
using System.Text;

public class LoadingDlg : UIForm
{
    private UILabel _labelLoadingText;
    private UISprite _spriteLoadingImage;

    /// <summary>
    /// Reused for each resource path, cleared by setting Length to 0 before each build.
    /// </summary>
    StringBuilder _sbTemp = new StringBuilder();

    private Transform _transSiege;
    private Transform _transRTS;

    public override void BindUIControls()
    {
    }

    public override void BindUIEvents()
    {
    }

    public override void Init()
    {

    }

    /// <summary>
    /// Controls are bound here rather than in BindUIControls, which is empty. The Siege and RTS
    /// markers are looked up only among direct children, and the SetData paths null-check them
    /// before use.
    /// </summary>
    public override void SetControl()
    {
        BindControl(UIObject.transform, ref _labelLoadingText, "Label_LoadingText");
        BindControl(UIObject.transform, ref _spriteLoadingImage, "Sprite_LoadingImage");

        _transSiege = NkUtil.GetChildNoRecursive(UIObject.transform, "Sprite_Siege");
        _transRTS = NkUtil.GetChildNoRecursive(UIObject.transform, "Sprite_RTS");

    }

    public override void Update()
    {
    }

    public override void Open()
    {
        base.Open();
        GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.BOTTOM_LOADING);
    }
    public override void Delete()
    {
        GlobalFunc.ShowLoadingSpin(false);
        base.Delete();
    }

    public override void Close()
    {
        GlobalFunc.ShowLoadingSpin(false);

        base.Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// activeInHierarchy is true only when the form's object and all its parents are active, so a
    /// hidden parent makes this false.
    /// </summary>
    public bool IsShow()
    {
        return UIObject.activeInHierarchy;
    }

    /// <summary>
    /// Normal mode shows the Siege marker and hides the RTS one. It returns early, leaving the
    /// previous image and text in place, when the building or its tip is missing.
    /// </summary>
    void SetDataNormal()
    {
        if (null != _transSiege)
            _transSiege.gameObject.SetActive(true);

        if (null != _transRTS)
            _transRTS.gameObject.SetActive(false);

        // The building's level is the key into the tip table.
        CTerritoryBuilding Building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);

        if (Building == null)
        {
            NDebug.LogError("Building is null");
            return;
        }
        int nTownHallLevel = Building.level;

        NrGameTip GameTip = NrTSingleton<TableGameTip>.Instance.Get(nTownHallLevel);

        if (GameTip == null)
        {
            NDebug.LogError("Tip is null");
            return;
        }
        _sbTemp.Length = 0;
        // A tip whose SpriteName is "Castle" would load "ArtResources/UI/Tip/Castle".
        _sbTemp.AppendFormat("ArtResources/UI/Tip/{0}", GameTip.SpriteName.ToString ());
        GameObject pObject = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
        if (null != pObject)
        {
            UIAtlas pAtlas = pObject.GetComponent<UIAtlas>();
            if (null != pAtlas)
            {
                _spriteLoadingImage.atlas = pAtlas;
                // Only the first sprite in the loaded atlas is shown.
                _spriteLoadingImage.spriteName = pAtlas.spriteList[0].name;
                if (string.IsNullOrEmpty(pAtlas.spriteList[0].name))
                {
                    Debug.LogWarning("---- sprite name is null.");
                }
            }
            else
            {
                Debug.LogWarning("---- atlas is null.");
            }
        }
        else
        {
            Debug.LogWarning("---- atlasObj is null.");
        }
        // The tip text is set even when the image could not be loaded.
        _labelLoadingText.text = GameTip.tip;
    }

    void SetDataPvP()
    {
        if (null != _transRTS)
            _transRTS.gameObject.SetActive(true);

        if (null != _transSiege)
            _transSiege.gameObject.SetActive(false);

        // PvP mode keys the tip by the user's grade instead of a building level, and swaps which
        // marker is shown.
        int nGrade = NrTSingleton<CUser>.Instance.Grade;

        NrPvPGameTip PvPGameTip = NrTSingleton<TablePvPGameTip>.Instance.Get(nGrade);

        if (PvPGameTip == null)
        {
            NDebug.LogError("Tip is null");
            return;
        }
        _sbTemp.Length = 0;
        _sbTemp.AppendFormat("ArtResources/UI/Tip/{0}", PvPGameTip.SpriteName.ToString());
        GameObject pObject = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
        if (null != pObject)
        {
            UIAtlas pAtlas = pObject.GetComponent<UIAtlas>();
            if (null != pAtlas)
            {
                _spriteLoadingImage.atlas = pAtlas;
                _spriteLoadingImage.spriteName = pAtlas.spriteList[0].name;
                if (string.IsNullOrEmpty(pAtlas.spriteList[0].name))
                {
                    Debug.LogWarning("---- sprite name is null.");
                }
            }
            else
            {
                Debug.LogWarning("---- atlas is null.");
            }
        }
        else
        {
            Debug.LogWarning("---- atlasObj is null.");
        }
        _labelLoadingText.text = PvPGameTip.tip;
    }

    /// <summary>
    /// Sets the layout for one of the two modes; call after SetControl so the controls are bound.
    /// </summary>
    public void SetData(bool isPvP)
    {
        if (isPvP == true)
        {
            SetDataPvP();
        }
        else
        {
            SetDataNormal();
        }
    }
}
