/*
 * Base class for grid cell scripts. Awake runs BindControls and then BindEvents, so subclasses
 * have their controls before wiring events. SetGridData is the hook subclasses override to fill a
 * cell from an object array.
 */
using UnityEngine;

public class CustomGridFunction : MonoBehaviour 
{
	public CustomGridFunction() {
	}


	protected virtual void BindControls() {
	}

    protected virtual void BindEvents()
    {
    }

    public virtual void SetGridData(object[] obj) {

    }


    protected virtual void Awake() {

        BindControls();
        BindEvents();
    }
    public virtual void BindEvent(Component _control, EventDelegate.Callback _del) {

        if (_control == null)
        {
            Debug.LogWarning(" UI컨트롤이 null값을 가지고 있습니다.");
            return;
        }

        // Only the first matching type is used: UIButton gets its onClick list and the others
        // their onChange list, and any other component type is ignored without a warning. The
        // false argument adds a persistent, not one-shot, delegate.
        if (_control is UIButton)
        {
            EventDelegate.Add(((_control) as UIButton).onClick, _del, false);
        }
        else if (_control is UIToggle)
        {
            EventDelegate.Add(((_control) as UIToggle).onChange, _del, false);
        }
        else if (_control is UISlider)
        {
            EventDelegate.Add(((_control) as UISlider).onChange, _del, false);
        }
        else if (_control is UIInput)
        {
            EventDelegate.Add(((_control) as UIInput).onChange, _del, false);
        }
    }

    public void BindControl<T>(Transform trans, ref T _control, string _name , int ComponentIdx = 0) where T : Component
    {
        Transform control_trans = NkUtil.GetChild(trans, _name);
        T[] control = null;

        if (control_trans != null)
            control = control_trans.gameObject.GetComponents<T>();

        if (control == null)
        {
            Debug.LogError(string.Format("{0} 이름의 Prefab에서 {1}를 찾을 수 없습니다. 프리펩을 확인해주세요", trans.name, _name));
            return;
        }

        if (control.Length <= 0)
        {
            Debug.LogError(string.Format("Not Find Control___{0}___{1}", trans.name, _name));
            return;
        }

        // ComponentIdx picks among several components of type T on the child; after either error
        // above, _control keeps its previous value.
        _control = control[ComponentIdx];
    }
}
