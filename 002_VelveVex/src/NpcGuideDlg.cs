/*
 * Builds a guide dialog whose button clicks are handled outside this class. SetControl binds the
 * controls, makes the "Sprite_Scroll" sprite into a clickable area, loads two icon atlases, and
 * wires each button by method name to a MonoBehaviour on the scene object "UIEventGuide". Callers
 * then choose one of six SetMessageType layouts. Each layout sets which buttons and labels are
 * visible and whether the scroll area responds to clicks. Types 4 to 6 also fill in reward amounts
 * and icons from mission tables. Types 5 and 6 set which mission singleton is flagged IsSelected,
 * and Close clears both flags. SetControl must run before any SetMessageType call, because the
 * fields stay null until it binds them.
 */
using System;
using UnityEngine;
using Teldetec.Framework.Stage;
using System.Security.Cryptography;
using BaseTable;
using ValtaNix;

public class NpcGuideDlg : UIForm
{
    private UIButton _buttonNo;
    private UIButtonEx _buttonYes;
    /// <summary>
    /// Bound to the same "Sprite_Scroll" object that SetControl gives a UIButtonEx and BoxCollider,
    /// so this button is the clickable scroll area.
    /// </summary>
    private UIButtonEx _buttonAll;
    private UILabel _label;
    private UILabel _labelCondition;

    private UIButtonEx _buttonOk;

    /// <summary>
    /// Carries the mission kind in its data when a reward can be claimed. Its own UISprite is
    /// removed in SetControl.
    /// </summary>
    private UIButtonEx _buttonRewardGet;
    /// <summary>
    /// Icon inside the "BegginerExpectReward" preview group, despite the name. It is shown while
    /// the reward cannot yet be claimed.
    /// </summary>
    private UISprite _spriteOkIcon;
    private UISprite _spriteRewardIcon;
    private UILabel _labelCost;

    /// <summary>
    /// Preview group that shows the amount and icon in place of the reward button when no reward
    /// can be claimed.
    /// </summary>
    private GameObject _goExpectReward;
    private UILabel _labelExpectCost;

    /// <summary>
    /// Atlas used for the jade, rice, time and score icons.
    /// </summary>
    private UIAtlas _newImageAtlas;
    /// <summary>
    /// Atlas used only for ITEM reward icons, whose sprite names come from TableItem.
    /// </summary>
    private UIAtlas _newImageAtlasAttack;

    ///-----------------------------------------------------
    public static string UI_NAME = "SoldierMakeGuide_New";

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
    /// Must run before BindControl on "Sprite_Scroll" as a UIButtonEx, which only succeeds once the
    /// component has been added below.
    /// </summary>
    public override void SetControl()
    {
        UISprite spriteScroll = null;
        BindControl<UISprite>(UIObject.transform, ref spriteScroll, "Sprite_Scroll");
        // If the scroll sprite is missing, no button or collider is added, and the later bind of
        // _buttonAll finds nothing.
        if (null != spriteScroll)
        {
            var btnComponent = spriteScroll.GetComponent<UIButtonEx>();
            if (null == btnComponent)
            {
                // The component is added only when absent, so repeated setup never stacks
                // duplicates.
                btnComponent = spriteScroll.gameObject.AddComponent<UIButtonEx>();
            }

            var collider = spriteScroll.GetComponent<BoxCollider>();
            if (null == collider)
            {
                collider = spriteScroll.gameObject.AddComponent<BoxCollider>();
            }
            // Sizing the collider to the sprite's localSize makes the whole sprite area take
            // touches.
            collider.size = spriteScroll.localSize;

            var recterPos = collider.center;
            // Only the y of the collider centre is changed, to -130, which shifts the hit box 130
            // units down from the sprite's pivot. Its x and z are kept.
            recterPos.y = -130f;
            collider.center = recterPos;
        }

        BindControl<UIButton>(UIObject.transform, ref _buttonNo, "Button_No");
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes");
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonAll, "Sprite_Scroll");

        BindControl<UILabel>(UIObject.transform, ref _label, "Label_Info");
        BindControl<UILabel>(UIObject.transform, ref _labelCondition, "Condition_Label");

        BindControl<UIButtonEx>(UIObject.transform, ref _buttonOk, "Button_OK");

        BindControl<UIButtonEx>(UIObject.transform, ref _buttonRewardGet, "Button_RewardGet");
        // DestroyImmediate removes the reward button's own sprite within this call, instead of at
        // the end of the frame.
        var orgSprite = _buttonRewardGet.GetComponent<UISprite>();
        if (null != orgSprite)
        {
            GameObject.DestroyImmediate(orgSprite);
        }
        BindControl<UILabel>(_buttonRewardGet.transform, ref _labelCost, "Label_Cost");

        // Only a direct child is searched. The group must exist, because the next line reads
        // expectGo.gameObject.
        var expectGo = NkUtil.GetChildNoRecursive(this.UIObject.transform, "BegginerExpectReward");
        _goExpectReward = expectGo.gameObject;
        BindControl<UILabel>(expectGo, ref _labelExpectCost, "Label_Cost");
        // Both icon sprites share the child name "Sprite (icon_06Jade)", so the parent transform
        // decides which one each field gets.
        BindControl<UISprite>(expectGo, ref _spriteOkIcon, "Sprite (icon_06Jade)");
        
        BindControl<UISprite>(_buttonRewardGet.transform, ref _spriteRewardIcon, "Sprite (icon_06Jade)");

        // EventDelegate calls each handler by method name on the first MonoBehaviour found on
        // "UIEventGuide". Those names must match methods on that component, and the object must
        // exist when SetControl runs.
        GameObject obj = GameObject.Find("UIEventGuide");
        MonoBehaviour monoBehaviour = obj.GetComponent<MonoBehaviour>();
        // The Yes handler reads the npcGuideActionKind that SetMessageType2 stores in
        // _buttonYes.data.
        _buttonYes.onClick.Add(new EventDelegate(monoBehaviour, "OnClickRewardGet"));
        _buttonNo.onClick.Add(new EventDelegate(monoBehaviour, "OnClickNo"));
        _buttonAll.onClick.Add(new EventDelegate(monoBehaviour, "OnClickNormal"));

        _buttonRewardGet.onClick.Add(new EventDelegate(monoBehaviour, "OnClickAchievementBasicRewardGet"));
        _buttonOk.onClick.Add(new EventDelegate(monoBehaviour, "OnClickAchievementBasicOk"));

        // Disables the form root's collider when there is one. Touches are then taken only by the
        // child controls' colliders.
        BoxCollider collider1 = UIObject.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            collider1.enabled = false;
        }

        // The load is synchronous. If it fails, _newImageAtlas stays null, and later icon setups
        // assign that null atlas.
        GameObject resourceAtlas = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas", TsLoadRequest.LoadType.None);
        if (null != resourceAtlas)
        {
            _newImageAtlas = resourceAtlas.GetComponent<UIAtlas>();
        }

        GameObject resourceAtlasAttack = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
        if (null != resourceAtlasAttack)
        {
            _newImageAtlasAttack = resourceAtlasAttack.GetComponent<UIAtlas>();
        }
    }

    public override void Update()
    {
    }

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// After the base close, the dialog notifies the NpcGuide singleton and resets both mission
    /// selections that SetMessageType5 and SetMessageType6 set.
    /// </summary>
    public override void Close()
    {
        base.Close();
        NrTSingleton<NpcGuide>.Instance.CloseUI();

        //처치 수 증가 퀘스트(미션)을 클릭해 열었던 목록 데이터 클리어
        NrTSingleton<CSiegeMission>.Instance.IsSelected = false;
        NrTSingleton<CSiegeRandomMission>.Instance.IsSelected = false;
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Text-only layout. Every button and reward element is hidden, and the whole scroll is left
    /// clickable.
    /// </summary>
    public void SetMessageType1(string contents)
    {
        _label.text = contents;

        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(false);

        _goExpectReward.SetActive(false);
        _buttonRewardGet.gameObject.SetActive(false);

        var collider = _buttonAll.GetComponent<UIButtonEx>();
        if (null != collider)
        {
            // Enabling the scroll's button lets a tap anywhere on it reach OnClickNormal.
            collider.enabled = true;

            // Setting hover, pressed and disabled tints to white keeps the scroll from changing
            // colour while it is touched.
            collider.hover = new Color(1f, 1f, 1f);
            collider.pressed = new Color(1f, 1f, 1f);
            collider.disabledColor = new Color(1f, 1f, 1f);
        }
        BoxCollider collider1 = _buttonAll.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            collider1.enabled = true;
        }
    }

    /// <summary>
    /// Yes/No layout. npcGuideActionKind travels with _buttonYes for the OnClickRewardGet handler.
    /// </summary>
    public void SetMessageType2(string contents, int npcGuideActionKind)
    {
        _label.text = contents;
        _buttonYes.data = npcGuideActionKind;

        _buttonYes.gameObject.SetActive(true);
        _buttonNo.gameObject.SetActive(true);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(false);

        _goExpectReward.SetActive(false);
        _buttonRewardGet.gameObject.SetActive(false);

        var collider = _buttonAll.GetComponent<UIButtonEx>();
        if (null != collider)
        {
            // The scroll's button component is switched off here, so Yes and No are the only
            // active choices. Its collider below stays on.
            collider.enabled = false;

            collider.hover = new Color(1f, 1f, 1f);
            collider.pressed = new Color(1f, 1f, 1f);
            collider.disabledColor = new Color(1f, 1f, 1f);
        }
        BoxCollider collider1 = _buttonAll.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            collider1.enabled = true;
        }
    }

    /// <summary>
    /// Layout with an extra condition line. contents2 fills _labelCondition, which only this type
    /// makes visible.
    /// </summary>
    public void SetMessageType3(string contents1, string contents2)
    {
        _label.text = contents1;
        _labelCondition.text = contents2;

        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(true);
        _buttonOk.gameObject.SetActive(false);

        _goExpectReward.SetActive(false);
        _buttonRewardGet.gameObject.SetActive(false);

        var collider = _buttonAll.GetComponent<UIButtonEx>();
        if (null != collider)
        {
            collider.enabled = true;
        }
        BoxCollider collider1 = _buttonAll.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            // Here the tints are reset only when the scroll has a BoxCollider, unlike the other
            // layouts.
            collider1.enabled = true;

            collider.hover = new Color(1f, 1f, 1f);
            collider.pressed = new Color(1f, 1f, 1f);
            collider.disabledColor = new Color(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Reward layout with a jade icon. flag is always true, so the reward button shows exactly when
    /// canGetReward is true, and the OK button and preview group show otherwise.
    /// </summary>
    public void SetMessageType4(string contents1, int kind, bool canGetReward)
    {
        bool flag = true;
        _label.text = contents1;

        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(!canGetReward);

        _goExpectReward.SetActive(!canGetReward);
        _buttonRewardGet.gameObject.SetActive(flag == canGetReward);
        _buttonRewardGet.data = kind;

        // Both icons are always set to "Icon_Jade" from _newImageAtlas, whatever the mission's
        // reward type.
        _spriteOkIcon.atlas = _newImageAtlas;
        _spriteOkIcon.spriteName = "Icon_Jade";

        _spriteRewardIcon.atlas = _newImageAtlas;
        _spriteRewardIcon.spriteName = "Icon_Jade";

        var collider = _buttonAll.GetComponent<UIButtonEx>();
        if (null != collider)
        {
            collider.enabled = false;

            collider.hover = new Color(1f, 1f, 1f);
            collider.pressed = new Color(1f, 1f, 1f);
            collider.disabledColor = new Color(1f, 1f, 1f);
        }
        BoxCollider collider1 = _buttonAll.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            collider1.enabled = true;
        }

        // Amounts are filled in only in the BATTLE scene. Elsewhere both cost labels keep their
        // previous text.
        if (Scene.CurScene == Scene.Type.BATTLE)
        {
            NrSiegeMission item = NrTSingleton<TableSiegeMission>.Instance.Get(kind);
            if (null != item)
            {
                // The N0 format adds group separators and no decimals. For example, 12345 becomes
                // "12,345" under an English culture.
                _labelExpectCost.text = string.Format("{0:N0}", item.RewardParam2) ;
                _labelCost.text = string.Format("{0:N0}", item.RewardParam2);
            }
        }
    }

    /// <summary>
    /// Reward layout for a regular siege mission. Amount colour and icon depend on item.RewardType,
    /// looked up by kind in TableSiegeMission.
    /// </summary>
    public void SetMessageType5(string contents1, int kind, bool canGetReward)
    {
        bool flag = true;
        _label.text = contents1;

        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(!canGetReward);

        _goExpectReward.SetActive(!canGetReward);
        _buttonRewardGet.gameObject.SetActive(flag == canGetReward);
        _buttonRewardGet.data = kind;

        var collider = _buttonAll.GetComponent<UIButtonEx>();
        if (null != collider)
        {
            collider.enabled = false;

            collider.hover = new Color(1f, 1f, 1f);
            collider.pressed = new Color(1f, 1f, 1f);
            collider.disabledColor = new Color(1f, 1f, 1f);
        }
        BoxCollider collider1 = _buttonAll.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            collider1.enabled = true;
        }

        // If kind has no table entry, the labels and icons keep whatever an earlier call left.
        NrSiegeMission item = NrTSingleton<TableSiegeMission>.Instance.Get(kind);
        if (null != item)
        {
            // The bracketed hex prefix is NGUI colour markup: CASH amounts are drawn in [FF76FF],
            // and every other type in [ECE723].
            if (item.RewardType.Equals("CASH"))
            {
                _labelExpectCost.text = string.Format("[FF76FF]{0:N0}", item.RewardParam2);
                _labelCost.text = string.Format("[FF76FF]{0:N0}", item.RewardParam2);
            }
            else
            {
                _labelExpectCost.text = string.Format("[ECE723]{0:N0}", item.RewardParam2);
                _labelCost.text = string.Format("[ECE723]{0:N0}", item.RewardParam2);
            }

            // The reward types are compared one by one, and at most one matches. An unknown type
            // leaves spriteName empty and the atlases unchanged, so both icons get an empty sprite
            // name.
            string spriteName = string.Empty;
            //     CASH    캐쉬(진주)
            if (item.RewardType.Equals("CASH"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_Jade";
            }
            //     ITEM    아이템
            if (item.RewardType.Equals("ITEM"))
            {
                _spriteOkIcon.atlas = _newImageAtlasAttack;
                _spriteRewardIcon.atlas = _newImageAtlasAttack;

                // The ITEM icon uses the item's ITEM_IMAGE, found by RewardParam1. A missing item
                // leaves the name empty.
                var tbItem = NrTSingleton<TableItem>.Instance.Get(item.RewardParam1);
                if (null != tbItem)
                {
                    spriteName = tbItem.ITEM_IMAGE;
                }
            }
            //     GOLD    황금
            if (item.RewardType.Equals("GOLD"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_Rice";
            }
            //     TIME    시간감축
            if (item.RewardType.Equals("TIME"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_TimeSubtract";
            }
            //     EXPLOIT 진영기여도
            if (item.RewardType.Equals("EXPLOIT"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_Score_PVP";
            }

            _spriteOkIcon.spriteName = spriteName;
            _spriteRewardIcon.spriteName = spriteName;
        }

        //처치 수 증가 미션을 클릭해 열었던 목록 데이터 셋팅
        NrTSingleton<CSiegeMission>.Instance.IsSelected = true;
        NrTSingleton<CSiegeRandomMission>.Instance.IsSelected = false;
    }

    /// <summary>
    /// Same layout as SetMessageType5, but for random missions from TableSiegeRandomMission.
    /// isEnable plays the role of canGetReward.
    /// </summary>
    public void SetMessageType6(string contents1, int kind, bool isEnable)
    {
        bool flag = true;
        _label.text = contents1;

        _buttonYes.gameObject.SetActive(false);
        _buttonNo.gameObject.SetActive(false);
        _labelCondition.gameObject.SetActive(false);
        _buttonOk.gameObject.SetActive(!isEnable);

        _goExpectReward.SetActive(!isEnable);
        _buttonRewardGet.gameObject.SetActive(flag == isEnable);
        _buttonRewardGet.data = kind;

        var collider = _buttonAll.GetComponent<UIButtonEx>();
        if (null != collider)
        {
            collider.enabled = false;

            collider.hover = new Color(1f, 1f, 1f);
            collider.pressed = new Color(1f, 1f, 1f);
            collider.disabledColor = new Color(1f, 1f, 1f);
        }
        BoxCollider collider1 = _buttonAll.GetComponent<BoxCollider>();
        if (null != collider1)
        {
            collider1.enabled = true;
        }

        NrSiegeRandomMission item = NrTSingleton<TableSiegeRandomMission>.Instance.Get(kind);
        if (null != item)
        {
            if (item.RewardType.Equals("CASH"))
            {
                _labelExpectCost.text = string.Format("[FF76FF]{0:N0}", item.RewardParam2);
                _labelCost.text = string.Format("[FF76FF]{0:N0}", item.RewardParam2);
            }
            else
            {
                _labelExpectCost.text = string.Format("[ECE723]{0:N0}", item.RewardParam2);
                _labelCost.text = string.Format("[ECE723]{0:N0}", item.RewardParam2);
            }

            string spriteName = string.Empty;
            //     CASH    캐쉬(진주)
            if (item.RewardType.Equals("CASH"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_Jade";
            }
            //     ITEM    아이템
            if (item.RewardType.Equals("ITEM"))
            {
                _spriteOkIcon.atlas = _newImageAtlasAttack;
                _spriteRewardIcon.atlas = _newImageAtlasAttack;

                var tbItem = NrTSingleton<TableItem>.Instance.Get(item.RewardParam1);
                if (null != tbItem)
                {
                    spriteName = tbItem.ITEM_IMAGE;
                }
            }
            //     GOLD    황금
            if (item.RewardType.Equals("GOLD"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_Rice";
            }
            //     TIME    시간감축
            if (item.RewardType.Equals("TIME"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_TimeSubtract";
            }
            //     EXPLOIT 진영기여도
            if (item.RewardType.Equals("EXPLOIT"))
            {
                _spriteOkIcon.atlas = _newImageAtlas;
                _spriteRewardIcon.atlas = _newImageAtlas;

                spriteName = "Icon_Score_PVP";
            }

            _spriteOkIcon.spriteName = spriteName;
            _spriteRewardIcon.spriteName = spriteName;
        }

        //처치 수 증가 미션을 클릭해 열었던 목록 데이터 셋팅
        NrTSingleton<CSiegeMission>.Instance.IsSelected = false;
        NrTSingleton<CSiegeRandomMission>.Instance.IsSelected = true;
    }

    /// <summary>
    /// activeInHierarchy is false when the form object or any of its parents is inactive.
    /// </summary>
    public bool IsShow()
    {
        return UIObject.activeInHierarchy;
    }
}
