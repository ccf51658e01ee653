/*
 * Shows a centred message from CentralMsgSys for about one second: Show refuses to open while no
 * message is set, OnShow writes it to label 3001 and resets the timer, and Update clears the
 * message and hides the screen once the timer reaches MAX_CLOSE_TIME.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI003_CentralMsg : BaseUI
{
	const float MAX_CLOSE_TIME = 1.0f;
	float mCurTime = 0;
	
	void Update()
	{
		if (!Visible) 
			return;
		
		if (mCurTime >= MAX_CLOSE_TIME) {
			mCurTime = 0;
			CentralMsgSys.Inst.ShowMsg = string.Empty;
			Show (false);
		}
		mCurTime += Time.deltaTime;

	}

	protected override void OnLoadComplete ()
	{
		UILayerType = LayerType.LoadingUI;
	}

	protected override void InitBtnFunc ()
	{
		UIManager.Inst.SetLabelText (3001, string.Empty);
	}

	public override void Show (bool isShow)
	{
		if( isShow && CentralMsgSys.Inst.ShowMsg == string.Empty )
			return;

		base.Show( isShow );
	}

	protected override void OnShow (bool isShow)
	{
		if (isShow) {
			mCurTime = 0;			
			UIManager.Inst.SetLabelText ( 3001, CentralMsgSys.Inst.ShowMsg );
		}
	}
	
	public override string ResName {
		get {
			return "UI003";
		}
	}
}
