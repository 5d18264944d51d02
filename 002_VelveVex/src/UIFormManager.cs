/*
 * Keeps one manager object alive across scenes and uses it to load UI prefabs, instantiate them
 * under an NGUI anchor, attach UIForm subclasses and drive their opening and closing. Each created
 * form is registered in hash_UIFormInst under its exact runtime type and also sits in
 * list_uiOpened or list_uiClosed; open and close move it between the lists. OpenUIForm goes
 * through GetUIForm, which finds a registered form or loads, instantiates and initializes a new
 * one, and then the form's Open calls back into __uiForm_open. Opening and closing play pattern
 * components when present and fall back to UIAnimation otherwise.
 */
using BaseTable;
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using UnityEngine;

public class UIFormManager : MonoBehaviour
{
    private const string UI_ROOT_PATH = "prefabs/ui/";

    // Reference to anchor
    public GameObject uiAnchor;

    /// <summary>
    /// Looked up by name in Awake; any other use lies outside this class.
    /// </summary>
    public GameObject uiEvent; //공통 버튼 이벤트 처리 및 터치 이펙트 처리를 위한 이벤트티

    // Singleton instance
    public static GameObject UIFormObject = null;
    public static UIFormManager Inst = null;

    /// <summary>
    /// Open appends and close removes, so the list keeps opening order and its last entry is the
    /// top form for Escape. Hide and Show leave it unchanged.
    /// </summary>
    List<UIForm> list_uiOpened = new List<UIForm>();
    List<UIForm> list_uiClosed = new List<UIForm>();

    /// <summary>
    /// Keyed by exact runtime type, so a lookup by a base type does not find forms of its
    /// subclasses.
    /// </summary>
    public Dictionary<Type, List<UIForm>> hash_UIFormInst = new Dictionary<Type, List<UIForm>>();

    public static void Example()
    {
    }

    ///<summary>
    /// Singleton instance property 
    ///</summary>
    public static UIFormManager Instance
    {
        get
        {
            //인스턴스 관련 변수가 초기화되지 않았을 때
            if (UIFormObject == null)
            {
                //한번도 호출하지 않았거나 씬을 전환 해 인스턴스 오브젝트가 삭제된 경우 재생성.
                UIFormObject = new GameObject("@UIFormManager"); //싱글톤이 적용 된 스크립트가 담긴 오브젝트
                GameObject.DontDestroyOnLoad(UIFormObject); //씬 전환 시 인스턴스 오브젝트 파괴 방지

                //생성 실패 체크
                if (UIFormObject == null)
                {
                    Debug.LogError("@UIFormManager GameObject Create Failed");
                    return null;
                }
            }

            Inst = UIFormObject.GetComponent<UIFormManager>();

            //컴포넌트의 정보가 비어있다면 		(null이라면)	
            if (Inst == null)
            {
                //UIFormObject에 컴포넌트를 할당합니다.
                Inst = UIFormObject.AddComponent<UIFormManager>();

                if (Inst == null)
                {
                    Debug.LogError("UIFormManager Component Create Faile");
                    return null;
                }
            }

            return Inst;
        }
    }

    ///<summary>
    /// Initialize the manager 
    ///</summary>
    void Awake()
    {
        try
        {
            // A break anywhere in this chain, such as no object named UI Root (2D), throws and is
            // only logged, leaving uiAnchor unset. __uiForm_Load_Instantiate looks the anchor up
            // again on each load anyway.
            uiAnchor = GameObject.Find("UI Root (2D)").transform.FindChild("Cam05_NGUI").FindChild("Anchor").gameObject; 
            uiEvent = GameObject.Find("UIEvent");
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    public void Update()
    {
        // Unity already updates forms on active objects, so only inactive ones are updated here
        // and deactivated forms keep updating. Form Update code must not create or delete forms
        // here, because changing the dictionary or a list inside foreach throws.
        foreach (KeyValuePair<Type, List<UIForm>> pair in hash_UIFormInst)
        {
            foreach (UIForm uiform in pair.Value)
            {
                if (!uiform.UIObject.activeInHierarchy)
                    uiform.Update();
            }
        }
    }

    void __uiForm_init(UIForm form)
    {
        form.Owner = this;

        //타입을 확인하여 리스트에 추가 한다.
        List<UIForm> hashform = null;
        Type t = form.GetType();

        if (!hash_UIFormInst.TryGetValue(t, out hashform))
        {
            hashform = new List<UIForm>();
            hash_UIFormInst.Add(t, hashform);
        }
        else
        {
            hashform = hash_UIFormInst[t];
        }

        hashform.Add(form);

        //UI Active상태 확인하기
        if (form.UIObject.activeInHierarchy)
        {
            list_uiOpened.Add(form);
        }
        else
        {
            list_uiClosed.Add(form);
        }
        form.Visible = form.UIObject.activeInHierarchy;

        //BaseTable에서 UI오브젝트 타입을 가져와서 저장해둔다.
        NrUIInfo info = NrTSingleton<TableUIInfo>.Instance.Get(form.UIObject.name);
        if (info != null)
        {
            form.UIType = (UIForm.eUIType)info.iType;
        }

        // Controls are bound first so that events, Init and SetControl can use them.
        form.BindUIControls();
        form.BindUIEvents();
        form.Init();

        form.SetControl();
    }

    /// <summary>
    /// AddComponent applies the form's Awake defaults before __uiForm_init registers it. Returns
    /// null when there is no object.
    /// </summary>
    T __uiForm_create<T>(GameObject UIObject) where T : UIForm, new()
    {
        if (UIObject == null)
        {
            return null;
        }
        T form = null;
        form = UIObject.AddComponent<T>();

        if (form == null)
        {
            return null;
        }

        __uiForm_init(form);

        return form;
    }

    public GameObject __uiForm_Load_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)",
        TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        GameObject UIObject = __uiForm_Load_Non_Instantiate(UIObjectName, UIRoot, eLoadType);
        if (UIObject == null)
        {
            return null;
        }
        // Instantiate gives the copy a (Clone) suffix. The name is restored because FindUIForm and
        // the UI table match on object names.
        var prefab = Instantiate(UIObject) as GameObject;
        prefab.name = UIObject.name;

        // The anchor is looked up under the requested root on every load, so forms can go under a
        // root other than the one found in Awake.
        uiAnchor = GameObject.Find(UIRoot).transform.FindChild("Cam05_NGUI").FindChild("Anchor").gameObject;
        if (uiAnchor != null)
        {
            // Setting parent keeps the world position. Local position, rotation and scale are
            // saved first and reapplied, so the prefab keeps its authored layout under the anchor.
            TransformInfo info = GetTransformInfo(prefab.transform);
            prefab.transform.parent = uiAnchor.transform;
            SetTransformInfo(prefab.transform, info);
        }
        else
        {
            Debug.LogError("NGUI ROOT CHECK !!");
            return null;
        }

        return prefab;
    }

    public GameObject __uiForm_Load_Non_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)",
        TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {

        // Builds the load path; e.g. Shop with any load type except Resources gives
        // prefabs/ui/Shop. With Resources the Language singleton's folder is put in front. The
        // prefab asset is returned without instantiation.
        StringBuilder sb = new StringBuilder();
        if (eLoadType == TsLoadRequest.LoadType.Resources)
        {
            sb.Append(NrTSingleton<Language>.Instance.GetAPKLanguageFolder());
        }

        sb.Append(UI_ROOT_PATH);
        sb.Append(UIObjectName);


         GameObject UIObject = TsLoaderManager.Instance.Load_Object(sb.ToString(), eLoadType);
        
        return UIObject;
    }

    internal void __uiForm_open(UIForm form, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        if (form == null)
        {
            return;
        }

        // Forms cleared by Hide pass this guard and are reactivated. If such a form is already in
        // list_uiOpened it is not appended again.
        if (form.Visible == true)
        {
            return;
        }


        NGUITools.SetActive(form.UIObject, true);

        form.Visible = true;

        // A form taken from the closed list, or found in neither list, goes to the end of
        // list_uiOpened and becomes the top for Escape.
        if (list_uiClosed.Contains(form))
        {
            list_uiClosed.Remove(form);
            list_uiOpened.Add(form);
        }
        else
        {
            if (!list_uiOpened.Contains(form))
            {
                list_uiOpened.Add(form);
            }
        }

        // The shaded background appears only when a pattern component played. The UIAnimation
        // fallback receives the load type instead.
        bool isEffectPlayed = PlayDirection(form);
        if (isEffectPlayed)
        {
            SetBlackBackground(form.gameObject, eLoadType);
        }
        else
        {
            Deprecated_PlayDirection(form, eLoadType); 
        }
    }

    bool PlayDirection(UIForm form)
    {
        // An enable pattern takes precedence and an ordinary pattern is used only when none is
        // present. False means the form has neither.
        UIEnablePatternBase enableEffect = form.GetComponent<UIEnablePatternBase>();
        if (enableEffect != null)
        {
            enableEffect.PlayEnablePattern();
            return true;
        }

        UIOrdinaryPatternBase ordinaryEffect = form.GetComponent<UIOrdinaryPatternBase>();
        if (ordinaryEffect == null)
        {
            return false;
        }

        ordinaryEffect.PlayOrdinaryPattern();
        return true;
    }

    void SetBlackBackground(GameObject uiObj, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        NrTSingleton<UIShadedLayer>.Instance.SetLoaderType(eLoadType);
        NrTSingleton<UIShadedLayer>.Instance.SetColor(uiObj, new Color(0f, 0f, 0f, 0.48828125f));
        NrTSingleton<UIShadedLayer>.Instance.Show(uiObj);
    }

    void Deprecated_PlayDirection(UIForm form, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        // Caches the UIAnimation on the form and adds one if the object has none, so the open and
        // close fallbacks share the same component.
        if (form.UIAni == null)
        {
            form.UIAni = form.UIObject.GetComponent<UIAnimation>();
            if (form.UIAni == null)
                form.UIAni = form.UIObject.AddComponent<UIAnimation>();
        }

        form.UIAni.UIAnimationCheck(form.UIObject, "open", eLoadType);
    }

    internal void __uiForm_closeRelease(UIForm form)
    {
        if (form == null)
        {
            return;
        }

        if (form.Visible == false)
        {
            return;
        }

        // Same steps as __uiForm_close except that ReleaseProcess runs instead of CloseProcess.
        form.ReleaseProcess();

        form.Visible = false;

        if (list_uiOpened.Contains(form))
        {
            list_uiOpened.Remove(form);
            list_uiClosed.Add(form);
        }
        else
        {
            if (!list_uiClosed.Contains(form))
            {
                list_uiClosed.Add(form);
            }
        }

        // When a disable pattern plays, this method does not deactivate the object. Otherwise the
        // UIAnimation close path decides.
        bool isDisable = DisableDirection(form);
        if (!isDisable)
        {
            Deprecated_DisableDirection(form);
        }
    }

    public void AllCloseTypeUI(UIForm.eUIType eType)
    {
        UIForm form = null;

        // Walks backwards because each close removes the form from list_uiOpened; a forward loop
        // would skip the entry after each closed one. The form's virtual Close runs, so subclass
        // overrides apply.
        for (int i = list_uiOpened.Count - 1; i >= 0; --i)
        {
            form = list_uiOpened[i];

            if (form == null)
            {
                continue;
            }

            if (form.UIType == eType)
            {
                form.Close();
            }
        }
    }

    internal void __uiForm_close(UIForm form)
    {
        if (form == null)
        {
            return;
        }

        if (form.Visible == false)
        {
            return;
        }

        // CloseProcess runs before Visible is cleared and before any effect, so overrides still
        // see the form as visible.
        form.CloseProcess();

        form.Visible = false;

        if (list_uiOpened.Contains(form))
        {
            list_uiOpened.Remove(form);
            list_uiClosed.Add(form);
        }
        else
        {
            if (!list_uiClosed.Contains(form))
            {
                list_uiClosed.Add(form);
            }
        }

        bool isDisable = DisableDirection(form);
        if (!isDisable)
        {
            Deprecated_DisableDirection(form);
        }
    }

    bool DisableDirection(UIForm form)
    {
        UIDisablePatternBase disableEffect = form.GetComponent<UIDisablePatternBase>();
        if (disableEffect == null)
        {
            return false;
        }

        disableEffect.PlayDisablePattern();
        return true;
    }

    void Deprecated_DisableDirection(UIForm form, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        if (form.UIAni == null)
        {
            form.UIAni = form.UIObject.GetComponent<UIAnimation>();
            if (form.UIAni == null)
                form.UIAni = form.UIObject.AddComponent<UIAnimation>();
        }

        // When UIAnimation reports false, the object is deactivated at once.
        if (form.UIAni.UIAnimationCheck(form.UIObject, "close", TsLoadRequest.LoadType.None) == false)
        {
            NGUITools.SetActive(form.UIObject, false);
        }
    }

    internal void __uiForm_Delete(UIForm form)
    {
        if (list_uiOpened.Contains(form))
        {
            list_uiOpened.Remove(form);
        }
        if (list_uiClosed.Contains(form))
        {
            list_uiClosed.Remove(form);
        }

        // This drops the whole list for the form's type, so other forms of that type also stop
        // being found, though their objects remain. Destroy takes effect at the end of the frame.
        hash_UIFormInst.Remove(form.GetType());

        GameObject.Destroy(form.UIObject);
    }

    TransformInfo GetTransformInfo(Transform trans)
    {
        // Local values captured before reparenting and restored afterwards in
        // __uiForm_Load_Instantiate.
        TransformInfo info = new TransformInfo
        {
            position = trans.localPosition,
            rotation = trans.localRotation,
            scale = trans.localScale
        };
        return info;
    }

    void SetTransformInfo(Transform trans, TransformInfo transInfo)
    {
        trans.localPosition = transInfo.position;
        trans.localRotation = transInfo.rotation;
        trans.localScale = transInfo.scale;
    }

    public UIForm FindUIForm(string UIObjectName = "")
    {
        // Exact name match that ignores case, across all types. Returns the first hit in
        // dictionary order, or null.
        string finditme = UIObjectName.ToLower();
        foreach (KeyValuePair<Type, List<UIForm>> pair in hash_UIFormInst)
        {
            List<UIForm> forms = pair.Value;
            foreach (UIForm form in forms)
            {
                if (form == null)
                    continue;

                if (form.UIObject.name.ToLower() == finditme)
                {
                    return form;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only forms registered under exactly T. A null or empty name returns the first form
    /// registered for T; otherwise names are compared ignoring case, e.g. shop matches Shop.
    /// </summary>
    public T FindUIForm<T>(string UIObjectName = "") where T : UIForm
    {
        List<UIForm> hashform = null;
        if (!hash_UIFormInst.TryGetValue(typeof(T), out hashform))
        {
            return null;

        }
        if (hashform.Count == 0)
            return null;

        if (string.IsNullOrEmpty(UIObjectName) == true) {
            return hashform[0] as T;
        }

        string finditme = UIObjectName.ToLower();
        foreach (UIForm form in hashform)
        {
            if (form == null)
                continue;

            if (form.UIObject.name.ToLower() == finditme)
            {
                return form as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the registry's own list rather than a copy, so changes to it change the registry.
    /// Null when T was never registered.
    /// </summary>
    public List<UIForm> FindUIFormList<T>() where T : UIForm
    {
        List<UIForm> list;
        hash_UIFormInst.TryGetValue(typeof(T), out list);
        return list;
    }

    /// <summary>
    /// Only an empty name is replaced by T's UI_NAME field; a null name reaches FindUIForm&lt;T&gt;
    /// unchanged. With no match the prefab is loaded, instantiated and initialized, and null comes
    /// back only when loading fails.
    /// </summary>
    public T GetUIForm<T>(string UIObjectName = "", string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None) where T : UIForm, new()
    {
        if (UIObjectName == string.Empty)
        {
            UIObjectName = GetUIName<T>();
        }

        T form = FindUIForm<T>(UIObjectName);
        if (form == null)
        {
            GameObject UIObject = __uiForm_Load_Instantiate(UIObjectName, UIRoot, eLoadType);
            if (UIObject == null)
            {
                return form;
            }

            form = __uiForm_create<T>(UIObject);
        }

        form.loadType = eLoadType;
        return form;
    }

    /// <summary>
    /// The load type comes before the root here, the reverse of GetUIForm's parameter order.
    /// </summary>
    public T OpenUIForm<T>(string UIObjectName = "", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None, string UIRoot = "UI Root (2D)") where T : UIForm, new()
    {
        T form = GetUIForm<T>(UIObjectName, UIRoot, eLoadType);
        if (form == null)
        {
            Debug.LogError(string.Format("UIObject Load Failed --- {0}", UIObjectName));
            return form;
        }

        form.Open();
        return form;
    }

    public T CloseForReleaseUIForm<T>(string UIObjectName = "") where T : UIForm
    {
        T form = FindUIForm<T>(UIObjectName);
        if (form == null)
        {
            return null;
        }

        __uiForm_closeRelease(form);

        return form;
    }

    /// <summary>
    /// The name-based overloads search every type; the generic ones search only forms registered
    /// under T.
    /// </summary>
    public UIForm CloseForReleaseUIForm(string UIObjectName = "")
    {
        UIForm form = FindUIForm(UIObjectName);

        if (form == null)
        {
            return null;
        }

        __uiForm_closeRelease(form);

        return form;
    }

    public UIForm CloseUIForm(string UIObjectName = "")
    {
        UIForm form = FindUIForm(UIObjectName);

        if (form == null)
        {
            return null;
        }

        __uiForm_close(form);

        return form;
    }

    public T CloseUIForm<T>(string UIObjectName = "") where T : UIForm
    {
        T form = FindUIForm<T>(UIObjectName);

        if (form == null)
        {
            return null;
        }

        __uiForm_close(form);

        return form;
    }

    /// <summary>
    /// Calls the manager's close directly and bypasses any overridden Close. Forward iteration is
    /// fine because closing does not change the registry lists.
    /// </summary>
    public void CloseUIFormAll<T>() where T : UIForm
    {
        List<UIForm> hashform = null;
        if (!hash_UIFormInst.TryGetValue(typeof(T), out hashform))
        {
            return;
        }


        foreach (UIForm form in hashform)
        {
            __uiForm_close(form);
        }
    }

    public void DeleteAllForm()
    {
        // Forms are copied out first because __uiForm_Delete removes dictionary entries, which
        // would break the foreach.
        List<UIForm> deleteList = new List<UIForm>();

        foreach (KeyValuePair<Type, List<UIForm>> pair in hash_UIFormInst)
        {
            foreach (UIForm uiform in pair.Value)
            {
                deleteList.Add(uiform);
            }
        }

        foreach (UIForm uiform in deleteList)
        {
            __uiForm_Delete(uiform);
        }
    }
    /// <summary>
    /// string 들로 이루어진 배열 속 오브젝트 이름들은 지우지 않습니다.
    /// </summary>
    public void DeleteAllForm(string[] withoutForm)
    {
        List<UIForm> deleteList = new List<UIForm>();

        // Names are compared exactly and with case, unlike FindUIForm. The flag is reset after
        // each form, so keeping one form does not protect the next.
        bool isNoDelete = false;
        foreach (KeyValuePair<Type, List<UIForm>> pair in hash_UIFormInst)
        {
            foreach (UIForm uiform in pair.Value)
            {
                foreach (string noDeleteName in withoutForm)
                {
                    if (uiform.UIObject.name == noDeleteName)
                    {
                        isNoDelete = true;
                        break;
                    }
                }

                if (isNoDelete == true) isNoDelete = false;
                else deleteList.Add(uiform);
            }
        }

        foreach (UIForm uiform in deleteList)
        {
            __uiForm_Delete(uiform);
        }
    }

    /// <summary>
    /// Acts only on the first form registered for T.
    /// </summary>
    public T HideUIForm<T>() where T : UIForm
    {
        T uiform = FindUIForm<T>(string.Empty);
        if (uiform != null)
        {
            uiform.Hide();
        }

        return uiform;
    }

    public T ShowUIForm<T>() where T : UIForm
    {
        T uiform = FindUIForm<T>(string.Empty);
        if (uiform != null)
        {
            uiform.Show();
        }

        return uiform;
    }

    /// <summary>
    /// Removes only the first registered T from its registry list. The form stays in the opened or
    /// closed list and its object is kept. Also returns true when nothing is registered.
    /// </summary>
    public bool RemoveUIForm<T>() where T : UIForm
    {
        List<UIForm> hashform = FindUIFormList<T>();
        if (hashform != null && 0 < hashform.Count)
        {
            int iIndex = 0;
            UIForm target = hashform[iIndex];
            return hashform.Remove(target);
        }

        return true;
    }

    public void CloseUIFormAll()
    {
        if (list_uiOpened.Count == 0)
            return;

        // Backwards for the same reason as AllCloseTypeUI: each close removes the entry from
        // list_uiOpened.
        for (int i = list_uiOpened.Count - 1; i >= 0; --i)
        {
            if (list_uiOpened[i] == null)
            {
                Debug.LogError("왜 NULL일까?");
                continue;
            }

            __uiForm_close(list_uiOpened[i]);
        }
    }

    public void HideUIFormAll()
    {
        if (list_uiOpened.Count == 0)
            return;

        // Hidden forms stay in list_uiOpened with only Visible and z changed, which lets
        // ShowUIAllForm find them again.
        for (int i = list_uiOpened.Count - 1; i >= 0; --i)
        {
            if (list_uiOpened[i] == null)
            {
                Debug.LogError("왜 NULL일까?");
                continue;
            }

            list_uiOpened[i].Hide();
        }
    }

    public void ShowUIAllForm()
    {
        if (list_uiOpened.Count == 0)
            return;

        for (int i = list_uiOpened.Count - 1; i >= 0; --i)
        {
            if (list_uiOpened[i] == null)
            {
                Debug.LogError("왜 NULL일까?");
                continue;
            }

            list_uiOpened[i].Show();
        }
    }

    /// <summary>
    /// Hidden popups are counted too, since Hide leaves them in list_uiOpened.
    /// </summary>
    public int GetPopUpUICount()
    {
        int iCount = 0;
        for (int i = 0; i < list_uiOpened.Count; i++)
        {
            if (list_uiOpened[i].UIType == UIForm.eUIType.UI_POPUP)
                iCount++;
        }

        return iCount;
    }

    public int GetOpenListCount()
    {
        return list_uiOpened.Count;
    }

    public int GetCloseListCount()
    {
        return list_uiClosed.Count;
    }

    public void GetKeyDown_Escape()
    {
        if (list_uiOpened.Count <= 0) return;

        // 버그 및 오류 발생의 가능성이 높으므로 전역으로 ESC키 처리를 막아버린다.
        if (UIUtil.DisableEsc == true)
            return;

        // Only the most recently opened form is checked. A popup closes through its virtual Close;
        // any other type blocks Escape even with popups beneath it.
        UIForm topUI = list_uiOpened[list_uiOpened.Count - 1];
        if (topUI.UIType == UIForm.eUIType.UI_POPUP)
        {
            topUI.Close();
        }
    }

    public GameObject InstantiateControl(string UIName, UnityEngine.Object controlName, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        // controlName must be a GameObject, since the copy is cast with as, and the copy is not
        // parented here.
        GameObject temp = Instantiate(controlName) as GameObject;
        if (temp == null)
        {
            Debug.LogError(string.Format("Fail To Create : {0}.", controlName));
            return null;
        }

        GameObject Parent = null;
        UIEventData p_script = null;

        //Load되어있는 UIForm 중에 이름이 같은 UI를 Parent로 잡는다
        foreach (KeyValuePair<Type, List<UIForm>> pair in hash_UIFormInst)
        {
            // The loop does not stop early, so the last registered form whose name matches
            // ignoring case becomes the parent.
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (pair.Value[i].UIObject.name.ToLower() == UIName.ToLower())
                {
                    Parent = pair.Value[i].UIObject;
                }
            }
        }

        if (Parent == null)
            Debug.LogError(string.Format("Prefab Loading Error : {0}", UIName));
        else
        {
            p_script = Parent.GetComponent<UIEventData>();
            if(p_script != null)
                p_script.SetDestroy(false);
        }               

        // Without a matching form carrying UIEventData, the copy is returned with no events bound.
        if (p_script != null)
        {
            p_script.SetBindEvent(temp.transform);
        }

        return temp;
    }

    //UIName으로 Open을 하기 위해 UIForm에서 UIName의 확인절차를 본 매니저로 이동시킴
    //UIForm이 다른 곳에 상속되는 상황을 최대한 제거 하기 위함
    private string GetUIName<T>()
    {
        // Reads a public static field named UI_NAME on T through reflection. A missing field logs
        // and gives an empty string, and a non-string value gives null.
        Type sType = typeof(T);

        FieldInfo info = sType.GetField("UI_NAME",
            BindingFlags.Public | BindingFlags.Static);

        if (info == null)
        {
            NDebug.Log( "[UIFormManager-GetUIName] <{0}> Target UI Haven't Varriable 'UI_NAME'. Use Empty String.", sType.ToString() );
            return string.Empty;
        }

        string name = info.GetValue(null) as string;

        return name;
    }

    struct TransformInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }
}
