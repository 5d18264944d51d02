/*
 * Runs the per-frame update of the merchant handed in through SetUnitObj and, on click, cancels
 * any building selection before opening the secret market dialog.
 */
using UnityEngine;

public class MerchantController : MonoBehaviour
{
    CMerchant m_MerchantObj;

    // Use this for initialization
    void Start()
	{
	    
	}
	
	// Update is called once per frame
	void Update()
	{
        // Stays idle until SetUnitObj supplies a merchant.
        if (m_MerchantObj != null)
            m_MerchantObj.Update();
	}

    void OnClick()
    {
        if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
        {
            NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
        }

        SecretmarketDlg dlg = UIFormManager.Instance.GetUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.Open();
    }

    public void SetUnitObj(CMerchant obj) { m_MerchantObj = obj; }
}
