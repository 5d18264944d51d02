/*
 * Shows up to four suggested building actions (extend an existing building, place a new one, or
 * remove one) and starts the chosen action on click. BindUIControls wires the fixed controls,
 * SetControl fetches the row prefab, and Open calls SetData. SetData gathers the three lists from
 * the MoneyPromotion singleton into _targetBuildList and fills rows that GetContents creates only
 * when first needed. Each row button stores a "kind_type_idx" string. OnClickSetBuilding splits
 * that string, routes to SetTempBuilding or SetExtensableAndRemovableBuilding, and then closes the
 * dialog. The bottom cash and rice buttons forward their clicks to a MonoBehaviour found in the
 * scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;
using System.Text;

public class MoneyPromotionDlg : UIForm
{
    /// <summary>
    /// Controls of one instantiated row; _buttonEx is the row's root button, whose data string
    /// identifies the order it shows.
    /// </summary>
    public class UIInfoEx
    {
        public GameObject _go;
        public UIButtonEx _buttonEx;
        public UILabel _labelName;
        public UIButtonEx _buttonHelp;
        public UISprite _spriteBody;
        public UILabel _labelInfo;
        public UILabel _labelCost;
    }

    /// <summary>
    /// The numeric value of this enum is written into each row's button data and cast back in
    /// OnClickSetBuilding, so both ends rely on the same mapping (BUILD_TYPE 0, EXTEND_TYPE 1,
    /// REMOVE_TYPE 2).
    /// </summary>
    public enum OrderInfoType
    {
        BUILD_TYPE,
        EXTEND_TYPE,
        REMOVE_TYPE
    }

    /// <summary>
    /// One candidate action; _idx is filled only for extend and remove entries and stays 0 for new
    /// builds.
    /// </summary>
    public class OrderInfo
    {
        public long _idx = 0;
        public int _buildKind = 0;
        public int _buildLv;
        public OrderInfoType _type;
    }

    /// <summary>
    /// Prefab name loaded from "Interface/" and also the prefix of each row object's name.
    /// </summary>
    const string UI_CONTETN = "BuildingButton_MoneyPromotion";
    /// <summary>
    /// Any orders after the fourth in _targetBuildList are never shown.
    /// </summary>
    const int MAX_CONTENTS = 4;
    
    // Control
    GameObject _prefabContents;
    UIScrollView _scrollView;
    UIGrid _grid;
    UIButtonEx _buttonClose;

    //하단 버튼
    UIButton _buttonCash;
    UIButton _buttonResource;

    UILabel _labelCash;
    UISprite _spriteCash;
    UILabel _labelResource;
    UISprite _spriteResource;
    UISlider _sliderResource;

    /// <summary>
    /// Row cache keyed by display slot 0..3, kept across openings so rows are reused instead of
    /// re-instantiated.
    /// </summary>
    Dictionary<int, UIInfoEx> _listContents = new Dictionary<int, UIInfoEx>();
    List<OrderInfo> _targetBuildList = new List<OrderInfo>(); 
    StringBuilder _stringBuilder = new StringBuilder();

    private string _strBuild = string.Empty;
    private string _strExtend = string.Empty;
    private string _strRemove = string.Empty;

    ResourceUIData riceUIData = new ResourceUIData();
    ResourceUIData cashUIData = new ResourceUIData();

    public override void BindUIControls()
    {
        // ScrollView
        BindControl<UIScrollView>(UIObject.transform, ref _scrollView, "DragPanel");
        BindControl<UIGrid>(_scrollView.transform, ref _grid, "Button_recommend");
        // Children already present under the grid are hidden so that only rows created by
        // AddContents appear.
        for (int i = 0, max = _grid.transform.childCount; i < max; i++)
        {
            Transform child = _grid.transform.GetChild(i);
            if (null == child)
                continue;
            child.gameObject.SetActive(false);
        }

        // 창 닫기 버튼
        Transform winRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        if (null != winRoot)
        {
            BindControl<UIButtonEx>(winRoot, ref _buttonClose, "CloseButton");
        }

        // 하단에 캐시/미곡 바로구매 버튼 처리
        Transform cashRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Cash");
        BindControl<UIButton>(cashRoot, ref _buttonCash, "BuyButton");
        BindControl<UILabel>(cashRoot, ref _labelCash, "Label_Cash");
        BindControl<UISprite>(cashRoot, ref _spriteCash, "Icon_Jade");

        // The starting scales of the icon and label are stored with them in the ResourceUIData
        // objects that the getters at the end return.
        cashUIData.icon = _spriteCash;
        cashUIData.defualticonscale = _spriteCash.gameObject.transform.localScale;
        cashUIData.label = _labelCash;
        cashUIData.defaultlabelscale = _labelCash.gameObject.transform.localScale;

        Transform resourceRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Resource1");
        BindControl<UIButton>(resourceRoot, ref _buttonResource, "BuyButton");
        BindControl<UILabel>(resourceRoot, ref _labelResource, "Label_Resource1Qty");
        BindControl<UISprite>(resourceRoot, ref _spriteResource, "Icon_Rice");
        BindControl<UISlider>(resourceRoot, ref _sliderResource, "ProgressBar_Resource1");

        riceUIData.icon = _spriteResource;
        riceUIData.defualticonscale = _spriteResource.gameObject.transform.localScale;
        riceUIData.label = _labelResource;
        riceUIData.defaultlabelscale = _labelResource.gameObject.transform.localScale;

        // 상단바 구매 팝업이 MonoBehavior라 클릭 이벤트를 주는 방법이 아래와 같이 바뀜.
        GameObject UIEventCash = GameObject.Find("UIEventCash");
        MonoBehaviour monoBehavior = UIEventCash.GetComponent<MonoBehaviour>();
        _buttonCash.onClick.Add(new EventDelegate(monoBehavior, "OnClickBuyCash"));
        _buttonResource.onClick.Add(new EventDelegate(monoBehavior, "OnClickBuyRice"));

        // Cached once; SetData appends one of these to each row name depending on the order type.
        _strBuild = NTextManager.Instance.GetText("System", 203);
        _strExtend = NTextManager.Instance.GetText("System", 138);
        _strRemove = NTextManager.Instance.GetText("Interface", 1718);
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonClose, new EventDelegate.Callback(OnClickClose));
    }

    public override void SetControl()
    {
        string path = string.Format("Interface/{0}", UI_CONTETN);
        _prefabContents = Load_Non_Instantiate(path, "UI Root (2D)");
    }

    public override void Open()
    {
        base.Open();
        // Rows are rebuilt on every opening, so the list reflects the current territory state.
        SetData();

        NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

        long riceMax = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.Rice);
        // The float cast keeps the fraction; e.g. 3,000 rice of a 12,000 maximum gives 0.25.
        float progressvalue = (float)NrTSingleton<CTerritory>.Instance.GetRice() / riceMax;
        SetRiceProgress(progressvalue);
    }

    /// <summary>
    /// Creates the row on first request for a slot, then returns the cached one.
    /// </summary>
    UIInfoEx GetContents(int index)
    {
        if (!_listContents.ContainsKey(index))
        {
            AddContents(index);
        }
        return _listContents[index];
    }

    void AddContents(int index)
    {
        if (_listContents.ContainsKey(index))
            return;

        GameObject go = Instantiate(_prefabContents) as GameObject;
        if (null == go)
            return;

        go.transform.parent = _grid.transform;
        go.transform.localScale = _grid.transform.localScale;
        // The slot is shown 1-based with two digits, e.g. index 0 gives
        // "BuildingButton_MoneyPromotion01".
        go.name = string.Format("{0}{1:D2}", UI_CONTETN, index + 1);
        go.SetActive(true);

        UIInfoEx info = new UIInfoEx();
        info._go = go;
        info._buttonEx = go.GetComponent<UIButtonEx>();
        BindControl<UILabel>(go.transform, ref info._labelName, "Label_Name");
        BindControl<UIButtonEx>(go.transform, ref info._buttonHelp, "Button_Help");
        // The help button on each row is hidden.
        if(null != info._buttonHelp)
            info._buttonHelp.gameObject.SetActive(false);
        BindControl<UISprite>(go.transform, ref info._spriteBody, "Sprite_body");
        BindControl<UILabel>(go.transform, ref info._labelInfo, "Label_Info");

        Transform resourceRoot = NkUtil.GetChildNoRecursive(go.transform, "Resource");
        BindControl<UILabel>(resourceRoot, ref info._labelCost, "Label_Cost");

        // Every row shares one handler; the clicked row is told apart by its button data, not by
        // the delegate.
        BindEvent(info._buttonEx, new EventDelegate.Callback(OnClickSetBuilding));
        _listContents.Add(index, info);
    }


    void SetData()
    {
        // Cleared each time so entries from a previous opening don't accumulate.
        _targetBuildList.Clear();

        // 확장 가능한 건물
        SortedDictionary<int, MoneyPromotion.MPInfo> extendableList = NrTSingleton<MoneyPromotion>.Instance.GetExtendableBuildingList();

        // 새로지을수 있는 건물
        SortedDictionary<int, MoneyPromotion.MPInfo> newBuildingList = NrTSingleton<MoneyPromotion>.Instance.GetNewBuildingList();

        // 철거 가능 건물리스트
        SortedDictionary<int, MoneyPromotion.MPInfo> removableList = NrTSingleton<MoneyPromotion>.Instance.GetRemovableBuildingList();


        // Lists are appended in the order extend, build, remove, which sets display priority; e.g.
        // 3 extendable and 2 new entries show 3 extend rows and 1 build row, and no removals.
        foreach (MoneyPromotion.MPInfo mpInfo in extendableList.Values)
        {
            OrderInfo tempInfo = new OrderInfo(); 
            tempInfo._idx = mpInfo._idx;
            tempInfo._buildKind = mpInfo._kind;
            tempInfo._buildLv = mpInfo._Lv;
            tempInfo._type = OrderInfoType.EXTEND_TYPE;

            _targetBuildList.Add(tempInfo);
        }

        // New-building entries leave _idx at 0 since no existing building is involved.
        foreach (MoneyPromotion.MPInfo mpInfo in newBuildingList.Values)
        {
            OrderInfo tempInfo = new OrderInfo(); 
            tempInfo._buildKind = mpInfo._kind;
            tempInfo._buildLv = mpInfo._Lv;
            tempInfo._type = OrderInfoType.BUILD_TYPE;

            _targetBuildList.Add(tempInfo);
        }

        foreach (MoneyPromotion.MPInfo mpInfo in removableList.Values)
        {
            OrderInfo tempInfo = new OrderInfo(); 
            tempInfo._idx = mpInfo._idx;
            tempInfo._buildKind = mpInfo._kind;
            tempInfo._buildLv = mpInfo._Lv;
            tempInfo._type = OrderInfoType.REMOVE_TYPE;

            _targetBuildList.Add(tempInfo);
        }
        
        int index = 0;
        foreach (OrderInfo iter in _targetBuildList)
        {
            if (MAX_CONTENTS <= index)
                break;

            UIInfoEx uiInfoEx = GetContents(index);
            // Skipping here does not advance index, so the next order fills the same slot.
            if (null == uiInfoEx)
                continue;

            uiInfoEx._go.SetActive(true);

            BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(iter._buildKind, iter._buildLv, BaseTable.NrBuildingInfoType.NONE);
            // If the table has no entry, the row stays active but is not refilled, and its slot is
            // reused by the next order.
            if (null == buildingInfo)
                continue;

            // 건물 명
            string strType = string.Empty;

            if (iter._type == OrderInfoType.EXTEND_TYPE)
                strType = _strExtend;
                
            if (iter._type == OrderInfoType.BUILD_TYPE)
                strType = _strBuild; 

            if (iter._type == OrderInfoType.REMOVE_TYPE)
                strType = _strRemove; 

            _stringBuilder.Length = 0;
            // Produces e.g. "<name> Lv.3 <extend text>"; the level comes from the order, not the
            // table entry.
            _stringBuilder.AppendFormat("{0} Lv.{1} {2}", buildingInfo.Name, iter._buildLv, strType);
            uiInfoEx._labelName.text = _stringBuilder.ToString();

            // 건물 이미지
            if (GameDef.IsCanRemoveNaturalObj(buildingInfo.Kind) || buildingInfo.Kind == 17)
            {
                GameObject atlasObj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/BuildSelectAtlas2");
                if (null != atlasObj)
                    uiInfoEx._spriteBody.atlas = atlasObj.GetComponent<UIAtlas>();
                uiInfoEx._spriteBody.spriteName = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
            }
            else if (buildingInfo.Kind == 15) // 농장
            {
                GameObject atlasObj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/BuildSelectAtlas2");
                if (null != atlasObj)
                    uiInfoEx._spriteBody.atlas = atlasObj.GetComponent<UIAtlas>();
                uiInfoEx._spriteBody.spriteName = string.Format("Body_{0}_02", buildingInfo.Code.ToLower());
            }
            else
            {
                GameObject atlasObj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/BuildSelectAtlas");
                if (null != atlasObj)
                    uiInfoEx._spriteBody.atlas = atlasObj.GetComponent<UIAtlas>();
                uiInfoEx._spriteBody.spriteName = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
            }
                

            // 이벤트 추가
            uiInfoEx._buttonEx.data = string.Format("{0}_{1}_{2}", iter._buildKind, (int)iter._type, iter._idx);

            // 설명글
            string infoStr = NTextManager.Instance.GetText(buildingInfo.EXPLAIN2_LANG_TYPE, buildingInfo.EXPLAIN2_LANG_IDX);
            uiInfoEx._labelInfo.text = infoStr;

            // 건설/확장 비용
            string strCost = string.Empty;

            // Extend and build orders show CostRice; removals show i32DestroyCost. "N0" adds group
            // separators with no decimals.
            if (iter._type == OrderInfoType.EXTEND_TYPE)
                strCost = string.Format("{0:N0}", buildingInfo.CostRice);

            if (iter._type == OrderInfoType.BUILD_TYPE)
                strCost = string.Format("{0:N0}", buildingInfo.CostRice);

            if (iter._type == OrderInfoType.REMOVE_TYPE)
                strCost = string.Format("{0:N0}", buildingInfo.i32DestroyCost);

            uiInfoEx._labelCost.text = strCost;

            ++index;
        }

        // Rows are created at consecutive slots, so slots from index up to Count-1 are the ones
        // not used by this opening and are hidden.
        for (int i = index; i < _listContents.Count; ++i)
        {
            _listContents[i]._go.SetActive(false);
        }

        // Re-lays out the grid after rows were activated or hidden.
        _grid.Reposition();
    }

    void OnClickSetBuilding()
    {
        // Clears the current selection and any pending temporary building before a new action
        // starts.
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();

        // UIButton.current is the row button that raised this click.
        UIButtonEx buttonEx = (UIButtonEx)UIButton.current;
        if ( null == buttonEx)
            return;

        string buttonData = (string)buttonEx.data;
        string[] strData = buttonData.Split('_');
        // Data with fewer than three parts is ignored, and the dialog stays open.
        if ( 3 > strData.Length)
            return;

        // 해당 건물종류
        int buildingKind = int.Parse(strData[0]);
        if ( 0 > buildingKind)
            return;

        // 해당건물 prefabIdx
        OrderInfoType orderType = (OrderInfoType)int.Parse(strData[1]);

        long prefebIdx = long.Parse(strData[2]);

        // New builds start placement of a temporary building; extend and remove orders only focus
        // the existing building through its idx.
        if (orderType == OrderInfoType.BUILD_TYPE)
        {
            SetTempBuilding(buildingKind);
        }
        else
        {
            SetExtensableAndRemovableBuilding(prefebIdx);
            
        }

        // Closes after either branch, including when the chosen action exits early.
        Close();
    }

    void SetTempBuilding(int buildKind)
    {
        bool bMsg = false;
        bool costResource = false;
        bool costCash = false;
        bool buildingCount = false;
        int requireCountry = 0;
        int requireBuild = 0;
        int requireTechKind = 0;
        // CanBuild reports failure through bMsg plus out flags. They are tested in this order:
        // resources, building count, required building, required tech. The first match shows its
        // message and stops.
        bMsg = NrTSingleton<CTerritory>.Instance.CanBuild(buildKind, out costResource, out costCash, out buildingCount, out requireCountry, out requireBuild, out requireTechKind);

        if (!bMsg && costResource)
        {
            // These kinds get a message from the "Interface" table instead of the "System" one.
            if (buildKind == 26 ||
                buildKind == 42 ||
                buildKind == 44 ||
                buildKind == 25 ||
                buildKind == 43 ||
                buildKind == 45)
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1539"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            else
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "349"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }
        else if (!bMsg && buildingCount)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "350"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }
        else if (!bMsg && 0 < requireBuild)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "351"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            // Only the required-building and required-tech failures also play the error sound.
            AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
            return;
        }
        else if (!bMsg && 0 < requireTechKind)
        {
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "352"), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
            return;
        }

        // The temporary building goes at the terrain point under the screen center, with x and z
        // truncated to tile integers.
        Vector3 tilePos = MainCameraController.GetTerrainPosFromScreenCenter();
        NrTSingleton<CTerritory>.Instance.CreateTempBuilding(buildKind, 0, (int)tilePos.x, (int)tilePos.z);
    }
    
    void SetExtensableAndRemovableBuilding(long buildIdx)
    {
        // 해당건물 얻기
        CTerritoryBuilding buildingData = NrTSingleton<CTerritory>.Instance.GetBuilding(buildIdx);
        if (buildingData == null)
            return;


        // 카메라 좌표 옮기기
        GlobalFunc.GetCamera().MoveCamera(buildingData.cell.X + (float)buildingData.buildinginfo.SizeX / 2 + 1, buildingData.cell.Y + (float)buildingData.buildinginfo.SizeX / 2 + 1);

        //건물 선택 처리
        buildingData.buildingObj.Select(false);
    }

    void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// Loads a texture from BodyPortraits. It logs and returns null if the load returns nothing or
    /// the object is not a Texture.
    /// </summary>
    Texture LoadPortraitPng(string filename)
    {
        string path = string.Format("artresources/ui/BodyPortraits/{0}", filename);

        UnityEngine.Object textureObject = TsLoaderManager.Instance.Load_Resouce(path);
        if (null == textureObject)
        {
            UnityEngine.Debug.LogError(string.Format("Load Fail : {0}", path));
            return null;
        }

        if (textureObject is Texture)
        {
            Texture texture = textureObject as Texture;
            return texture;
        }
        else
        {
            UnityEngine.Debug.LogError(string.Format("Load Fail : {0}", path));
            return null;
        }
    }

    public void SetRiceProgress(float progress)
    {
        _sliderResource.value = progress;
        // Forces the slider to redraw at once with the new value.
        _sliderResource.ForceUpdate();
    }

    /// <summary>
    /// Returns the rice icon/label data filled in BindUIControls.
    /// </summary>
    public ResourceUIData get_riceUIData()
    {
        return riceUIData;
    }

    public ResourceUIData get_cashUIData()
    {
        return cashUIData;
    }

    
}
