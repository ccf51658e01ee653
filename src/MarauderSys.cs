/*
 * Drives the marauder mode: it requests rivals for a chosen color, starts or repeats a fight
 * against one of them, sends defend requests and keeps a cooldown label current. GetRiver,
 * SendDefendMsg and Fight are skipped while GSocket.ProtocalFlag is set, and every send path sets
 * that flag. The chosen color, rival list and selection persist between calls, so FigntAgain can
 * resend the last fight.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class MarauderSys : Singleton<MarauderSys> {

    public readonly byte VIP_KIND = 18;
    public readonly int COLOR_KIND = 3;
    public readonly int FILTER_COUNT = 6;
    public readonly int RIVAL_COUNT = 3;
    public readonly int MAX_COLOR = 5;
    public readonly string ZERO_TIME = "00:00";

    #region Data
    private sMarauderRival mRival;
    private uint mCurrentManID;
    private int mCurrentSelect = -1;
    /// <summary>
    /// Color used for rival requests and fight packets; valid values are 2 to 5, and Fight sends
    /// nothing outside that range.
    /// </summary>
    private byte mCurrentColor = 3;   // NOTICE default
    private bool mIsFight;
    private string mNPCName = string.Empty;    // NOTICE protocol version
    /// <summary>
    /// Rival number of the last fight sent; FigntAgain reuses it when positive and otherwise reads
    /// the number at mCurrentSelect.
    /// </summary>
    private int mNPCNo = -1;    // NOTICE protocol version
    #endregion
    
    #region UI Data
    private UIBtnMsg mDefendBtn;
    private UILabel mCDLab;
    #endregion

    #region Observer
    private Observer<float> mDefendCDObserver = new Observer<float>();
    #endregion

    #region Data-method
    public void OpenUI() {
        MonoSingleton<UIManager>.Inst.NextPage((int)UIPageIndex.UI109);
    }

    public void GetRiver(byte color) {
        // Only colors 2 to 5 are accepted; the color is stored after the flag check, so a skipped
        // request keeps the previous color.
        if (color < 2 || color > 5) {
            D.error("color kind out of range.");
            return;
        }

        if (GSocket.ProtocalFlag) {
            return;
        }
        mCurrentColor = color;

        TPacket.PushByte(color);
        GSocket.SendMsg(7, 1);
        GSocket.ProtocalFlag = true;
    }

    public void SendDefendMsg() {
        if (GSocket.ProtocalFlag) {
            return;
        }

        GSocket.SendMsg(7, 3);
        GSocket.ProtocalFlag = true;
    }
    
    public void Fight(int index) {
        if (mCurrentColor < 2 || mCurrentColor > 5) {
            return;
        }

        if (GSocket.ProtocalFlag) {
            return;
        }

        // The rival window is closed and IsFight and CurrentManID are set before sending, because
        // SendFgihtMsg writes CurrentManID into the packet.
        MonoSingleton<UIManager>.Inst.CloseUI((int)UIPageIndex.UI110);
        this.IsFight = true;        
        this.CurrentManID = mRival.RivalData[index].Info.ManID;
        SendFgihtMsg(index);
        // Saved after sending so that FigntAgain can fall back to this slot.
        mCurrentSelect = index;
    }

    /// <summary>
    /// 資料同步有Timming的問題 naming:syncName
    /// </summary>
    private void SetRivalName() {
        // CurrentManID is unsigned, so this means zero; BattleSys then receives NPCName with zero
        // values.
        if (this.CurrentManID <= 0) {
            MonoSingleton<BattleSys>.Inst.SetRivalInfo(this.NPCName,0,0);
        }

        // Set after every fight send, so other requests stay blocked until the flag is cleared.
        GSocket.ProtocalFlag = true;
    }

    public void FigntAgain() {
        TPacket.PushByte(mCurrentColor);

        // Example: after SendFgihtMsg for a slot whose number is 7, mNPCNo is 7 and that number is
        // resent.
        if (mNPCNo > 0) {
            TPacket.PushByte((byte)mNPCNo);
        } else {
            TPacket.PushByte(Rival.No[mCurrentSelect]);
        }

        TPacket.PushDWord(this.CurrentManID);
        GSocket.SendMsg(7, 2);
        SetRivalName();
    }

    private void SendFgihtMsg(int index) {
        // Packet layout: color byte, rival number byte, then the man id as a dword.
        TPacket.PushByte(mCurrentColor);

        mNPCNo = Rival.No[index];

        TPacket.PushByte(Rival.No[index]);
        TPacket.PushDWord(this.CurrentManID);
        GSocket.SendMsg(7, 2);
        SetRivalName();
    }
    #endregion

    #region UI-method
    /// <summary>
    /// 右邊GetName的Callback
    /// </summary>
    /// <param name="rival"></param>
    public void OpenRivalUI(sMarauderRival rival) {

        Inst.Rival =  rival;

        // NextPage when the window is closed, OpenUI when it is already shown.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)UIPageIndex.UI110)) {
            MonoSingleton<UIManager>.Inst.NextPage((int)UIPageIndex.UI110);
        } else {
            MonoSingleton<UIManager>.Inst.OpenUI((int)UIPageIndex.UI110);
        }
       
        //開啟人物對話
        if (!GPlayerData.Inst.CheckFlagAy((int)eFlagAy.MARAUDER_MAN_PULSE)) {
            // The character dialogue opens until the pulse flag has been set.
            MonoSingleton<UIManager>.Inst.OpenUI((int)UIPageIndex.UI070);
        }
    }

    /// <summary>
    /// 得name>last_name>middle_name
    /// </summary>
    /// <returns></returns>
    public string GetRandomName() {
        // The int form of Random.Range excludes the upper bound, so every draw picks a valid
        // entry. The first name and each middle part come from separately drawn entries. With
        // probability 0.7 a second middle part is added, giving two or three pieces.
        string name = string.Empty;
        int randomNameArray = GData.Inst.RandomNameAy.Length;
        var myData = GData.Inst.RandomNameAy;
        name = myData[Random.Range(0, randomNameArray)].FirstName;
        name += myData[Random.Range(0, randomNameArray)].MaleMiddleName;
        if (Random.value < 0.7f) {
            name += myData[Random.Range(0, randomNameArray)].MaleMiddleName;
        }
        return name;
    }

    private void UpdateCDTime(UILabel l, float oValue) {
        // A missing or destroyed label is skipped through Unity's object truth test.
        if (!l) {
            return;
        }

        string tmp = StringUtil.ShowTimeBySeconds(oValue);
        l.text = string.Format(GTextConst.Inst[TextForMat.UIMSG_MARAUDER_TIME], tmp);

        // At zero or below, the countdown text is replaced by the defend label.
        if (oValue <= 0) {
            l.text = GTextConst.Inst[TextForMat.UINAME_DEFEND];
        }        
    }
    #endregion

    #region Observer-method
    public void DefendCDSubscribe(CDTimeSys t) {
        // Each DefendCD value goes to OnNext, which writes it to CDLab.
        mDefendCDObserver.Subscribe(t.DefendCD, OnNext);
    }

    public void DefendCDUnsubscribe() {
        mDefendCDObserver.Unsubscribe();
    }

    private void OnNext(float oValue) {
        this.UpdateCDTime(mCDLab, oValue);
    }
    #endregion

    #region Proterty
    public uint CurrentManID {
        get {
            return mCurrentManID;
        }

        set {
            mCurrentManID = value;
        }
    }

    public bool IsFight {
        get {
            return mIsFight;
        }

        set {
            mIsFight = value;
        }
    }

    public sMarauderRival Rival {
        get {
            return mRival;
        }

        set {
            mRival = value;
        }
    }

    public byte CurrentColor {
        get {
            return mCurrentColor;
        }

        set {
            mCurrentColor = value;
        }
    }

    public string NPCName {
        get {
            return mNPCName;
        }

        set {
            mNPCName = value;
        }
    }

    public UIBtnMsg DefendBtn {
        get {
            return mDefendBtn;
        }

        set {
            mDefendBtn = value;
        }
    }

    public UILabel CDLab {
        get {
            return mCDLab;
        }

        set {
            mCDLab = value;
        }
    }
    #endregion
}
