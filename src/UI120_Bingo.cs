/*
 * Runs a two-page screen: a tribute page where the player picks bag items to donate, and a bingo
 * page where a highlight steps around a ring of positions that wraps at 16 and stops on prize
 * cells. On the tribute page, donation picks are queued in BingoSys and a progress bar is redrawn
 * from its total. On the bingo page, button handlers send spin requests through GSocket, and an
 * outside caller passes the target prize values to SetBingoStart. SetBingoStart starts a state
 * machine that Update advances one cell per timed step: slow start, full speed, then a slowdown
 * onto the end cell. The shuffled cell layout in mReRandomDishAy is read by GetEndPoint, ResetDish
 * and DoShowPrize, so RefreshDish must have run before a spin or prize lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class UI120_Bingo : BaseUI
{
    #region define

    /// <summary>
    /// Number of visible donation slots; OnLoadComplete also uses it to build the slot paths G01 to
    /// G06 and size mDragUnit.
    /// </summary>
    private const int DRAG_UNIT_NUM = 6; //拖拽欄數
    /// <summary>
    /// AddDataKind cycles the shown item kind through 0, 1, 2 and back to 0.
    /// </summary>
    private const int DATA_KIND_NUM = 3; //資料種類數
    /// <summary>
    /// Cells the slow start phase covers before switching to full speed, e.g. start 3 gives a
    /// change point of 8.
    /// </summary>
    private const int START_SP = 5;
    /// <summary>
    /// Cells before the end cell where the final slowdown begins, e.g. end 2 gives a change point
    /// of TransPoint(-3) = 13.
    /// </summary>
    private const int END_SP = 5;
    /// <summary>
    /// Delay in seconds before the first step of a spin; FIRST_TIME_SP is subtracted from it after
    /// each start-phase step.
    /// </summary>
    private const float START_TIME_SP = 0.8f;
    /// <summary>
    /// Fixed step delay at full speed and in the multi-result rounds.
    /// </summary>
    private const float MAX_TIME_SP = 0.05f;
    private const float FIRST_TIME_SP = 0.1f;
    /// <summary>
    /// Added to the delay after each step of the last round, so the highlight visibly decelerates.
    /// </summary>
    private const float LAST_TIME_SP = 0.2f;
    /// <summary>
    /// Seconds the final cell stays lit before ShowPrize runs, also reused as the pause between
    /// multi results.
    /// </summary>
    private const float WAIT_SHOW_PRIZE = 1f;
    /// <summary>
    /// Sprite shown on every cell by LoginResetUI before a dish is known.
    /// </summary>
    private const string FIRST_PIC = "item00042";

    /// <summary>
    /// Widgets of one donation slot; the setters write straight into the widgets, and they are
    /// reached through mDragUnit[i], which updates the array element in place.
    /// </summary>
    public struct DragUnit
    {
        public UILabel mName;
        public UILabel mValue;
        public UILabel mNum;
        public UISprite mIcon;
        public UISprite mColor;
        public UIBtnMsg mBtn;
        public byte     mDishID;

        public string Name
        {
            set
            {
                mName.text = value;
            }
        }

        public BagSys.BagData Value
        {
            set
            {
                // Text is written only for ShowKind 3 and above; for lower kinds the value label
                // is left untouched.
                var itemData = value;
                if (itemData.ItemData.ShowKind >= 3)
                {
                    // Kind index is ShowKind minus 3, e.g. ShowKind 4 shows kind 1; AddAttrAy
                    // needs at least three entries for the index 2 read below.
                    string showName = BingoSys.Inst.GetKindStr((byte)(itemData.ItemData.ShowKind - 3));	
                    mValue.text = string.Format(GTextConst.Inst[26632], showName, itemData.ItemData.AddAttrAy[2].Value);
                }
            }
        }

        public int Num
        {
            set
            {
                mNum.text = value.ToString();
            }
        }

        public string Icon
        {
            set
            {
                mIcon.spriteName = value;
            }
        }

        public Color AptColor
        {
            set
            {
                mColor.color = value;
            }
        }
    }

    /// <summary>
    /// One ring cell; mLock marks the moving highlight and mLight marks a landed result, each
    /// mirrored by a bool so the state can be read back.
    /// </summary>
    public struct BingoUnit
    {
        public GameObject Obj;
        public UILabel    mName;
        public UISprite   mIcon;
        public UISprite   mApt;
        public GameObject mLock;
        public GameObject mLight;
        public bool       mIsChoose;
        public bool       mIsLight;

        /// <summary>
        /// The bool and mLock's active state change together; since this is a struct, the change
        /// only persists when set through the mBingoUnit array element.
        /// </summary>
        public bool IsChoose
        {
            get 
            { 
                return mIsChoose; 
            }
            set
            {
                mIsChoose = value;
                if (value)
                {
                    mLock.SetActive(true);
                }
                else
                {
                    mLock.SetActive(false);
                }
            }
        }

        public bool IsLight
        {
            get 
            {  
                return mIsLight; 
            }
            set
            {
                mIsLight = value;
                if (value)
                {
                    mLight.SetActive(true);
                }
                else
                {
                    mLight.SetActive(false);
                }
            }
        }
    }
    #endregion

    #region enum

    public enum State
    {
        Tribute,
        Bingo,
    }

    /// <summary>
    /// A spin flows StartRound, MaxSpeed, LastRound, then either WaitingShowPrize or, with extra
    /// targets, alternating MultiWait and MultiRound, ending in Stop.
    /// </summary>
    public enum BingoState
    {
        Stop,
        StartRound,
        MaxSpeed,
        LastRound,
        MultiRound,
        MultiWait,
        WaitingShowPrize,
    }
    #endregion


    #region var

    /// <summary>
    /// Cell numbers are 1-based (1 to 16); array indexes into mBingoUnit are the cell number minus
    /// one.
    /// </summary>
    private byte mStartPoint = 1;
    private byte mEndPoint = 1;
    /// <summary>
    /// Extra target prize values for a multi spin, consumed front first; each is turned into a cell
    /// by GetEndPoint only when its turn comes.
    /// </summary>
    private List<byte> mMutileEndPoint = new List<byte>();
    
    private GameObject mTributeUI;
    private GameObject mBingoUI;
    private UILabel mGoldMoneyLab;

    private DragPanelManager mDragMgr;
    private DragUnit[] mDragUnit;
    private State mState = State.Tribute;
    private byte mDataKind = 0;
    private UIBtnMsg mChangeKindBtn;
    private UISprite mExpBar;
    private UILabel mExpLab;
    private UILabel mItemNumLab;

    private BingoUnit[] mBingoUnit;
    /// <summary>
    /// Seconds left before the next step; Update counts it down by frame time and acts when it
    /// reaches zero or below.
    /// </summary>
    private float mStepCount = 0;
    /// <summary>
    /// Full laps still to run at full speed, decremented each time the highlight passes
    /// mStartPoint.
    /// </summary>
    private byte mRoundCount = 0;
    /// <summary>
    /// Cell at which the current phase hands over to the next.
    /// </summary>
    private byte mChangeStatePoint = 0;
    private byte mNowPoint = 0;
    /// <summary>
    /// Last used step delays; the start phase shrinks its value by 0.1 each step and the last round
    /// grows its value by 0.2.
    /// </summary>
    private float mStartRoundSp = 0;
    private float mLastRoundSp = 0;
    private BingoState mBingoState = BingoState.Stop;

    private UIBtnMsg mDoBingoBtn;
    private UIBtnMsg mDoMutileBingoBtn;
    private UIBtnMsg mRefreshDishBtn;
    /// <summary>
    /// Shuffled dish: entry i holds the prize value shown on cell i+1; null until RefreshDish or
    /// ReRandomDish runs.
    /// </summary>
    private byte[] mReRandomDishAy = null;
    private GameObject mNeedGoldObj;
    private UILabel mBingoItemNumLab;
    private UILabel mResultLab;
    /// <summary>
    /// Set from outside by SetIsFirstOpenBingo so the first visit to the bingo page reshuffles the
    /// dish; cleared after that visit.
    /// </summary>
    private bool mIsFirstOpenBingo = false;
    private bool mBigPrizeFlag = false;

    /// <summary>
    /// End cell of the previous spin, used as the next start; 0 means no spin has run yet.
    /// </summary>
    private byte mNextTurnPoint = 0;
    /// <summary>
    /// Hold the chosen bag item and its index while the count dialog is open, since CountAct only
    /// receives the count.
    /// </summary>
    private BagSys.BagData mBagDataTemp;
    private int mIndexTemp;

    #endregion

    #region Handler

    public State UIState
    {
        get
        {
            return mState;
        }
        // Setting the state also switches which of the two page roots is active.
        set
        {
            mState = value;
            ResetUIMode();
        }
    }

    public void ShowTriMsg(byte resultKind)
    {
        // Sum of queued and earlier donation values, reported in whole units of 10000, e.g. 35000
        // gives 3; below 10000 a different message is shown.
        int value = BingoSys.Inst.GetTotalValue() + BingoSys.Inst.GetBeforeBingoValue();
        int valueMillon = value / 10000;
        switch (resultKind)
        {
            case 1:
                if(valueMillon >= 1)
					GMessage.Inst.ShowCentralMsg(string.Format(GTextConst.Inst[26639], valueMillon));
				else
					GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26640]);
                    
                break;
        }
    }

    /// <summary>
    /// Empties the donation queue, reloads bag data for the current kind and redraws the drag list
    /// from its first entry.
    /// </summary>
    public void ClearUIData()
    {
        ClearData();
        BingoSys.Inst.RefreshBagData(mDataKind);
        mDragMgr.InitDataByOne(0);
    }

    private void ResetUIMode()
    {
        switch (UIState)
        {
            case State.Tribute:
                mTributeUI.SetActive(true);
                mBingoUI.SetActive(false);
                break;
            case State.Bingo:
                mTributeUI.SetActive(false);
                mBingoUI.SetActive(true);
                break;
        }
    }

    private byte DataKind
    {
        // The order matters: the kind is stored before RefreshBagData uses it, and the drag list
        // is rebuilt only after the bag data matches the new kind.
        set
        {
            mDataKind = value;
            mChangeKindBtn.Text = BingoSys.Inst.GetKindStr(value);
            BingoSys.Inst.RefreshBagData(mDataKind);
            mDragMgr.InitDataByOne(0);
        }
    }

    /// <summary>
    /// 回主頁
    /// </summary>
    private void ReturnUI()
    {
        // Navigation is blocked while a spin is running, so the state machine is never left
        // mid-animation.
        if (mBingoState != BingoState.Stop)
            return;
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    /// <summary>
    /// 常見問題
    /// </summary>
    private void GoNewHandUI()
    {
        if (mBingoState != BingoState.Stop)
            return;
        MonoSingleton<UIManager>.Inst.OpenLightBook(107, 17);
    }

    /// <summary>
    /// 關閉
    /// </summary>
    private void CloseUI()
    {
        if (mBingoState != BingoState.Stop)
            return;
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    private void ChangePage(GameObject obj)
    {
        // The button's Index, 0 or 1 as set in OnLoadComplete for B04 and B05, selects the page.
        UIBtnMsg btnMsg = obj.GetComponent<UIBtnMsg>();
        if (mBingoState != BingoState.Stop)
            return;

        int uistate = btnMsg.Index;
        ChangePage(uistate);
    }

    /// <summary>
    /// Switches the shown root first, then reports the page to UIManager, then prepares the chosen
    /// page.
    /// </summary>
    private void ChangePage(int index)
    {
        UIState = EnumUtil.ToEnum<State>(index);
        MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(120, new int[] { index });
        switch (UIState)
        {
            case State.Tribute:
                //清空要捐獻的東西
                BingoSys.Inst.ClearList();
                DataKind = 0;
                UpdateBar();
                FreshGoldMoney();
                break;
            case State.Bingo:
                // On the bingo page, the recent-results request is sent, the highlight jumps to
                // the last end cell and the lights are redrawn.
                SendMsgGetResult();
                SetEnd();
                RefreshLight();
                // Reshuffles only on the first visit and only when the player has a bingo coin, so
                // reopening keeps the same layout.
                if (CheckBingoCoin() && mIsFirstOpenBingo)
                {
                    RefreshDish();
                }
                ResetBingoUI();
                mIsFirstOpenBingo = false;
                break;
        }
    }

    /// <summary>
    /// 改變要顯示的東西
    /// </summary>
    private void ChangeDataKind()
    {
        DataKind = AddDataKind(mDataKind);
    }

    /// <summary>
    /// Opens the preview hint for the bingo item itself.
    /// </summary>
    private void ShowItemHint()
    {
        sItemType itemType = GData.Inst.GetItemData(GConst.ID_BingoItem);
        HintSys.Inst.OpenPreviewBoxHint(itemType);
    }

    /// <summary>
    /// Button variant of ClearData that also redraws the drag list from its first entry.
    /// </summary>
    private void ClearData(GameObject obj)
    {
        ClearData();
        mDragMgr.InitDataByOne(0);
    }

    /// <summary>
    /// 清空要捐獻的東西
    /// </summary>
    private void ClearData()
    {
        BingoSys.Inst.ClearList();
        UpdateBar();
    }

    /// <summary>
    /// 送出捐獻
    /// </summary>
    private void DoSendData()
    {
        BingoSys.Inst.SendData();
    }

    /// <summary>
    /// 選擇要獻給公會的物品
    /// </summary>
    private void DoChooseItem(GameObject obj)
    {
        // The button Index holds the bag data index that SetData wrote into the slot.
        UIBtnMsg btnMsg = obj.GetComponent<UIBtnMsg>();
        int index = btnMsg.Index;
        BagSys.BagData bagData = BingoSys.Inst.GetData(index);

        // Remaining count is stack size minus what is already queued, e.g. stack 7 with 3 queued
        // leaves 4, so one is added directly; 5 or more opens a count dialog.
        int temp = bagData.StackNum - BingoSys.Inst.GetSendDataCount(bagData.RealIndex);
        if (temp < 5)
        {
            if (BingoSys.Inst.AddSendItem(bagData, 1))
            {
                SetDragUnitNum(index);
            }
        }
        else
        {
            mBagDataTemp = bagData;
            mIndexTemp = index;
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[26025], CountAct, (uint)temp, 1, 0, 0, null);
			// Returns early because CountAct updates the slot and the bar once the dialog answers.
			return;
        }
        UpdateBar();
    }

    private void CountAct(uint count)
    {
        // Counts above 255 are dropped without adding anything.
        if (count > byte.MaxValue)
            return;

        if (BingoSys.Inst.AddSendItem(mBagDataTemp, (int)count))
        {
            SetDragUnitNum(mIndexTemp);
        }
        UpdateBar();
    }

    /// <summary>
    /// Scans every slot because a bag index may be shown in any slot, or in none after scrolling,
    /// and updates each match to stack size minus queued count.
    /// </summary>
    private void SetDragUnitNum(int index)
    {
        for (int i = 0; i < DRAG_UNIT_NUM; i++)
        {
            if (mDragUnit[i].mBtn.Index == index)
            {
                BagSys.BagData bagData = BingoSys.Inst.GetData(index);
                int temp = BingoSys.Inst.GetSendDataCount(bagData.RealIndex);
                mDragUnit[i].Num = bagData.StackNum - temp;
            }
        }
    }

    /// <summary>
    /// 更新上排資訊
    /// </summary>
    private void UpdateBar()
    {
        // Whole units of 10000 go to the count label and the remainder drives the bar, e.g. 123456
        // gives 12 units, 3456 in the label and a fill of 0.3456.
        int value = BingoSys.Inst.GetTotalValue() + GPlayerData.Inst.GetBingoValue();
        int valueMillon = value / 10000;
        int valueMillonMul = value % 10000;
        float barValue = valueMillonMul / 10000f;
        mExpBar.fillAmount = barValue;
        mExpLab.text = string.Format(GTextConst.Inst[26619], valueMillonMul,10000);
        mItemNumLab.text = string.Format(GTextConst.Inst[26617], valueMillon);
    }

    /// <summary>
    /// 要顯示的東西種類
    /// </summary>
    private byte AddDataKind(byte dataKind)
    {
        // Wraps after the last kind, e.g. 2 becomes 0.
        dataKind++;
        if (dataKind >= DATA_KIND_NUM)
        {
            dataKind = 0;
        }
        return dataKind;
    }

    /// <summary>
    /// 資料連動，UI跟BagData同步
    /// </summary>
    /// <param name="page">第幾頁</param>
    /// <param name="flag">checkBox index</param>
    private bool SetData(int page, int flag)
    {
        bool flag2 = false;
        if (page < 0 || page >= BingoSys.Inst.GetDataCount())
            return false;

        BagSys.BagData bagData = BingoSys.Inst.GetData(page);

        if (bagData.ItemID != 0)
        {
            mDragUnit[flag].Name = GTextConst.Inst[bagData.ItemData.NameNo];
            mDragUnit[flag].Value = bagData;
            mDragUnit[flag].AptColor = GFunction.GetNameAptColor(bagData.ItemData.ColorLv);
            // Storing the bag index on the button lets DoChooseItem and SetDragUnitNum find the
            // entry again.
            mDragUnit[flag].mBtn.Index = page;
            ItemSys.SetItemSprite(mDragUnit[flag].mIcon, bagData.ItemData);
            SetDragUnitNum(page);
            flag2 = true;
        }
        return flag2;
    }

    /// <summary>
    /// Drives the spin one cell at a time; each state counts mStepCount down and then moves or
    /// changes state, so the speed of the highlight comes only from the delays set here.
    /// </summary>
    private void Update()
    {
        if (UIState == State.Bingo)
        {
            switch (mBingoState)
            {
                case BingoState.Stop:
                    break;
                case BingoState.StartRound:
                    if (mStepCount > 0)
                    {
                        mStepCount -= Time.deltaTime;
                    }
                    else
                    {
                        // Delays run 0.8, 0.7, 0.6, 0.5, 0.4 seconds over the START_SP steps, then
                        // the phase switches to 0.05 per step at the change point.
                        MoveStep();
                        if (mNowPoint == mChangeStatePoint)
                        {
                            mStepCount = MAX_TIME_SP;
                            mBingoState = BingoState.MaxSpeed;
                            // Full speed ends five cells before the end cell, wrapped onto the
                            // ring, e.g. end 2 gives 13.
                            mChangeStatePoint = TransPoint(mEndPoint - END_SP);
                        }
                        else
                        {
                            mStepCount = mStartRoundSp - FIRST_TIME_SP;
                            mStartRoundSp = mStepCount;
                        }
                    }
                    break;
                case BingoState.MaxSpeed:
                    if (mStepCount > 0)
                    {
                        mStepCount -= Time.deltaTime;
                    }
                    else
                    {
                        MoveStep();
                        // The slowdown check only starts after the 2 or 3 laps counted past
                        // mStartPoint are used up.
                        if (mRoundCount <= 0)
                        {
                            if (mNowPoint == mChangeStatePoint)
                            {
                                mStepCount = MAX_TIME_SP;
                                mBingoState = BingoState.LastRound;
                                // From here the last round runs until the highlight lands on the
                                // end cell itself.
                                mChangeStatePoint = mEndPoint;
                                mLastRoundSp = MAX_TIME_SP;
                            }
                        }
                        else
                        {
                            if (mNowPoint == mStartPoint)
                            {
                                mRoundCount--;
                            }
                        }

                        // Resets the delay after every full speed step, including the one that
                        // switched to LastRound.
                        mStepCount = MAX_TIME_SP;
                    }
                    break;
                case BingoState.LastRound:
                    if (mStepCount > 0)
                    {
                        mStepCount -= Time.deltaTime;
                    }
                    else
                    {
                        MoveStep();
                        // With END_SP of 5, the delays in this phase are 0.05, 0.25, 0.45, 0.65
                        // and 0.85 seconds before the highlight lands.
                        if (mNowPoint == mEndPoint)
                        {
                            // The cell number is 1-based, so the light is set on array index
                            // mNowPoint - 1.
                            mBingoUnit[mNowPoint - 1].IsLight = true;
                            if (mMutileEndPoint.Count <= 0)
                            {
                                mBingoState = BingoState.WaitingShowPrize;
                                mStepCount = WAIT_SHOW_PRIZE;
                            }
                            else
                            {
                                mBingoState = BingoState.MultiRound;
                                // The next queued prize value becomes the new end cell, then a
                                // short 0.15 second pause runs before the highlight moves on.
                                mEndPoint = GetEndPoint(mMutileEndPoint[0]);
                                mMutileEndPoint.RemoveAt(0);
                                mBingoState = BingoState.MultiWait;
                                mStepCount = 0.15f;
                            }
                            
                        }
                        else
                        {
                            mStepCount = mLastRoundSp + LAST_TIME_SP;
                            mLastRoundSp = mStepCount;
                        }
                    }
                    break;
                case BingoState.MultiRound:
                    if (mStepCount > 0)
                    {
                        mStepCount -= Time.deltaTime;
                    }
                    else
                    {
                        MoveStep();
                        // Each extra result is reached at the fixed full speed step, lit, and
                        // followed by a one second pause while more targets remain.
                        if (mNowPoint == mEndPoint)
                        {
                            mBingoUnit[mNowPoint - 1].IsLight = true;
                            if (mMutileEndPoint.Count > 0)
                            {
                                mEndPoint = GetEndPoint(mMutileEndPoint[0]);
                                mMutileEndPoint.RemoveAt(0);
                                mBingoState = BingoState.MultiWait;
                                mStepCount = WAIT_SHOW_PRIZE;
                            }
                            else
                            {
                                mBingoState = BingoState.WaitingShowPrize;
                                mStepCount = WAIT_SHOW_PRIZE;
                            }
                        }
                        else
                        {
                            mStepCount = MAX_TIME_SP;
                        }
                    }
                    break;
                case BingoState.MultiWait:
                    if (mStepCount > 0)
                    {
                        mStepCount -= Time.deltaTime;
                    }
                    else
                    {
                        // After the pause the highlight resumes stepping toward the current
                        // mEndPoint.
                        mBingoState = BingoState.MultiRound;
                        mStepCount = MAX_TIME_SP;
                    }
                    break;
                case BingoState.WaitingShowPrize:
                    if (mStepCount > 0)
                    {
                        mStepCount -= Time.deltaTime;
                    }
                    else
                    {
                        // After the last light has shown for WAIT_SHOW_PRIZE seconds the prize is
                        // shown; with the big-prize flag set, the results list is requested again
                        // and the flag cleared.
                        ShowPrize();
                        if (mBigPrizeFlag)
                        {
                            //顯示達標提示
                            SendMsgGetResult();
                            SetBigPrizeFlag(false);
                        }
                        mBingoState = BingoState.Stop;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 隨機排列格子
    /// </summary>
    private byte[] RandomDish(byte[] byteAy)
    {
        byte[] tempAy = new byte[byteAy.Length];
        List<byte> randomTable = new List<byte>();
        for (int i = 0; i < byteAy.Length; i++)
        {
            randomTable.Add((byte)(i + 1));
        }

        for (int i = 0; i < byteAy.Length; i++)
        {
            // Picks one of the positions still unused, e.g. with 3 left, Range(0, 3) returns 0, 1
            // or 2.
            int index = UnityEngine.Random.Range(0, randomTable.Count);
            tempAy[i] = byteAy[randomTable[index] - 1];

            randomTable.RemoveAt(index);
        }

        return tempAy;
    }

    public void ReRandomDish(byte[] byteAy)
    {
        mReRandomDishAy = RandomDish(byteAy);
    }

    public void SetBigPrizeFlag(bool flag)
    {
        mBigPrizeFlag = flag;
    }

    /// <summary>
    /// 開始旋轉
    /// </summary>
    public void SetBingoStart(byte target)
    {
        if (mBingoState != BingoState.Stop)
            return;

        CloseAllLight();

        mStepCount = START_TIME_SP;
        mStartRoundSp = mStepCount;
        // Integer Range excludes the upper bound, so the spin makes 2 or 3 full laps.
        mRoundCount = (byte)UnityEngine.Random.Range(2, 4);
        // The first spin starts at cell 1; later spins continue from where the last one stopped.
        if (mNextTurnPoint == 0)
        {
            mStartPoint = 1;
        }
        else
        {
            mStartPoint = mNextTurnPoint;
        }
        mEndPoint = GetEndPoint(target);
        // Remembered so the next spin starts on this cell.
        mNextTurnPoint = mEndPoint;
        mNowPoint = mStartPoint;
        // Slow start covers five cells, wrapped, e.g. start 14 gives 19, which becomes 3.
        mChangeStatePoint = TransPoint(mStartPoint + START_SP);
        mBingoState = BingoState.StartRound;
        // Marks the start cell so the highlight is visible during the first 0.8 second delay.
        SetStepChoose(mNowPoint);
    }

    /// <summary>
    /// 開始旋轉
    /// </summary>
    public void SetBingoStart(byte[] target)
    {
        if (mBingoState != BingoState.Stop)
            return;

        CloseAllLight();

        mStepCount = START_TIME_SP;
        mStartRoundSp = mStepCount;
        mRoundCount = (byte)UnityEngine.Random.Range(2, 4);
        if (mNextTurnPoint == 0)
        {
            mStartPoint = 1;
        }
        else
        {
            mStartPoint = mNextTurnPoint;
        }
        mEndPoint = GetEndPoint(target[0]);
        mNextTurnPoint = mEndPoint;
        mMutileEndPoint.Clear();
        // Later targets start at index 1 and are consumed by LastRound and MultiRound.
        for (int i = 1; i < target.Length; i++)
        {
            mMutileEndPoint.Add(target[i]);
        }
        mNowPoint = mStartPoint;
        mChangeStatePoint = TransPoint(mStartPoint + START_SP);
        mBingoState = BingoState.StartRound;
        SetStepChoose(mNowPoint);
    }

    /// <summary>
    /// 給定結束格子
    /// </summary>
    public byte GetEndPoint(byte targetPrize)
    {
        List<byte> tempAy = new List<byte>();

        for (int i = 0; i < mReRandomDishAy.Length; i++)
        {
            if (mReRandomDishAy[i] == targetPrize)
            {
                tempAy.Add((byte)(i + 1));
            }
        }

        // When the prize sits on several cells one is picked at random, e.g. cells 4 and 11 are
        // each chosen with equal chance.
        int size = UnityEngine.Random.Range(0, tempAy.Count);

        return tempAy[size];
    }

    public void ShowPrize()
    {
        BingoSys.Inst.ShowPrize();
    }

    /// <summary>
    /// 轉換一格，因為格子是圓圈，會繞回一圈，最大只有16格
    /// </summary>
    private byte TransPoint(int step)
    {
        int temp = step;

        if (step > 16)//step大於16
        {
            temp = step % 16;
        }
        else if (step <= 0)//小於等於0
        {
            temp = step + 16;
        }
        return (byte)temp;
    }

    /// <summary>
    /// Advances one cell clockwise, wrapping 16 to 1, and moves the highlight with it.
    /// </summary>
    private void MoveStep()
    {
        mNowPoint = TransPoint(mNowPoint + 1);
        SetStepChoose(mNowPoint);
    }

    /// <summary>
    /// 轉動格子
    /// </summary>
    private void SetStepChoose(int step)
    {
        if (step >= 1 && step <= 16)
        {
            int newPoint = step - 1;
            int lastPoint = TransPoint(step - 1) - 1;

            SetBingoUnitChoose((byte)newPoint, true);
            SetBingoUnitChoose((byte)lastPoint, false);
        }
    }

    private void SetBingoUnitChoose(byte index, bool isChoose)
    {
        mBingoUnit[(int)index].IsChoose = isChoose;
    }

    public void SetAllChooseFalse()
    {
        for (int i = 0; i < mBingoUnit.Length; i++)
        {
            mBingoUnit[i].IsChoose = false;
        }
    }

    /// <summary>
    /// Re-applies each stored flag through its setter, so the lock and light objects match the
    /// flags after the page is shown again.
    /// </summary>
    private void RefreshLight()
    {
        for (int i = 0; i < mBingoUnit.Length; i++)
        {
            mBingoUnit[i].IsChoose = mBingoUnit[i].IsChoose;
            mBingoUnit[i].IsLight = mBingoUnit[i].IsLight;
        }
    }

    /// <summary>
    /// Clears both the landed lights and the moving highlight on every cell.
    /// </summary>
    public void CloseAllLight()
    {
        for (int i = 0; i < mBingoUnit.Length; i++)
        {
            mBingoUnit[i].IsLight = false;
            mBingoUnit[i].IsChoose = false;
        }
    }

    /// <summary>
    /// A full bag stops the request; with a coin the spin request is sent with the bytes 0 and 1,
    /// otherwise the lights are cleared and message 16 is sent instead.
    /// </summary>
    private void DoBingo()
    {
        if (mBingoState != BingoState.Stop)
            return;

        if (GPlayerData.Inst.CheckBagIsFull())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26010]);
            return;
        }

        if (CheckBingoCoin())
        {
            TPacket.PushByte(0);
            TPacket.PushByte(1);
            GSocket.SendMsg(3, 17);
        }
        else 
        {
            CloseAllLight();
            GSocket.SendMsg(3, 16);
        }
    }

    /// <summary>
    /// Needs a coin, space in the bag and at least one bingo item; the count dialog offers at most
    /// 10.
    /// </summary>
    private void DoMiutleBingo()
    {
        if (mBingoState != BingoState.Stop)
            return;

        if (!CheckBingoCoin())
            return;

        if (GPlayerData.Inst.CheckBagIsFull())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26010]);
            return;
        }

        int itemNum = BingoSys.Inst.GetBingoItemNum();

        if (itemNum <= 0)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22199]);
            return;
        }

        if (itemNum >= 10)
        {
            itemNum = 10;
        }
        
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[26025], CountBoxAct, (uint)itemNum, 2, 0, 0, null);
    }

    /// <summary>
    /// Receives the count from the dialog; a count of 1 sends the same packet as a single spin.
    /// </summary>
    private void CountBoxAct(uint count)
    {
        if (count == 1)
        {
            TPacket.PushByte(0);
            TPacket.PushByte(1);
            GSocket.SendMsg(3, 17);
            return;
        }

        // Extra spins cost 10 gold each beyond the first, e.g. 4 spins need 30 gold.
        if (GPlayerData.Inst.GetGoldMoney() < (count - 1) * 10)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
            return;
        }

        TPacket.PushByte(1);
        TPacket.PushByte((byte)count);
        GSocket.SendMsg(3, 17);
    }

    /// <summary>
    /// Collects bingo data entries with a nonzero Idx and ShowKind 1 into a preview list.
    /// </summary>
    private void DoShowBestPrize()
    {
        if (mBingoState != BingoState.Stop)
            return;
        sBingoItemType[] itemAy = new sBingoItemType[16];
        int count = 0;
        for (byte i = 0; i < GData.Inst.GetBingoDataCount(); i++)
        {
            sBingoItemType tempData = GData.Inst.GetBingoData(i);
            if (tempData.Idx != 0 && tempData.ShowKind == 1)
            {
                itemAy[count] = tempData;
                count++;
            }
        }
        ItemSys.Inst.ShowPrizePreview(itemAy);
    }

    /// <summary>
    /// Shows the item hint for the prize on the clicked cell, using the cell index from
    /// OnLoadComplete.
    /// </summary>
    private void DoShowPrize(GameObject obj)
    {
        int index = obj.GetComponent<UIBtnMsg>().Index;
        if (mBingoState != BingoState.Stop)
            return;
        if (mReRandomDishAy == null)
            return;
        byte prize = mReRandomDishAy[index];
        sBingoItemType itemType = GData.Inst.GetBingoData(prize);
        // Items with ids 1 to 8 get no hint.
        if (itemType.ItemID > 0 && itemType.ItemID <=8)
            return;
        sItemType itemDetail = GData.Inst.GetItemData(itemType.ItemID);
        HintSys.Inst.OpenPreviewBoxHint(itemDetail);
    }

    /// <summary>
    /// Asks the server to reshuffle; needs a coin, and gold of at least 50 once more than three
    /// reshuffles have been used.
    /// </summary>
    private void DofreshBingo()
    {
        if (mBingoState != BingoState.Stop)
            return;

        if (!CheckBingoCoin())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26661]);
            return;
        }

        if (GPlayerData.Inst.GetBingoRefreshDishCount() > 3)
        {
            if (GPlayerData.Inst.GetGoldMoney() < 50)
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
                return;
            }
        }
        BingoSys.Inst.DoSendRefresh();
    }

    /// <summary>
    /// Halts the state machine and moves the current cell to the last end cell before redrawing
    /// lights.
    /// </summary>
    private void SetEnd()
    {
        mBingoState = BingoState.Stop;
        mNowPoint = mEndPoint;
        RefreshLight();
    }

    /// <summary>
    /// Redraws every bingo page control from current player data; call after coin, item or refresh
    /// counts change.
    /// </summary>
    public void ResetBingoUI()
    {
        ResetBtnLab();
        ResetGoldObj();
        ResetLab();
        ResetBtnState();
        FreshGoldMoney();
    }

    /// <summary>
    /// Shuffles the player's dish into mReRandomDishAy and redraws the cells from it.
    /// </summary>
    public void RefreshDish()
    {
        ReRandomDish(GPlayerData.Inst.GetBingoDish());
        ResetDish();
    }

    /// <summary>
    /// For each cell, looks up the bingo entry and its item, then sets the icon, rank color and
    /// label.
    /// </summary>
    private void ResetDish()
    {
        byte[] tempDishAy = mReRandomDishAy;
        for (int i = 0; i < BingoSys.BINGO_UNIT_NUM; i++)
        {
            sBingoItemType tempData = GData.Inst.GetBingoData(tempDishAy[i]);
            sItemType itemData = GData.Inst.GetItemData(tempData.ItemID);
            ItemSys.SetItemSprite(mBingoUnit[i].mIcon, itemData);
            mBingoUnit[i].mApt.color = GFunction.GetNameAptColor(itemData.ColorLv);
            // Bingo entries of Kind 1 also get an effect on their cell.
            if (tempData.Kind  == 1)
            {
                PlayEffect(i);
            }
            // Items of Kind 14 show only the amount; others show the item name followed by the
            // amount.
            if (itemData.Kind ==14)
            {
                mBingoUnit[i].mName.text = tempData.ItemNum.ToString();
            }else 
            mBingoUnit[i].mName.text = GTextConst.Inst[itemData.NameNo] + tempData.ItemNum;
        }
    }

    /// <summary>
    /// Takes a pooled effect and parents it to the cell's rank sprite at zero offset and unit
    /// scale.
    /// </summary>
    private void PlayEffect(int index)
    {
       EffectControl ec = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        ec.transform.parent = mBingoUnit[index].mApt.gameObject.transform;
        ec.transform.localPosition = Vector3.zero;
        ec.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Label of the spin button depends on holding a coin; the refresh label gets the remaining
    /// count, e.g. 1 used gives 2, with 3 as the total.
    /// </summary>
    public void ResetBtnLab()
    {
        if (CheckBingoCoin())
        {
            mDoBingoBtn.Text = GTextConst.Inst[26623];
        }
        else
        { 
            mDoBingoBtn.Text = GTextConst.Inst[26629];
        }
        mRefreshDishBtn.Text = string.Format(GTextConst.Inst[26621], 3 - GPlayerData.Inst.GetBingoRefreshDishCount(),3);
    }

    /// <summary>
    /// The multi-spin button is enabled with a coin and more than one bingo item, and disabled
    /// without a coin.
    /// </summary>
    public void ResetBtnState()
    {
        if (CheckBingoCoin())
        {
            if (BingoSys.Inst.GetBingoItemNum() > 1)
            {
                mDoMutileBingoBtn.Focused = true;
                mDoMutileBingoBtn.Active = true;
            }
        }
        else
        {
            mDoMutileBingoBtn.Focused = false;
            mDoMutileBingoBtn.Active = false;
        }
    }

    /// <summary>
    /// The gold cost marker is shown once three or more reshuffles have been used.
    /// </summary>
    private void ResetGoldObj()
    {
        int refreshCount = GPlayerData.Inst.GetBingoRefreshDishCount();
        if (refreshCount >= 3)
        {
            mNeedGoldObj.SetActive(true);
        }
        else
        {
            mNeedGoldObj.SetActive(false);
        }
    }

    private void ResetLab()
    {
        mBingoItemNumLab.text = string.Format(GTextConst.Inst[26622], BingoSys.Inst.GetBingoItemNum());
    }

    /// <summary>
    /// True when the player holds at least one bingo coin.
    /// </summary>
    private bool CheckBingoCoin()
    {
        byte num = GPlayerData.Inst.GetBingoCoin();
        if (num > 0)
        {
            return true;
        }
        return false;
    }

    public void SetIsFirstOpenBingo()
    {
        mIsFirstOpenBingo  = true;
    }

    public void FreshGoldMoney()
    {
        mGoldMoneyLab.text = GPlayerData.Inst.GetGoldMoney().ToString();
    }

    /// <summary>
    /// Puts every cell back to the placeholder icon, an empty label and green rank color, with all
    /// lights off.
    /// </summary>
    public void LoginResetUI() 
    {
        for (int i = 0; i < mBingoUnit.Length; i++)
        {
            mBingoUnit[i].mIcon.spriteName = FIRST_PIC;
			mBingoUnit[i].mIcon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
            mBingoUnit[i].mName.text = string.Empty;
            mBingoUnit[i].mApt.color = GColor.AptRankGreen;
        }
        CloseAllLight();
    }

    //取得最近的10筆中獎紀錄
    public void SendMsgGetResult()
    {
        BingoSys.Inst.SendMsgGetResult();
    }

    /// <summary>
    /// Builds the results text from a title and one line per entry; count must not exceed the
    /// length of either array.
    /// </summary>
    public void SetResult(byte count, string[] player, byte[] prize)
    {
        string resultStr = GTextConst.Inst[26638];
        resultStr += "\n";
        for (int i = 0; i < count; i++)
        {
            resultStr += "\n";
            resultStr += GetResultStr(player[i], prize[i]);
        }
        mResultLab.text = resultStr;
    }

    /// <summary>
    /// Formats one result line from the player name, the prize tier text, the item name and the
    /// amount.
    /// </summary>
    private string GetResultStr(string playerName, byte prize)
    {
        sBingoItemType tempAy = GData.Inst.GetBingoData(prize);
        sItemType tempData = GData.Inst.GetItemData(tempAy.ItemID);
        string tempStr = string.Empty;
        string prizeStr = string.Empty;
        prizeStr = GTextConst.Inst[tempData.NameNo];
        ushort bigPrizeStrNum = GetBigPrizeStrNum(tempAy.Kind);
        tempStr = string.Format(GTextConst.Inst[26625], playerName, GTextConst.Inst[bigPrizeStrNum], prizeStr, tempAy.ItemNum);
        return tempStr;
    }

    /// <summary>
    /// Maps prize Kind 1, 2 or 3 to its tier text number; any other kind returns 0.
    /// </summary>
    private ushort GetBigPrizeStrNum(byte kind) 
    {
        ushort num = 0;
        switch (kind)
        {
            case 1:
                num = 26675;
                break;
            case 2:
                num = 26676;
                break;
            case 3:
                num = 26677;
                break;
        }
        return num;
    }

    #endregion

    #region override methods

    /// <summary>
    /// Looks up all widgets by path under ResName and wires each button to a method by name; must
    /// finish before any other method here touches the cached fields.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string uiName = string.Empty;

        string objName = string.Format("{0}/G03", ResName);
        mTributeUI = GameObject.Find(objName);
        objName = string.Format("{0}/G04", ResName);
        mBingoUI = GameObject.Find(objName);
        uiName = string.Format("{0}/G02/G01/L01", ResName);
        mGoldMoneyLab = ComponentUtil.GetComponent<UILabel>(uiName);
        uiName = string.Format("{0}/G02/B01", ResName);
        // Buttons are bound by method name string, so renaming a handler breaks the binding
        // without a compile error.
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "ReturnUI");
        uiName = string.Format("{0}/G02/B02", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "GoNewHandUI");
        uiName = string.Format("{0}/G02/B03", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "CloseUI");
        uiName = string.Format("{0}/G02/B04", ResName);
        // B04 and B05 carry index 0 and 1, which ChangePage reads as the page to open.
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "ChangePage", 0);
        uiName = string.Format("{0}/G02/B05", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "ChangePage", 1);

        //捐獻區
        uiName = string.Format("{0}/G03/G01/B01", ResName);
        mChangeKindBtn = ComponentUtil.AddUIBtnMsg(gameObject, uiName, "ChangeDataKind");
        uiName = string.Format("{0}/G03/G02/G01/G01/S01", ResName);
        UISprite uiSprite = ComponentUtil.GetComponent<UISprite>(uiName);
        uiSprite.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        sItemType itemType = GData.Inst.GetItemData(GConst.ID_BingoItem);
        ItemSys.SetItemSprite(uiSprite, itemType);
        uiName = string.Format("{0}/G03/G02/G01/G01/S03", ResName);
        uiSprite = ComponentUtil.GetComponent<UISprite>(uiName);
        uiSprite.color = GFunction.GetNameAptColor(4);   

        uiName = string.Format("{0}/G03/G02/G01/G01", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "ShowItemHint");
        //顯示這個公會目前捐贈了多少經驗值
        uiName = string.Format("{0}/G03/G02/G02/S02", ResName);
        mExpBar = ComponentUtil.GetComponent<UISprite>(uiName);

        //顯示這個公會目前捐贈了多少振興基金
        uiName = string.Format("{0}/G03/G02/G01/L03", ResName);
        mExpLab = ComponentUtil.GetComponent<UILabel>(uiName);

        //顯示這個公會目前捐贈了多少數量品
        uiName = string.Format("{0}/G03/G02/G01/L01", ResName);
        mItemNumLab = ComponentUtil.GetComponent<UILabel>(uiName);

        //清掉捐贈箱東西
        uiName = string.Format("{0}/G03/G02/B01", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "ClearData");
        //送出
        uiName = string.Format("{0}/G03/G02/B02", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "DoSendData");

        //拖拉的格子
        uiName = string.Format("{0}/G03/G01/G01/G01", ResName);
        mDragMgr = ComponentUtil.AddComponent<DragPanelManager>(uiName);
        mDragUnit = new DragUnit[DRAG_UNIT_NUM];

        for (int i = 0; i < DRAG_UNIT_NUM; i++)
        {
            // Slot i uses child G0i+1, e.g. i 0 maps to G01.
            string unitName = string.Format("{0}/G0{1}", uiName, i + 1);
            mDragUnit[i].mBtn = ComponentUtil.AddUIBtnMsg(gameObject, unitName, "DoChooseItem");

            unitName = string.Format("{0}/G0{1}/L01", uiName, i + 1);
            mDragUnit[i].mName = ComponentUtil.GetComponent<UILabel>(unitName);

            unitName = string.Format("{0}/G0{1}/L02", uiName, i + 1);
            mDragUnit[i].mValue = ComponentUtil.GetComponent<UILabel>(unitName);

            unitName = string.Format("{0}/G0{1}/L03", uiName, i + 1);
            mDragUnit[i].mNum = ComponentUtil.GetComponent<UILabel>(unitName);

            unitName = string.Format("{0}/G0{1}/G02/S01", uiName, i + 1);
            mDragUnit[i].mIcon = ComponentUtil.GetComponent<UISprite>(unitName);
            mDragUnit[i].mIcon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");

            unitName = string.Format("{0}/G0{1}/G02/S03", uiName, i + 1);
            mDragUnit[i].mColor = ComponentUtil.GetComponent<UISprite>(unitName);
        }

        // SetData is passed as the callback that fills each slot as the panel scrolls.
        mDragMgr.Init(mDragMgr.gameObject, 110, false, SetData, true);

        //轉動區
        uiName = string.Format("{0}/G04/G02/B04", ResName);
        mDoBingoBtn = ComponentUtil.AddUIBtnMsg(gameObject, uiName, "DoBingo");

        uiName = string.Format("{0}/G04/G02/B03", ResName);
        mDoMutileBingoBtn = ComponentUtil.AddUIBtnMsg(gameObject, uiName, "DoMiutleBingo");
		// The multi-spin button uses the D images for its disabled look, switched by
		// ResetBtnState.
		mDoMutileBingoBtn.SetImage("T_BTN_01_N","T_BTN_01_N","T_BTN_01_D","T_BTN_01_D","T_BTN_01_D","T_BTN_01_D");
		
        uiName = string.Format("{0}/G04/G02/B02", ResName);
        mRefreshDishBtn = ComponentUtil.AddUIBtnMsg(gameObject, uiName, "DofreshBingo");

        uiName = string.Format("{0}/G04/G02/B01", ResName);
        ComponentUtil.AddUIBtnMsg(gameObject, uiName, "DoShowBestPrize");

        uiName = string.Format("{0}/G04/G02/G02", ResName);
        mNeedGoldObj = GameObject.Find(uiName);

        uiName = string.Format("{0}/G04/G02/L01", ResName);
        mBingoItemNumLab = ComponentUtil.GetComponent<UILabel>(uiName);

        uiName = string.Format("{0}/G04/G03/L01", ResName);
        mResultLab = ComponentUtil.GetComponent<UILabel>(uiName);

        // Each cell path uses a two digit number, e.g. i 0 maps to G01 and i 15 to G16.
        mBingoUnit = new BingoUnit[BingoSys.BINGO_UNIT_NUM];
        for (int i = 0; i < mBingoUnit.Length; i++)
        {
            uiName = string.Format("{0}/G04/G01/G{1:00}/L01", ResName, i + 1);
            mBingoUnit[i].mName = ComponentUtil.GetComponent<UILabel>(uiName);
            uiName = string.Format("{0}/G04/G01/G{1:00}/S01", ResName, i + 1);
            mBingoUnit[i].mIcon = ComponentUtil.GetComponent<UISprite>(uiName);
            mBingoUnit[i].mIcon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");  
            uiName = string.Format("{0}/G04/G01/G{1:00}/S05", ResName, i + 1);
            mBingoUnit[i].mLock = GameObject.Find(uiName);
            uiName = string.Format("{0}/G04/G01/G{1:00}/S06", ResName, i + 1);
            mBingoUnit[i].mLight = GameObject.Find(uiName);
            uiName = string.Format("{0}/G04/G01/G{1:00}/S03", ResName, i + 1);
            mBingoUnit[i].mApt = ComponentUtil.GetComponent<UISprite>(uiName);
            uiName = string.Format("{0}/G04/G01/G{1:00}", ResName, i + 1);
            mBingoUnit[i].Obj = GameObject.Find(uiName);
            mBingoUnit[i].mIsChoose = false;

            uiName = string.Format("{0}/G04/G01/G{1:00}", ResName, i + 1);
            // The cell index is stored on the button so DoShowPrize can read the matching dish
            // entry.
            ComponentUtil.AddUIBtnMsg(gameObject, uiName, "DoShowPrize", i);
        }   
    }

    /// <summary>
    /// Opening resets to the tribute page with an empty queue and kind 0; closing resets the drag
    /// panel.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            BingoSys.Inst.ClearList();
            UIState = State.Tribute;
            DataKind = 0;
            UpdateBar();
            FreshGoldMoney();
        }
        else
        {
            mDragMgr.ResetDragPanel();
        }
    }

    /// <summary>
    /// Opening with a page list runs the tribute reset first and then switches to the page in
    /// pageAy[0], which must have at least one entry.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        //開啟舞台頁面
        BingoSys.Inst.ClearList();
        UIState = State.Tribute;
        DataKind = 0;
        UpdateBar();
        ChangePage(pageAy[0]);
    }
    #endregion

    #region public properties

    /// <summary>
    /// Root name prefixed to every widget path looked up in OnLoadComplete.
    /// </summary>
    public override string ResName { get { return "UI120"; } }

    #endregion
}
