/*
 * Marks an object as the input target of a guide step. Enabling or disabling the object calls
 * ShowGuideTip with true or false. A click, or a double-click when SupportDoubleClick is set,
 * either sends one NewHand message through GSocket or asks NewHandToturialSys to check its next
 * step. Unless IsContinuous is set, the component then removes itself, and OnDestroy restores the
 * default layer and runs CloseGuideTip once.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UIGuideTipInputReceiver : MonoBehaviour
{
    public Action<bool> ShowGuideTip;
    public Action CloseGuideTip;
    public bool SendNext = false;
    public bool SupportDoubleClick = false;
    public bool IsContinuous=false;

    void Start()
    {
        Collider mBoxCollider = gameObject.GetComponent<Collider>();
        if (mBoxCollider == null) 
        {
            NGUITools.AddWidgetCollider(gameObject);  
        }
    }

    void OnDestroy()
    {
        Close();
         ShowGuideTip = null;
        CloseGuideTip = null;
    }

    void OnEnable()
    {
        if (ShowGuideTip != null)
        {
            ShowGuideTip(true);
        }
    }

    void OnDisable()
    {
        if (ShowGuideTip != null)
        {
            ShowGuideTip(false);
        }
    }

    void OnClick()
    {
        if (SupportDoubleClick)
        {
            return;
        }
        DoClick();
    }

    void OnDoubleClick() 
    {
        if (!SupportDoubleClick) 
        {
            return;
        }

        DoClick();
    }

    void Close() 
    {
        if (gameObject.layer != (int)Singleton<NewHandToturialSys>.Inst.DefaultLayer)
        {
            gameObject.layer = (int)Singleton<NewHandToturialSys>.Inst.DefaultLayer;
        }

        if (CloseGuideTip != null)
        {
            CloseGuideTip();
            CloseGuideTip = null;
        }

        Singleton<NewHandToturialSys>.Inst.WaitNextReturn = false;
    }

    public void DoClick()
    {
        // WaitNextReturn allows at most one message in flight until Close clears it. SendNext is
        // cleared, so each component sends at most once.
        if (SendNext)
        {
            if (Singleton<NewHandToturialSys>.Inst.WaitNextReturn)
            {
                return;
            }
            Singleton<NewHandToturialSys>.Inst.WaitNextReturn = true;
            //服务器指定需要发送一条消息
            SendNext = false;

            GSocket.ProtocalFlag = true;

            TPacket.PushByte(Singleton<NewHandToturialSys>.Inst.Return);
            GSocket.SendMsg((int)Protocal.NewHand, (int)GameButtonType.B0105);
        }
        else
        {
            Singleton<NewHandToturialSys>.Inst.CheckNewHandStep();
        }

        if (!IsContinuous)
        {
            // Destroy(this) removes only this component and takes effect at the end of the frame;
            // OnDestroy then runs Close.
            Destroy(this);    
        }
    }
}
