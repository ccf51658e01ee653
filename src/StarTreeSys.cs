/*
 * Runs the prayer tower panel of UI107_Celebration. InitStarTreeUI binds BTN_02 to DoPrayer and
 * fills the labels, and GetState reloads the remaining free count from VIP data. DoPrayer sends
 * type 1 on message 4/27 while free uses remain and type 2 otherwise, and bIsDown blocks another
 * prayer until DoParyerFree or DoParyerGold re-enables it. mConsume holds the number of the next
 * paid prayer and sets the gold price in LABEL_10; the silver price depends only on player level.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

///<summary>
/// 慶典 祝禱之塔 策划端
///</summary>
public class StarTreeSys : Singleton<StarTreeSys>
{
    private const uint GOLD_CARDINAL = 1u;
    private const uint SLIVER_CARDINAL = 10000u;
    private const double DIVISOR = 2d;

    /// <summary>
    /// Number of the next gold prayer, which is the used count plus one, capped at 24 by
    /// DoParyerGold.
    /// </summary>
    private double mConsume = 0;
    private byte mVipConut = 0;
    private byte mVipMaxCount = 0;

    private UI107_Celebration mCeleUI;

    /// <summary>
    /// False while a prayer awaits handling, and DoPrayer sends nothing until it is set back to
    /// true.
    /// </summary>
    private bool bIsDown = true;
    /// <summary>
    /// True if free uses remained at the last GetState; it lets ShowSpendGoldMoney refresh the
    /// buttons once the free count reaches zero.
    /// </summary>
    private bool bUpData = true;

    public StarTreeSys ()
    {

    }

    public bool IsDown
    {
        get { return bIsDown; }
        set { bIsDown = value; }
    }

    private UI107_Celebration GetCeleUI()
    {
        if(mCeleUI == null)
        {
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI107_Celebration) as UI107_Celebration;
        }
        return mCeleUI;
    }

    /// <summary>
    /// 祈禱
    /// </summary>
    private void DoPrayer(GameObject obj)
    {
		// Any outstanding protocol request blocks the prayer.
		if(GSocket.ProtocalFlag)
			return;
        if(mVipConut > 0 && bIsDown)
        {
            TPacket.PushByte(1);
            GSocket.SendMsg(4, 27);
            bIsDown = false;
        }
        else if(mVipConut == 0 && bIsDown)
        {
            TPacket.PushByte(2);
            GSocket.SendMsg(4, 27);
            bIsDown = false;
        }

		GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// 更新資料
    /// </summary>
    private void UpdateInfo()
    {
        // Dividing the components by 255 gives about (1, 0.58, 0.13, 1).
        Color sliverColor = new Color(255, 148, 34, 255) / 255f;
        GetConsum();
        
        GetCeleUI().SetLabelColor((int)CelebrationSys.Label.LABEL_20, sliverColor);
        GetCeleUI().SetLabelColor((int)CelebrationSys.Label.LABEL_21, sliverColor);
        GetCeleUI().SetLabelStr((int)CelebrationSys.Label.LABEL_30, 
            string.Format(GTextConst.Inst[(uint)TextConstID.ID22494],mVipConut,mVipMaxCount));
        ShowSpendGoldMoney();
		ShowSpendSilverMoney();
    }
    private void GetConsum()
    {
        mConsume = GPlayerData.Inst.GetMoneyUse(); //可使用金錢祝禱次數
        // Plus one, so the price shown is for the next prayer.
        mConsume++;
    }
    private void GetVipCount()
    {
        mVipMaxCount = (byte)GData.Inst.GetVIPData((byte)Kind.KTREE);
        // Remaining free uses equal the VIP maximum minus the uses already made.
        mVipConut = (byte)(mVipMaxCount - GPlayerData.Inst.GetFreeUse());
    }
    /// <summary>
    /// 更新祝禱計算
    /// </summary>
    public void DoParyerFree(uint money)
    {
        // The count is decremented locally, and the label shows remaining over maximum.
        mVipConut--;
        GetCeleUI().SetLabelStr((int)CelebrationSys.Label.LABEL_30,
           string.Format(GTextConst.Inst[(uint)TextConstID.ID22494],mVipConut,mVipMaxCount));

        GMessage.Inst.ShowCentralMsg(string.Format(
			GTextConst.Inst[(uint)TextConstID.ID26012],
            (GTextConst.Inst[(uint)TextConstID.ID26011] + GTextConst.Inst[(uint)TextConstID.ID28001]),
            money));

        ShowSpendGoldMoney();
        bIsDown = true;
    }
    public void DoParyerGold(uint money)
    {
        if(mConsume < 24)
        {
            mConsume++;
        }
        else
        {
            mConsume = 24;
        }
		
		GMessage.Inst.ShowCentralMsg(string.Format(
			GTextConst.Inst[(uint)TextConstID.ID26012],
			(GTextConst.Inst[(uint)TextConstID.ID26011] + GTextConst.Inst[(uint)TextConstID.ID28001]),
			money));
		
		ShowSpendGoldMoney();
        bIsDown = true;
    }
	/// <summary>
	/// 初始化星樹界面
	/// </summary>
	public void InitStarTreeUI()
	{
		GetCeleUI().SetBtnFun((int)CelebrationSys.Button.BTN_02,new UI107_Celebration.ButtonFunction(DoPrayer),(int)CelebrationSys.Button.BTN_02);
		UpdateInfo();
	}
	/// <summary>
	/// 使用次數
	/// </summary>
	public CelebrationSys.CelState GetState()
	{
		GetVipCount();
		if(mVipConut != 0) {
            bUpData = true;
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        else {
            bUpData = false;
            return CelebrationSys.CelState.PASSIVE;
        }
	}
	/// <summary>
	/// 公式GOLD_CARDINAL+CONSUM*(CONSUM/DIVISOR)+GOLD_CARDINAL*CONSUM
	/// </summary>
	private uint SpendGoldMoney()
	{
		uint money = 0;
        if(mConsume < 24)
        {
            // The price of prayer c is 1 + c·c/2 + c: c=4 costs 1+8+4 = 13, and c=23 costs 288.5,
            // truncated to 288; from 24 on the price is a flat 300.
            float cost = (float)(GOLD_CARDINAL + mConsume * (mConsume / DIVISOR) + GOLD_CARDINAL * mConsume);
            money = (uint)cost;
        }
        else
        {
            money = 300;
        }

		return money;
	}
	/// <summary>
	/// 花費金錢
	/// </summary>
	private void ShowSpendGoldMoney()
	{
		// While free uses remain, the gold cost is shown as 0.
		if(mVipConut == 0) {
            if(bUpData)
            {
                CelebrationSys.Inst.UpdateUIBtn();
            }
            GetCeleUI().SetLabelStr((int)CelebrationSys.Label.LABEL_10, SpendGoldMoney().ToString());
        }
        else {
            GetCeleUI().SetLabelStr((int)CelebrationSys.Label.LABEL_10, "0");
        }
    }
	/// <summary>
    /// 銀幣 公式：10000+玩家等級的平方*100+玩家等級*2000
    /// </summary>
    private uint SpendSilverMoney()
    {
		//玩家等級
		uint playerLv = GPlayerData.Inst.GetLevel().Lv;
        // Costs 10000 + lv²·100 + lv·2000, so level 10 costs 10000+10000+20000 = 40000.
        return (uint)(SLIVER_CARDINAL + Math.Pow(playerLv, 2) * 100 + playerLv * 2000u);
    }
	private void ShowSpendSilverMoney()
	{
        GetCeleUI().SetLabelStr((int)CelebrationSys.Label.LABEL_11,SpendSilverMoney().ToString());
	}
}
