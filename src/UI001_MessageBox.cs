/*
 * Shows the first entry of MsgBoxSys.Inst.MsgContentList as a popup whose layout depends on its
 * kind: one or two buttons, a count picker, a text field, or a warning without an exit button.
 * OnLoadComplete finds the child objects and InitBtnFunc binds button ids to handlers.
 * OnShow(true) calls SetKind to rebuild the popup from the queue head. Each button handler runs
 * that entry's matching callback and then calls Clear, which calls ClearMsg and hides the popup
 * unless entries remain. ReSetUISize grows the frame and moves the title and button rows as the
 * message label gets taller.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

/// <summary>
/// 메시지창 팝업 UI
/// </summary>
public class UI001_MessageBox : BaseUI
{
	/// <summary>
	/// Copy of the queue head taken in SetKind. The count buttons read its minCount and maxCount.
	/// </summary>
	MsgBoxSys.sMsgContent mContent;
	GameObject mG02;
	GameObject mG03;
	GameObject mG04;
	GameObject mG05;
	/// <summary>
	/// 시스템 버튼
	/// </summary>
	GameObject mExitBtn;
	GameObject mMsgLabel;
	GameObject mWriteMsg;
	GameObject mTitle;
	UISprite mBackGround;
	UISprite mBackFrame;
	UISprite mBackGround2;
	UISprite mBackFrame2;
	BtnAutoSubscribe mLeftBtn;
	BtnAutoSubscribe mRightBtn;
	/// <summary>
	/// Sprite for an enabled button's states. PRESS_PAGEINDEX_NAME fills every state of a disabled
	/// button.
	/// </summary>
	readonly string NORMAL_PAGEINDEX_NAME = "F_BTN_02_N";
	readonly string PRESS_PAGEINDEX_NAME = "F_BTN_02_D";
	/// <summary>
	/// 제목
	/// </summary>
	readonly int mLabelTitle = 1001;
	/// <summary>
	/// 메세지
	/// </summary>
	readonly int mLabelMsg = 1002;
	/// <summary>
	/// 왼쪽 버튼
	/// </summary>
	readonly int mLabelLeft = 1003;
	/// <summary>
	/// 오른쪽 버튼
	/// </summary>
	readonly int mLabelRight = 1004;
	/// <summary>
	/// 가운데 버튼
	/// </summary>
	readonly int mLabelCenter = 1005;
	/// <summary>
	/// 숫자 설정부
	/// </summary>
	readonly int mLabelCount = 1006;

	readonly int mLabelMail = 1007;

	/// <summary>
	/// Value of the count picker. It changes only through ReSetCount and is passed to countAct by
	/// DoCount.
	/// </summary>
	uint mCount = 1;

	UIInput mInput;

	/// <summary>
	/// 입력부
	/// </summary>
	readonly int mLabelInput = 1009;

	/// <summary>
	/// Text field of the InputBox kind; DoInput hands its value to inputAct.
	/// </summary>
	UIInput mInput2;

	UILabel mInputDescrion;

	/// <summary>
	/// Divisor for label height: a label under 120 pixels (height / 24 below 5) keeps the base
	/// popup size.
	/// </summary>
	readonly int mWordBaseSize = 24;
	readonly int mWordBaseRow = 5;

	/// <summary>
	/// Only Left is kept as given; any other pivot becomes Center before the popup is resized to
	/// the label.
	/// </summary>
	void ReSetPivot(UIWidget.Pivot pivot)
	{
		var lbMesg = MonoSingleton<UIManager>.Inst.GetLabel(mLabelMsg);

		if (pivot == UIWidget.Pivot.Left)
		{
			lbMesg.pivot = pivot;
		}
		else
		{
			lbMesg.pivot = UIWidget.Pivot.Center;
		}

		ReSetUISize(lbMesg);
	}

	void ReSetUISize(UILabel label)
	{
		// Integer division counts whole rows beyond five. Quotients 5, 6 and 7 map to 1, 2 and 3,
		// 8 also gives 3, and larger values pass unchanged. Example: height 168 gives 7 - 5 = 2,
		// mapped to 3, so size is 72.
		int sum = (label.height / mWordBaseSize) - mWordBaseRow;
		if (sum <= -1)
		{
			sum = 0;
		}
		else if (sum == 0)
		{
			sum = 1;
		}
		else if (sum == 1)
		{
			sum = 2;
		}
		else if (sum == 2)
		{
			sum = 3;
		}

		// With size 72, the first background becomes 389 and the first frame 372.
		int size = sum * mWordBaseSize;

		if (mBackGround)
		{
			mBackGround.height = (317 + size);
		}

		if (mBackFrame)
		{
			mBackFrame.height = (300 + size);
		}

		if (mBackGround2)
		{
			mBackGround2.height = 120 + size;
		}

		if (mBackFrame2)
		{
			mBackFrame2.height = 100 + size;
		}
		
		{
			// Half the added size: the top items move up by it and the button rows down by it.
			// With sum 3 this is 36, putting the exit button at y 170.5 and the title at 147.
			float height = (((float)mWordBaseSize / 2) * sum);

			if (mExitBtn)
			{
				mExitBtn.transform.localPosition = new Vector3(200, 134.5f + height);
			}

			if (mTitle)
			{
				mTitle.transform.localPosition = new Vector3(0, 111 + height);
			}

			//버튼 라인 아래로 내려감.
			height = -height;
			if (mG03)
			{
				mG03.transform.localPosition = new Vector3(0, height);
			}

			if (mG04)
			{
				mG04.transform.localPosition = new Vector3(0, height);
			}
		}
	}

	/// <summary>
	/// True sets the normal sprite, with the pressed one in the third slot, and enables the button.
	/// False puts the pressed sprite in all four slots and disables it.
	/// </summary>
	void SetBtnPressed(BtnAutoSubscribe pageBtn, bool isPressed)
	{
		if (isPressed)
		{
			pageBtn.SetImgBtnAndSet(NORMAL_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME,
				PRESS_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME);
			pageBtn.Active = true;
		}
		else
		{
			pageBtn.SetImgBtnAndSet(PRESS_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME,
				PRESS_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME);
			pageBtn.Active = false;
		}
	}

	void SetKind()
	{
		// With nothing queued, the popup hides instead of showing stale content.
		if (MsgBoxSys.Inst.MsgContentList.Count == 0)
		{
			Show(false);
			return;
		}

		// Only the head is shown; later entries wait until Clear calls ClearMsg.
		mContent = MsgBoxSys.Inst.MsgContentList[0];

		switch (mContent.kind)
		{
			case MsgBoxSys.eMsgBoxKind.SingleBtn:
				// Every case first hides all groups and re-enables the exit button and both page
				// buttons, so nothing from the previous kind stays visible.
				SetAllInitialize();
				mG04.SetActive(true);
				mMsgLabel.SetActive(true);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, mContent.title);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMsg, mContent.msg);
				// Button id 1004 is rebound to DoLeft here because the CountBtn kind rebinds it to
				// DoCount.
				MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(mLabelRight, DoLeft); // 위치가 바뀌니까 
				ReSetPivot(mContent.pivot);

                // A leftTextID of 0 means no custom text, so text id 20000 is used.
                if (mContent.leftTextID == 0)
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[20000]);
                else
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[mContent.leftTextID]);
				break;
			case MsgBoxSys.eMsgBoxKind.DoubleBtn:
				SetAllInitialize();
				mG03.SetActive(true);
				mMsgLabel.SetActive(true);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, mContent.title);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMsg, mContent.msg);
				MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(mLabelRight, DoLeft); // 위치가 바뀌니까 
				ReSetPivot(mContent.pivot);
                if (mContent.leftTextID == 0)
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelLeft, GTextConst.Inst[20000]);
                else
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelLeft, GTextConst.Inst[mContent.leftTextID]);

                if (mContent.rightTextID == 0)
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelRight, GTextConst.Inst[20002]);
                else
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelRight, GTextConst.Inst[mContent.rightTextID]);

				// Each side's enable flag sets its look and active state, overriding the enabled
				// state SetAllInitialize gave both.
				SetBtnPressed(mLeftBtn, mContent.leftBtnEnable);
				SetBtnPressed(mRightBtn, mContent.rightBtnEnable);

				break;
			case MsgBoxSys.eMsgBoxKind.CountBtn:
				SetAllInitialize();
				mG02.SetActive(true);
				mG04.SetActive(true);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, mContent.title);
				// The message label is blanked; the picker group G02 takes its place.
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMsg, string.Empty);
				MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(mLabelRight, DoCount);
				// The picker starts at minCount, not at the previous mCount.
				ReSetCount(mContent.minCount);
				ReSetPivot(mContent.pivot);
				if (mContent.leftTextID == 0)
					MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[20000]);
                else
					MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[mContent.leftTextID]);
				break;
			case MsgBoxSys.eMsgBoxKind.WriteMsgBtn:
				SetAllInitialize();
				mG04.SetActive(true);
				mWriteMsg.SetActive(true);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, mContent.title);
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMsg, string.Empty);
				// The message goes to label 1007 in the write group, while the main message label
				// is emptied.
				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMail, mContent.msg);
				MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(mLabelRight, DoLeft);
				ReSetPivot(mContent.pivot);
				if (mContent.leftTextID == 0)
					MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[20000]);
                else
					MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[mContent.leftTextID]);
				break;
            //예외사항일때 갈구는것이다. 
            case MsgBoxSys.eMsgBoxKind.WarningBox:
                SetAllInitialize();
                mG04.SetActive(true);
                mMsgLabel.SetActive(true);
                // Turned off after SetAllInitialize enabled it, so a warning offers only its
                // center button.
                mExitBtn.SetActive(false);
                MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, mContent.title);
                MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMsg, mContent.msg);
                MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(mLabelRight, DoLeft); // 위치가 바뀌니까 
                ReSetPivot(mContent.pivot);

                if (mContent.leftTextID == 0)
                {
                    // With an empty text table, GTextConst.TEXT_CONFIRM is used instead of looking
                    // up id 20000.
                    if (GTextConst.Inst.GetCount() == 0)
                        MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.TEXT_CONFIRM);
                    else
                        MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[20000]);
                }
                else
                    MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCenter, GTextConst.Inst[mContent.leftTextID]);
                break;
			case MsgBoxSys.eMsgBoxKind.InputBox:
				SetAllInitialize();
				mG05.SetActive(true);
				// The second background pair is hidden for this kind, and no resize is done here.
				mBackGround2.gameObject.SetActive(false);
				mBackFrame2.gameObject.SetActive(false);

				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelInput, GTextConst.Inst[20000]); // 확인

				//text 
				mInput2.label.text = GTextConst.Inst[mContent.leftTextID];
				mInput2.value = string.Empty;

				MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, mContent.title);
				mInputDescrion.text = mContent.msg;
				break;
		}
	}

	void SetAllInitialize()
	{
		if (mG02)
		{
			mG02.SetActive(false);
		}
		if (mG03)
		{
			mG03.SetActive(false);
		}
		if (mG04)
		{
			mG04.SetActive(false);
		}
		if (mG05)
		{
			mG05.SetActive(false);
		}

		if (mMsgLabel)
		{
			mMsgLabel.SetActive(false);
		}

		if (mWriteMsg)
		{
			mWriteMsg.SetActive(false);
		}

		if (mExitBtn)
		{
			mExitBtn.SetActive(true);
		}

		SetBtnPressed(mLeftBtn, true);
		SetBtnPressed(mRightBtn, true);
	}

	protected override void OnDestroy()
	{
		// Destroying the popup drops every queued message, including ones never shown.
		MsgBoxSys.Inst.MsgContentList.Clear();
	}

	#region override 영역

	/// <summary>
	/// 실제 리소스 파일 이름
	/// </summary>
	public override string ResName { get { return "UI001"; } }

	/// <summary>
	/// UI종류 정의
	/// </summary>
	protected override void OnLoadComplete()
	{
		UILayerType = LayerType.Top;

		// Children are looked up by path under ResName; groups G02 to G05 are the kind-specific
		// sections toggled in SetKind.
		mG02 = GameObject.Find(ResName + "/G02");
		mG03 = GameObject.Find(ResName + "/G03");
		mG04 = GameObject.Find(ResName + "/G04");
		mG05 = GameObject.Find(ResName + "/G05");

		mTitle = GameObject.Find(ResName + "/G01/L001001");
		mExitBtn = GameObject.Find(ResName + "/G01/B001001");
		// The message label object comes from UIManager by its id, not by a path.
		mMsgLabel = UIManager.Inst.GetLabelObj(mLabelMsg);
		mWriteMsg = GameObject.Find(ResName + "/G01/I01");

		mBackGround = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/S01");
		mBackFrame = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/S02");
		mBackGround2 = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/S03");
		mBackFrame2 = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/S04");

		mInput = ComponentUtil.GetComponent<UIInput>(ResName + "/G01/I01");
		mInput2 = ComponentUtil.GetComponent<UIInput>(ResName + "/G05/G01/I01");
		mInputDescrion = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/L01");

		mLeftBtn = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G03/B001002");
		mRightBtn = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G03/B001003");
	}

	protected override void InitBtnFunc()
	{
		// Id 1001 goes to DoExitMsgBox. Id 1004 starts as DoLeft until SetKind rebinds it. Ids
		// 1005 to 1008 step the count by -10, +10, -1 and +1, and 1009 confirms the input box.
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(mLabelTitle, DoExitMsgBox);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1002, DoLeft);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1003, DoRight);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1004, DoLeft);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1005, DoMin);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1006, DoMax);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1007, DoDll);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(1008, DoAdd);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(mLabelInput, DoInput);
		// 기본 텍스트 리셋
		MonoSingleton<UIManager>.Inst.SetLabelText(mLabelTitle, string.Empty);
		MonoSingleton<UIManager>.Inst.SetLabelText(mLabelMsg, string.Empty);
		MonoSingleton<UIManager>.Inst.SetLabelText(mLabelLeft, string.Empty);
		MonoSingleton<UIManager>.Inst.SetLabelText(mLabelRight, string.Empty);
	}

	public override void Show(bool isShow)
	{
		//종료는 계속 하는 경우가 있어서 조건 검사 
		if (isShow == false)
		{
			// While entries remain, Show(false) calls base.Show(true), so the popup stays up for
			// the next entry.
			if (MsgBoxSys.Inst.MsgContentList.Count > 0)
			{
				base.Show(!isShow);
			}
			else
			{
				base.Show(isShow);
			}
		}
		else
		{
			base.Show(isShow);
		}
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow == false)
			return;

		// Each show rebuilds the layout from the current queue head.
		SetKind();
	}

	void DoExitMsgBox()
	{
		// Like every handler below, this reads entry 0, so the queue must still hold the shown
		// message when a button fires. The callback runs before Clear.
		if (MsgBoxSys.Inst.MsgContentList[0].closeAct != null)
			MsgBoxSys.Inst.MsgContentList[0].closeAct();
		Clear();
	}

	void DoLeft()
	{
		if (MsgBoxSys.Inst.MsgContentList[0].leftAct != null)
			MsgBoxSys.Inst.MsgContentList[0].leftAct();
		Clear();
	}

	void DoRight()
	{
		if (MsgBoxSys.Inst.MsgContentList[0].rightAct != null)
			MsgBoxSys.Inst.MsgContentList[0].rightAct();
		Clear();
	}

	void DoCount()
	{
		if (MsgBoxSys.Inst.MsgContentList[0].countAct != null)
			MsgBoxSys.Inst.MsgContentList[0].countAct(mCount);
		Clear();
	}

	void DoInput()
	{
		// The text is read from the input's value, not from its label.
		if (MsgBoxSys.Inst.MsgContentList[0].inputAct != null)
			MsgBoxSys.Inst.MsgContentList[0].inputAct(mInput2.value);
		Clear();
	}

	void DoMin()
	{
		// 설정이 수치를 넘었다면
		if ((int)(mCount - 10) < (int)mContent.minCount)
		{
			ReSetCount(mContent.minCount);
		}
		else
		{
			ReSetCount((uint)(mCount - 10));
		}
	}

	void DoMax()
	{
		// A maxCount of 0 resets the count to 1. Otherwise, with mCount 95 and maxCount 100, 105
		// exceeds 100, so it clamps to 100.
		if (mContent.maxCount == 0)
		{
			ReSetCount(1);
		}
		else if ((mCount + 10) <= mContent.maxCount)
		{
			ReSetCount((uint)(mCount + 10));
		}
		else
		{
			ReSetCount(mContent.maxCount);
		}
	}

	void DoDll()
	{
		if (mCount <= mContent.minCount)
			return;

		ReSetCount((uint)(mCount - 1));
	}

	void DoAdd()
	{
		// With maxCount 0, this +1 step never changes the count.
		if (mCount >= mContent.maxCount)
			return;

		ReSetCount((uint)(mCount + 1));
	}

	void ReSetCount(uint count)
	{
		// Storing and displaying in one place keeps label 1006 equal to mCount.
		mCount = count;
		MonoSingleton<UIManager>.Inst.SetLabelText(mLabelCount, mCount.ToString());
	}

	public void Clear()
	{
		mContent = new MsgBoxSys.sMsgContent(true);
		// Empties the write-message field; mInput2 is emptied when the next InputBox is set up.
		mInput.value = string.Empty;
		//큐에서 하나 빼주시고
		MsgBoxSys.Inst.ClearMsg();

		// Goes through the overridden Show, so the popup stays up if ClearMsg left entries queued.
		Show(false);
	}

	#endregion
}
