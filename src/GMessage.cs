/*
 * Routes messages to two UI systems. ShowCentralMsg goes to CentralMsgSys, and each ShowMessageBox
 * overload picks one MsgBoxSys kind (single button, count, double button, warning, write or
 * input). Argument slots a kind does not use are filled with null, 0 or Center.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class GMessage : Singleton<GMessage>
{
    public void ShowCentralMsg(string msg)
    {
        // Null or empty text shows nothing.
        if(!string.IsNullOrEmpty(msg))
            CentralMsgSys.Inst.SetCentralMsg(msg);
    }

    public void ShowMessageBox(string title, string message, UIWidget.Pivot pivot)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.SingleBtn, title, message, null, null, null, null, 0, 0, 0, 0, pivot,null);
    }
    public void ShowMessageBox(string title, string message, Action leftAct, uint leftTextID = 0, uint rightTextID = 0)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.SingleBtn, title, message, leftAct, null, null, null, leftTextID, rightTextID);
    }
    /// <summary>
    /// Count box: maxCount is narrowed to uint, and minCount defaults to 1.
    /// </summary>
    public void ShowMessageBox(string title,Action<uint> countAct,long maxCount,uint minCount = 1, uint leftTextID = 0, uint rightTextID = 0,Action closeAct = null)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.CountBtn, title, String.Empty, null,null,countAct, null, leftTextID, rightTextID, (uint)maxCount, minCount, UIWidget.Pivot.Center,closeAct);
    }

    /// <summary>
    /// Each button can be disabled on its own, and the minimum slot is passed as 1.
    /// </summary>
    public void ShowMessageBox(string title, string message, Action leftAct, Action rightAct, uint leftTextID = 0, uint rightTextID = 0,bool leftBtnEnable = true,bool rightBtnEnable = true)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.DoubleBtn, title, message, leftAct, rightAct, null,null, leftTextID, rightTextID, 0, 1, UIWidget.Pivot.Center,null,leftBtnEnable,rightBtnEnable);
    }

    public void ShowWarningBox(string title, string message, Action leftAct, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.WarningBox, title, message, leftAct,null,null,null,0,0,0,0, pivot,null);
    }

    /// <summary>
    /// Selects the WriteMsgBtn box and otherwise matches the single-action overload.
    /// </summary>
    public void ShowMessageBox(string title, string message, Action leftAct, bool bWrite, uint leftTextID = 0, uint rightTextID = 0)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.WriteMsgBtn, title, message, leftAct,null,null,null, leftTextID, rightTextID);
    }
    /// <summary>
    /// Input box with only the left button text set. inputAct goes into the input-callback slot.
    /// </summary>
    public void ShowMessageBox(string tittle, string message, uint leftTextID, Action<string> inputAct)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.InputBox, tittle, message, null, null,null,inputAct, leftTextID, 0, 0, 0, UIWidget.Pivot.Center, null);
    }

    /// <summary>
    /// Single-button box that, unlike the first overload, also takes a button action and a close
    /// callback.
    /// </summary>
    public void ShowMessageBox(string title, string message, UIWidget.Pivot pivot, Action leftAct,Action closeAct)
    {
        MsgBoxSys.Inst.ShowMessageBox(MsgBoxSys.eMsgBoxKind.SingleBtn, title, message, leftAct, null, null, null, 0, 0, 0, 0, pivot,closeAct);
    }
}
