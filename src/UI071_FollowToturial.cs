/*
 * Shows a follow-up tutorial panel (UI 71) whose title, text and picture come from the tutorial
 * record chosen in OnShow, and wires two buttons to either leave or jump to the screen that record
 * points at. OnLoadComplete must run before OnShow so the picture widget is found. OnShow stores
 * the record in mNewHandToturialData, which Init_Data, OnExit and OnGoto all read. Either button
 * closes the panel and sends a read message with the tutorial ID.
 */
#define DEBUG_LEVEL_ERROR

using System;
using UnityEngine;

public class UI071_FollowToturial : BaseUI
{
private const int BTNBASENUMBER = 71000;
private sNewHandToturialType mNewHandToturialData;
private UITexture mPic;

public UI071_FollowToturial()
{
}

private void OnExit()
{
MonoSingleton<UIManager>.Inst.CloseUI(71);
SendReadToturial();
// Unlike OnGoto, leaving opens a wait UI after closing the panel instead of clearing them.
MonoSingleton<UIManager>.Inst.OpenWaitUI();
}

private void OnGoto()
{
MonoSingleton<UIManager>.Inst.CloseUI(71);
SendReadToturial();
MonoSingleton<UIManager>.Inst.ClearWaitUI();
WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.ClearFollowToturialAy();
if (MonoSingleton<UIManager>.Inst.IsUIVisible(63))
{
MonoSingleton<UIManager>.Inst.CloseUI(63);
}
if (mNewHandToturialData.UIID != 0)
{
// subPage stays 0 unless UIID is 27. There, Page 3 gives 2 and any other page gives 1.
byte subPage = 0;
if (mNewHandToturialData.UIID == 27)
{
if (mNewHandToturialData.Page == 3)
{
subPage = 2;
}
else
{
subPage = 1;
}
}
// For example, Page 3 of UI 27 passes {3, 2}.
MonoSingleton<UIManager>.Inst.NextPage(mNewHandToturialData.UIID, new int[] { mNewHandToturialData.Page, subPage });
}
}

private void SendReadToturial()
{
D.log("SendReadToturial, ID:{0}", new object[] { mNewHandToturialData.ID });
// The message body is only the tutorial ID byte, pushed before the send.
TPacket.PushByte(mNewHandToturialData.ID);
GSocket.SendMsg(18, 6);
}

/// <summary>
/// Index 0 or below falls back to the first button: 1 gives 71001, 2 gives 71002, 0 gives 71001.
/// </summary>
private int BtnNumber(int index)
{
if (index > 0)
{
return BTNBASENUMBER + index;
}
return BTNBASENUMBER + 1;
}

private void Init_Data()
{
MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[mNewHandToturialData.Title]);
MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[mNewHandToturialData.Text]);
// PicNo is padded to two digits, so 5 loads "NH05".
LoadTxt(string.Format("NH{0:00}", mNewHandToturialData.PicNo));
BtnAutoSubscribe gotoButton = MonoSingleton<UIManager>.Inst.GetBtnGameObject(BtnNumber(2)).GetComponent<BtnAutoSubscribe>();
if (mNewHandToturialData.UIID == 0)
{
gotoButton.Text = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20001u];
}
else
{
gotoButton.Text = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26110u];
}
}

private void LoadTxt(string fileName)
{
UnityEngine.Object res = Resources.Load(string.Format("{0}/{1}", "NewHandToturial", fileName));
// If the resource is missing, the previous texture stays in place.
if (res)
{
mPic.mainTexture = res as Texture2D;
}
}

protected override void OnLoadComplete()
{
UILayerType = BaseUI.LayerType.Toturial;
UIType = BaseUI.Type.SubScreenAlpha;
mPic = GameObject.Find(string.Format("{0}/G01/T01", ResName)).GetComponent<UITexture>();
}

protected override void OnShow(bool isShow)
{
if (!isShow)
{
return;
}
byte toturialId = WelbeTec.DesignPattern.Singleton<NewHandToturialSys>.Inst.GetFollowToturialAy();
// If the ID fails the check, the top wait UI is removed and the panel closes without loading any
// record.
if (!WelbeTec.DesignPattern.Singleton<GData>.Inst.CheckNewHandToturial(toturialId))
{
MonoSingleton<UIManager>.Inst.DelTopWaitUI();
MonoSingleton<UIManager>.Inst.CloseUI(71);
return;
}
mNewHandToturialData = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetNewHandToturial(toturialId);
Init_Data();
}

protected override void InitBtnFunc()
{
MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(1), new Action(OnExit));
MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(2), new Action(OnGoto));
}

public override string ResName
{
get
{
return "UI071";
}
}
}
