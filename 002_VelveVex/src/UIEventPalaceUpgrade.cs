/*
 * Forwards palace upgrade icon clicks and reward-get clicks to the PalaceUpgradeInfoDlg form named
 * "PalaceUpgradeInfo_New3". Each public handler takes the clicked object from UIButton.current and
 * passes it to a private overload. That overload does nothing if the form is not found.
 */
using UnityEngine;
using static GameDef;
using BaseTable;
using Simulator;
using PROTOCOL;
using PROTOCOL.GAME;
public class UIEventPalaceUpgrade : MonoBehaviour
{
	void Start()
	{
	}


	void Update()
	{
	}




	public void OnClickIcon()
	{
		// Both candidates come from UIButton.current, so sender is null when no button is current,
		// and null is what reaches the form.
		GameObject _target = UIButton.current != null ? UIButton.current.gameObject : null;
		GameObject _parent = UIButton.current != null ? UIButton.current.gameObject : null;
		GameObject sender = _target != null ? _target : _parent;

		OnClickIcon( sender );
	}
	void OnClickIcon( GameObject sender )
	{
		PalaceUpgradeInfoDlg _UIPalaceUpgradeInfoDlg = UIFormManager.Instance.GetUIForm<PalaceUpgradeInfoDlg>( "PalaceUpgradeInfo_New3" ) as PalaceUpgradeInfoDlg;
		if ( null != _UIPalaceUpgradeInfoDlg )
		{
			_UIPalaceUpgradeInfoDlg.OnClickIcon( sender );
		}
	}

	public void OnClickRewardGet()
	{
		GameObject _target = UIButton.current != null ? UIButton.current.gameObject : null;
		GameObject _parent = UIButton.current != null ? UIButton.current.gameObject : null;
		GameObject sender = _target != null ? _target : _parent;

		OnClickRewardGet( sender );
	}
	void OnClickRewardGet( GameObject sender )
	{
		PalaceUpgradeInfoDlg _UIPalaceUpgradeInfoDlg = UIFormManager.Instance.GetUIForm<PalaceUpgradeInfoDlg>( "PalaceUpgradeInfo_New3" ) as PalaceUpgradeInfoDlg;
		if ( null != _UIPalaceUpgradeInfoDlg )
		{
			_UIPalaceUpgradeInfoDlg.OnClickRewardGet( sender );
		}
	}
}
