/*
 * Times how long a request flagged by GSocket.ProtocalFlag stays unanswered, checking once per
 * frame in Update.
 */
using UnityEngine;
using WelbeTec;
using WelbeTec.DesignPattern;

public class SocketCheckSys : MonoSingleton<SocketCheckSys>
{
    float mTime;
    readonly float mBusyTime = 4f;
    readonly float mBackManUITime = 15f;
    bool mShowBack;

    public SocketCheckSys()
    {
    }

    public void InitChecking()
    {
        D.log("start check Gsocket");
    }

    void ReSetTime()
    {
        mShowBack = false;
        mTime = 0;
    }

    /// <summary>
    /// Between 4 and 15 seconds the busy screen opens once. At 15 seconds the flag is cleared, a
    /// message is shown, and the player is sent back to login and offline. Whenever the flag is
    /// false, including the frame of a timeout, the timer and the busy guard reset.
    /// </summary>
    void Update()
    {
        if (GSocket.ProtocalFlag)
        {
            mTime += Time.deltaTime;

            if (mTime >= mBusyTime && mTime < mBackManUITime)
            {
                if (!mShowBack)
                {
                    UIManager.Inst.OpenUI((int)UINum.UI009_BusyLoading);
                    mShowBack = true;
                }
            }
            else if (mTime >= mBackManUITime)
            {
                mTime = 0;
                GSocket.ProtocalFlag = false;
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24035]);
                Singleton<LoginManager>.Inst.LoginFlag = false;
                UIManager.Inst.ReturnToLogoin();
                Singleton<LoginManager>.Inst.OffLine();
            }
        }

        if (!GSocket.ProtocalFlag)
        {
            ReSetTime();
        }
    }

    override public string ResName
    {
        get
        {
            return "SocketCheckSys";
        }
    }
}
