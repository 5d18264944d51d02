/*
 * Base component for one UI screen on a loaded UI object. It holds the screen's visibility, type
 * and load type, and forwards Open, Close and Delete to its Owner manager. The manager sets Owner
 * when it registers the form, then calls the bind, init and control hooks that subclasses
 * override. Hide and Show move the object along z and leave it active. Static and instance helpers
 * find named child components and attach NGUI callbacks to them.
 */
using UnityEngine;

public partial class UIForm : MonoBehaviour {

    public delegate void CallBackClose();

    private float visible_zpos = 0.0f;
    private float invisible_zpos = -100.0f;

    public UIFormManager Owner;

    private TsLoadRequest.LoadType _loadType = TsLoadRequest.LoadType.None;

    /// <summary>
    /// The setter drops None, so a later load with the default None keeps an earlier value; e.g.
    /// Resources followed by None leaves Resources.
    /// </summary>
    public TsLoadRequest.LoadType loadType {
        get {
            return _loadType;
        }

        set {
            if (value != TsLoadRequest.LoadType.None) {
                _loadType = value;
            }
        }
    }

    /// <summary>
    /// The manager casts the table's integer type to this enum. Only UI_POPUP forms are closed by
    /// the Escape handling and counted as popups.
    /// </summary>
    public enum eUIType
    {
        UT_MAIN,
        UI_POPUP,
        UI_MAX,
    }

    private	eUIType	m_eUIType;

    public	eUIType	UIType
    {
        get { return m_eUIType; }
        set { m_eUIType = value; }
    }
	// Use this for initialization
	public void Awake () {
        Visible = false;
        AlwaysUpdate = false;
        UseOpenCloseAnimation = false;
	}

    public UIAnimation UIAni { get; set; }

    public GameObject UIObject
    {
        get { return this.gameObject; }
    }

    private bool m_bVisible;

    /// <summary>
    /// The manager's open and close guards read this flag, and Hide and Show also toggle it. A
    /// hidden form therefore counts as not visible, and a later open reactivates it.
    /// </summary>
    public bool Visible
    {
        get { return m_bVisible; }
        set { m_bVisible = value; }
    }

    public bool AlwaysUpdate { get; set; }
    public bool UseOpenCloseAnimation { get; set; }

    public virtual void BindUIControls()
    {

    }

    public virtual void BindUIEvents()
    {

    }

    public virtual void Init()
    {

    }

    public virtual void SetControl()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void Open()
    {
        // The manager returns early if the form is already Visible. OpenInitialize below still
        // runs on the first Open either way.
        Owner.__uiForm_open(this, loadType);

        if (m_bOpenInitialize == false) {
            m_bOpenInitialize = true;
            OpenInitialize();
        }
    }

    public virtual void ReleaseProcess()
    {

    }

    public virtual void CloseProcess()
    {

    }

    public virtual void Close() {
        Owner.__uiForm_close(this);
    }

    public virtual void CloseToTime(float time) {
        // Invoke finds Close by its name after time seconds, so renaming Close silently breaks
        // this.
        Invoke("Close", time);
    }

    public virtual void Delete() {
        Owner.__uiForm_Delete(this);
    }

    private bool m_bOpenInitialize = false;
    public virtual void OpenInitialize() { }

    public virtual GameObject Load_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        // Recorded so that Open later passes the same load type to the manager's open step.
        loadType = eLoadType;
        return Owner.__uiForm_Load_Instantiate(UIObjectName, UIRoot, eLoadType);
    }
    
    public virtual GameObject Load_Non_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        loadType = eLoadType;
        return Owner.__uiForm_Load_Non_Instantiate(UIObjectName, UIRoot, eLoadType);
    }

    public virtual void Hide()
    {
        if (!Visible)
        {
            return;
        }

        Visible = false;

        // The object stays active and stays in the manager's opened list, so popup counting and
        // Escape still see it.
        UIObject.transform.position = new Vector3(UIObject.transform.position.x, UIObject.transform.position.y, invisible_zpos);
    }

    public virtual void Show()
    {
        if (Visible)
        {
            return;
        }

        Visible = true;
        UIObject.transform.position = new Vector3(UIObject.transform.position.x, UIObject.transform.position.y, visible_zpos);
    }

    public virtual void Show_Forced()
    {
        Visible = true;
        UIObject.transform.position = new Vector3(UIObject.transform.position.x, UIObject.transform.position.y, visible_zpos);
    }

    /// <summary>
    /// buttonType에 해당하는 형을 확인하여 EventDelegate에 add하는 method.
    /// </summary>
    /// <param name="_control"> Event를 부여할 Widget 컴포넌트</param>
    /// <param name="_del"></param>
    static public void BindEvent(Component _control, EventDelegate.Callback _del)
    {
        if(_control == null)
        {
            Debug.LogWarning(" UI컨트롤이 null값을 가지고 있습니다.");
            return;
        }

        // Only the first matching type is wired: buttons on click, toggles, sliders and inputs on
        // change. Any other component type is ignored without a warning.
        if (_control is UIButton)
        {
            EventDelegate.Add((_control as UIButton).onClick, _del);
        }
        else if (_control is UIToggle)
        {
            EventDelegate.Add((_control as UIToggle).onChange, _del);
        }
        else if (_control is UISlider)
        {
            EventDelegate.Add((_control as UISlider).onChange, _del);
        }
        else if (_control is UIInput)
        {
            EventDelegate.Add((_control as UIInput).onChange, _del);
        }
    }

    public void BindControl<T>(ref T _control, string _name) where T : Component
    {
        // This branch only logs the panel cached under the form's type name. GetControl below then
        // returns null into _control.
        if (UIObject == null)
        {
            UIPanel _temp = UIPanelCache.GetPanel(this.GetType().ToString(), "UI Root (2D)");

            if (_temp != null)
                Debug.LogError("UiObject == null " + _temp.name);
        }

        _control = GetControl<T>(_name);
    }

    /// <summary>
    /// On a missing child or component this logs and leaves _control unchanged. ComponentIdx picks
    /// among several T components on the child and must be below their count; e.g. two labels with
    /// index 1 binds the second.
    /// </summary>
    static public void BindControl<T>(Transform trans, ref T _control, string _name, int ComponentIdx = 0) where T : Component
    {
        Transform finded = NkUtil.GetChild(trans, _name);
        T[] tempControl = null;


        if (finded != null)
            tempControl = finded.gameObject.GetComponents<T>();

        if(tempControl == null)
        {
            Debug.LogError(
                string.Format("{0} 이름의 Prefab에서 {1}를 찾을 수 없습니다. 프리펩을 확인해주세요",
                trans.name, _name));

            return;
        }

        if (tempControl.Length <= 0)
        {
            Debug.LogError(string.Format("Not Find Control___{0}___{1}", trans.name, _name));
            return;
        }
        
        _control = tempControl[ComponentIdx];
    }

    public void BindPanel(ref UIPanel _panel, string _name, string _UIRoot = "UI Root (2D)") 
    {
        _panel = UIPanelCache.GetPanel(_name, _UIRoot);
    }

    /// <summary>
    /// Returns null without logging when the object is gone, and null with an error when no child
    /// has the name. Otherwise it returns the child's T component, which is null if the child has
    /// none.
    /// </summary>
    public T GetControl<T>(string name) where T : Component
    {
        if (UIObject == null)
        {
            return null;
        }

        Transform child = NkUtil.GetChild(UIObject.transform, name);
        if (child == null)
        {
            Debug.LogError("Not Find Child");
            return null;
        }
        T control = child.gameObject.GetComponent<T>();
        return control;
    }

}
