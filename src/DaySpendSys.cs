/*
 * Drives the daily-spend panel of the celebration UI from the eActType.DAY_GET activity record.
 * The record's Value entries are used as dynamic-flag and flag IDs for spend, reward item, reward
 * count and claim state, and as the spend target. InitUI asks the server for reward data when a
 * reward flag check fails. ReFreShUI then subscribes to the CDTimeSys countdown and runs SetUI,
 * which fills mReward, mDaySpend and mDayMoney; the progress bar, buttons and item preview read
 * those fields afterwards. When the countdown expires the request-and-refresh cycle repeats, and
 * CloseUI or a switch to another activity drops the subscription.
 */
using WelbeTec.DesignPattern;
using System;
using UnityEngine;

public class DaySpendSys : Singleton<DaySpendSys>
{
    private UI107_Celebration mCeleUI;
    /// <summary>
    /// Channels are given on a 0–255 scale and divided by 255 to get Unity's 0–1 color range; SetUI
    /// applies this to the bar front.
    /// </summary>
    Color BAR_COLOR = new Color(255, 160, 100, 255) / 255;

    /// <summary>
    /// Subscription to CDTimeSys.DaySpendCD; UpdateDaySpendCDTime treats the delivered float as
    /// seconds left, with a negative value meaning the countdown has expired.
    /// </summary>
    private Observer<float> mDaySpendOB = new Observer<float>();
    private ushort mReward;         //獎勵
    private ushort mRewardNum;      //獎勵數量 
    /// <summary>
    /// mDaySpend is the player's current total from the COST_PRICE_ID dynamic flag; mDayMoney is
    /// the target from the COST entry.
    /// </summary>
    private uint mDaySpend;         //玩家花費 
    private uint mDayMoney;

    //取得UI元件
    private UI107_Celebration GetCeleUI()
    {
        // Resolved lazily from UIManager and cached; if the cast gives null, the lookup runs again
        // on the next call.
        if (mCeleUI == null)
        {
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((ushort)eUIName.UI107_Celebration) as UI107_Celebration;
        }
        return mCeleUI;
    }

    //開啟IU 重整 -送封包每天跨日後更新玩家 DynamicFlag
    public void InitUI()
    {
        sActivityData tActData = GetActData();
        // A request is sent when CheckDynamicFlag fails for either the reward-ID or the count-ID
        // flag; the refresh runs either way, using whatever flag values are held now.
        if (!Singleton<GPlayerData>.Inst.CheckDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.REWARD_ID]) ||
           !Singleton<GPlayerData>.Inst.CheckDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.COUNT_ID]))
        {
            SendMsgGetRewardItem();
        }
        //重整ＵＩ
        ReFreShUI();
    }
    //刷新UI
    public void UpdateUI()
    {
        ReFreShUI();
    }
    //重整UI
    private void ReFreShUI()
    {
        // Subscribing first lets the next tick fill the countdown label that SetUI clears.
        DaySpendCDSubscribe(MonoSingleton<CDTimeSys>.Inst);
        SetUI();
    }

    //設定UI
    public void SetUI()
    {
        sActivityData tActData = GetActData();

        sDynamicFlag mDaySpendFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.COST_PRICE_ID]);    //消費
        sDynamicFlag tRwardFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.REWARD_ID]);       //獎勵
        sDynamicFlag tRwardNumFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.COUNT_ID]);

        mDayMoney = tActData.Value[(int)DaySpendSYSData.COST];
        mDaySpend = mDaySpendFlag.Status;

        mReward = tRwardFlag.Status;
        // Only stackable rewards take their count from the COUNT_ID flag; items with MaxStack 1
        // always show 1.
        if (CheckRewardStack(mReward))
        {
            mRewardNum = tRwardNumFlag.Status;
        }
        else
        {
            mRewardNum = 1;
        }

        sItemType mRewardItem = Singleton<GData>.Inst.GetItemData(mReward);

        // When set, this flag disables the claim button in SetBtnState; GetState reads the same
        // flag.
        bool tPriceFlag = Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)tActData.Value[(int)DaySpendSYSData.REWARD_PRINCE_FLAG_ID]);
        bool tIsEnoughToGetReward = CheckDaySpend(mDaySpendFlag);

        // A name text containing "+" is used as a format string with the value of the third
        // AddAttrAy entry, so such items need at least three entries; the count is appended in
        // both branches.
        if (Singleton<GTextConst>.Inst[mRewardItem.NameNo].IndexOf("+") != -1)
        {
            GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R11_ITEM_NAME, string.Format(Singleton<GTextConst>.Inst[mRewardItem.NameNo], mRewardItem.AddAttrAy[2].Value.ToString()) + mRewardNum.ToString());
        }
        else
        {
            GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R11_ITEM_NAME, Singleton<GTextConst>.Inst[mRewardItem.NameNo] + mRewardNum.ToString());
        }
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R11_COUNT, string.Empty);
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R11_SPEND, mDaySpend.ToString());
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R11_RANGE, string.Format("{0}/{1}", mDaySpend, mDayMoney));
        GetCeleUI().SetIteBtnSpr(UI107_Celebration.WIDGET.R11_ITEM_BTN, tRwardFlag.Status);
        GetCeleUI().SetItemBtnFun(UI107_Celebration.WIDGET.R11_ITEM_BTN, ShowItemInfo);
        //進度條 前面長方塊顏色          
        GetCeleUI().SetSpriteColor(UI107_Celebration.WIDGET.R11_BAR_FRONT, BAR_COLOR);
        //進度條 後面 翻轉
        GetCeleUI().SetSpriteRotate(UI107_Celebration.WIDGET.R11_BAR_BACK, new Vector3(0, 0, 180));

        // Reads mDaySpend and mDayMoney, so it must come after they are set above.
        SetPercentBar();

        SetBtnState(tIsEnoughToGetReward, tPriceFlag);
    }

    //關閉
    public void CloseUI()
    {
        DaySpendCDUnsubscribe();
    }

    //設定按鈕
    private void SetBtnState(bool isEnough, bool price)
    {
        // Reset to focused and clickable first, because only the price branch below disables the
        // button again.
        GetCeleUI().SetBtnFocus(UI107_Celebration.WIDGET.R11_BTN, true);
        GetCeleUI().SetBtnColliderActive(UI107_Celebration.WIDGET.R11_BTN, true);

        // Below target the button opens payment via DoSpend; at or above target it claims via
        // DoGetReward, unless the price flag disables it.
        if (!isEnough)
        {
            GetCeleUI().SetBtnLabel(UI107_Celebration.WIDGET.R11_BTN, Singleton<GTextConst>.Inst[26673]);
            GetCeleUI().SetBtnFun(UI107_Celebration.WIDGET.R11_BTN, DoSpend);
        }
        else
        {
            GetCeleUI().SetBtnLabel(UI107_Celebration.WIDGET.R11_BTN, Singleton<GTextConst>.Inst[24102]);
            GetCeleUI().SetBtnFun(UI107_Celebration.WIDGET.R11_BTN, DoGetReward);

            if (price)
            {
                GetCeleUI().SetBtnFocus(UI107_Celebration.WIDGET.R11_BTN, false);
                GetCeleUI().SetBtnColliderActive(UI107_Celebration.WIDGET.R11_BTN, false);
                GetCeleUI().SetBtnLabel(UI107_Celebration.WIDGET.R11_BTN, Singleton<GTextConst>.Inst[20003]);
            }
        }
    }

    //設定進度
    private void SetPercentBar()
    {
        // Example: 300 of 1000 gives a 0.3 fill, and 1500 of 1000 clamps to 1. If mDayMoney is 0,
        // a positive spend divides to infinity and fills fully, while a spend of 0 gives NaN,
        // which fails both tests and fills 0.
        float tPercent = (float)mDaySpend / (float)mDayMoney;

        if (tPercent < 1 && tPercent > 0)
        {
            GetCeleUI().SetSpriteFill(UI107_Celebration.WIDGET.R11_BAR_FRONT, tPercent, UISprite.FillDirection.Horizontal);
        }
        else if (tPercent >= 1)
        {
            GetCeleUI().SetSpriteFill(UI107_Celebration.WIDGET.R11_BAR_FRONT, 1, UISprite.FillDirection.Horizontal);
        }
        else
        {
            GetCeleUI().SetSpriteFill(UI107_Celebration.WIDGET.R11_BAR_FRONT, 0, UISprite.FillDirection.Horizontal);
        }
    }

    #region --按鈕觸發--
    //前往付費
    public void DoSpend(GameObject obj)
    {
        Singleton<VIPSys>.Inst.OpenSavePoint();
    }
    //領取獎勵
    public void DoGetReward(GameObject obj)
    {
        // A full bag stops the claim with a message, and nothing is sent.
        if (Singleton<GPlayerData>.Inst.CheckBagIsFull())  //背包已滿
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26392]);
            return;
        }
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(5);

        GSocket.SendMsg(15, 17);
    }
    private void ShowItemInfo(GameObject obj)
    {
        sItemType tItemType = new sItemType(true);
        tItemType = Singleton<GData>.Inst.GetItemData(mReward);
        if (tItemType.Kind == (byte)eItemKind.BAG_LIGHT)
        {
            return;
        }
        Singleton<HintSys>.Inst.OpenPreviewBoxHint(tItemType);
    }
    #endregion

    #region --取用判斷--
    //檢查花費是否足夠
    private bool CheckDaySpend(sDynamicFlag aySpendFlag)
    {
        bool isEnough = false;

        // Reaching the target exactly counts as enough.
        if (aySpendFlag.Status >= mDayMoney)
        {
            isEnough = true;
        }
        return isEnough;
    }

    //檢查獎勵物品是否可以堆疊
    private bool CheckRewardStack(ushort rewardItem)
    {
        //檢查獎勵堆疊數
        sItemType tItemType = new sItemType(true);
        tItemType = Singleton<GData>.Inst.GetItemData(rewardItem);

        // Any MaxStack other than 1, including 0, counts as stackable.
        if (tItemType.MaxStack == 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    #endregion

    #region --RedSprite--
    //檢查累積消費領獎
    public CelebrationSys.CelState GetState()
    {
        // 檢查活動狀態
        sActivityData tActData = GetActData();
        // Without values the activity is off, and the flag lookup below would otherwise index a
        // null array.
        if (tActData.Value == null)
        {
            return CelebrationSys.CelState.DISABLE;
        }
        // 檢查點獎宏是否有領過
        bool tIsGetReward = Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)tActData.Value[(int)DaySpendSYSData.REWARD_PRINCE_FLAG_ID]);
        // An unset flag yields ACTIVE_POINT whatever the spend; once the flag is set the state is
        // PASSIVE.
        if (!tIsGetReward)
        {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        return CelebrationSys.CelState.PASSIVE;
    }
    #endregion

    #region --活動資訊--
    //取得活動資訊
    public sActivityData GetActData()
    {
        sActivityData tActData = Singleton<GData>.Inst.GetActData((byte)eActType.DAY_GET);
        return tActData;
    }

    //送封包向logic server 要當日時間 與玩家獎勵資訊
    public void SendMsgGetRewardItem()
    {
        // Called from InitUI and from the expired countdown; it pushes two bytes, while
        // DoGetReward pushes one and sends with code 17.
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(5);
        TPacket.PushByte(1);
        GSocket.SendMsg(15, 16);
    }
    #endregion

    #region --倒數計時--
    //取得廚設時間
    public TDateTime GetCDTime()
    {
        System.DateTime tDateTime = Singleton<GData>.Inst.ServerDateTime;

        // Gives the next 06:00 by server time: at 05:30 that is 06:00 the same day; at 06:00 or
        // later it is 06:00 the next day.
        DateTime launch = new DateTime(tDateTime.Year, tDateTime.Month, tDateTime.Day, 06, 00, 00);
        if (tDateTime.Hour >= 6)
        {
            launch = launch.AddDays(1);
        }

        return new TDateTime(launch);
    }

    //累積消費--更新===========================
    private void UpdateDaySpendCDTime(float oValue)
    {
        // A value of zero or more is shown through TimeSpan.FromSeconds, so 3725 becomes 01:02:05
        // inside the format text.
        if (oValue >= 0)
        {
            GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R11_COUNT, string.Format(Singleton<GTextConst>.Inst[26502], TimeSpan.FromSeconds(oValue)));  //還剩XX分XX秒後刷新累積消費
        }
        else
        {
            //時間歸零時 AND 如果時間小於時間值時  重新呼叫活動資訊
            sActivityData tActData = GetActData();
            // On expiry the same flag check as in InitUI runs, then ReFreShUI subscribes again and
            // redraws.
            if (!Singleton<GPlayerData>.Inst.CheckDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.REWARD_ID]) ||
                !Singleton<GPlayerData>.Inst.CheckDynamicFlag((ushort)tActData.Value[(int)DaySpendSYSData.COUNT_ID]))
            {
                SendMsgGetRewardItem();
            }
            ReFreShUI();
        }
    }

    private void OnNextDaySpend(float oValue)
    {
        //UI顯示其他活動時取消訂閱CD時間
        UI107_Celebration tCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((ushort)eUIName.UI107_Celebration) as UI107_Celebration;
        // The subscription is dropped only when the celebration UI is visible and showing another
        // activity; while that UI is hidden, ticks still update it.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((ushort)eUIName.UI107_Celebration) && tCeleUI.GetNowCelID != (byte)eCelebration.DAYSPEND)
        {
            DaySpendCDUnsubscribe();
            return;
        }
        UpdateDaySpendCDTime(oValue);
    }
    #endregion

    #region --Subject--
    public void DaySpendCDSubscribe(CDTimeSys t)
    {
        // ReFreShUI calls this on every refresh.
        mDaySpendOB.Subscribe(t.DaySpendCD, OnNextDaySpend);
    }

    public void DaySpendCDUnsubscribe()
    {
        mDaySpendOB.Unsubscribe();
    }
    #endregion
}
