using UnityEngine;

/// <summary>
/// Plain full-screen background form with no controls of its own.
/// </summary>
public class AllBlackBackGroundDlg : UIForm 
{

	public override void SetControl()
	{
	}
	
	// Update is called once per frame
	public override void Update () 
	{
	
	}

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		base.Close();
	}
}
