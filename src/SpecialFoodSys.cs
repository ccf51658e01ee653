/*
 * Runs the noon and night special-meal buttons on the celebration UI. Meal slot 1 is noon and slot
 * 2 is night, while mEatTimeState holds their window states at indices 0 and 1. CheckTimeState
 * turns the server hour into Before, Now or After, and player flags tell whether a meal was eaten.
 * Together these set the button colors and labels and decide whether EatSpecialFood sends the eat
 * request. GetState reports whether either meal is waiting to be eaten.
 */
using UnityEngine;
using WelbeTec;
using WelbeTec.DesignPattern;

public class SpecialFoodSys : Singleton<SpecialFoodSys>
{
    public enum TimeState
    { 
        Before,
        Now,
        After
    }

    const int NOON_LAB_NUM = 4;
    const int NIGHT_LAB_NUM = 6;

    UI107_Celebration mCelUI;
    System.DateTime mNowTime;
    public TimeState[] mEatTimeState = new TimeState[2];

    protected override void Init()
    {
        // Both windows count as After until the first time check.
        mEatTimeState[0] = TimeState.After;
        mEatTimeState[1] = TimeState.After;
    }

    public UI107_Celebration CelebrationUI
    {
        get
        {
            if (mCelUI == null)
            {
                mCelUI = UIManager.Inst.GetUIComponent((int)UINum.UI107_Celebration) as UI107_Celebration;
            }

            return mCelUI;
        }
    }

    public void InitUI()
    {
        // Both buttons call EatSpecialFood; states and visuals are then refreshed.
        CelebrationUI.SetBtnFun(1, EatSpecialFood, 1);
        CelebrationUI.SetBtnFun(2, EatSpecialFood, 2);

        UpdateData();
    }

    public CelebrationSys.CelState GetState()
    {
        CelebrationSys.CelState celState = CelebrationSys.CelState.PASSIVE;

        // Window states are recomputed first, so the answer follows the current server hour.
        CheckTime();

        if (mEatTimeState[0] == TimeState.Now && !CheckHasEat(1))
        {
            celState = CelebrationSys.CelState.ACTIVE_POINT;
        }

        if (mEatTimeState[1] == TimeState.Now && !CheckHasEat(2))
        {
            celState = CelebrationSys.CelState.ACTIVE_POINT;
        }

        return celState;
    }

    public void CheckTime()
    {
        // Noon covers hours 12 to 13 and night 18 to 19, both ends inclusive.
        CheckTimeState(0, 12, 13);
        CheckTimeState(1, 18, 19);
    }

    public void UpdateData()
    {
        // States must be refreshed before the picture and label updates, which only read
        // mEatTimeState.
        CheckTimeState(0, 12, 13);
        CheckTimeState(1, 18, 19);
        UpdatePicState();
        UpdateLabState();
    }

    void UpdateLabState()
    {
        UpdateLabState(1);
        UpdateLabState(2);
    }

    void UpdateLabState(int num)
    {
        // An eaten meal shows text 26192 in green whatever the window. Otherwise the label text
        // and color follow the window state, with meal 1 on label 4 and meal 2 on label 6.
        if (CheckHasEat(num))
        {
            CelebrationUI.SetLabelStr(GetLabelNum(num), GetParsStr(26192));
            CelebrationUI.SetLabelColor(GetLabelNum(num), GColor.Green);
        }
        else
        {
            switch (mEatTimeState[num - 1])
            {
                case TimeState.Before:
                    CelebrationUI.SetLabelStr(GetLabelNum(num), GetParsStr(26193));
                    CelebrationUI.SetLabelColor(GetLabelNum(num), GColor.Gray);
                    break;

                case TimeState.Now:
                    CelebrationUI.SetLabelStr(GetLabelNum(num), GetParsStr(26191));
                    CelebrationUI.SetLabelColor(GetLabelNum(num), GColor.Yellow);
                    break;

                case TimeState.After:
                    CelebrationUI.SetLabelStr(GetLabelNum(num), GetParsStr(26194));
                    CelebrationUI.SetLabelColor(GetLabelNum(num), GColor.FontRed);
                    break;
            }
        }
    }

    void UpdatePicState()
    {
        UpdatePicState(1);
        UpdatePicState(2);
    }

    void UpdatePicState(int num)
    {
        // Inside the window the button is clickable unless the meal was already eaten, which turns
        // it gray with its collider off. Outside the window it is dark gray and not clickable.
        if (mEatTimeState[num - 1] == TimeState.Now)
        {
            CelebrationUI.SetBtnColor(num, GColor.White);
            CelebrationUI.SetBtnColliderActive(num, true);

            if (CheckHasEat(num))
            {
                CelebrationUI.SetBtnColor(num, GColor.Gray);
                CelebrationUI.SetBtnColliderActive(num, false);
            }
            else
            {
                CelebrationUI.SetBtnColor(num, GColor.White);
            }


        }
        else
        {
            CelebrationUI.SetBtnColor(num, GColor.White);
            CelebrationUI.SetBtnColor(num, GColor.DarkGray);
            CelebrationUI.SetBtnColliderActive(num, false);
        }
    }

    /// <summary>
    /// Sends a request only for a meal inside its window that has not been eaten. Nothing is marked
    /// eaten locally.
    /// </summary>
    public void EatSpecialFood(GameObject obj)
    {
        int index = obj.GetComponent<UIBtnMsg>().Index;

        if (index - 1 < 0)
        {
            return;
        }

        if (mEatTimeState[index - 1] != TimeState.Now)
        {
            return;
        }

        if (CheckHasEat(index))
        {
            return;
        }

        // Setting ProtocalFlag before sending starts SocketCheckSys's wait timer. The slot number
        // is pushed as one byte ahead of message 15, 3.
        GSocket.ProtocalFlag = true;
        TPacket.PushByte((byte)(index));
        GSocket.SendMsg(15, 3);
    }

    /// <summary>
    /// 供外部設定條件
    /// </summary>
    public void CheckTimeState(int num, int startTime, int endTime)
    {
        // Only the hour is compared: with a 12 to 13 window, 13:59 is still Now and 14:00 is
        // After.
        mNowTime = Singleton<GData>.Inst.ServerDateTime;

        if (mNowTime.Hour < startTime)
        {
            mEatTimeState[num] = TimeState.Before;
        }
        else if (mNowTime.Hour > endTime)
        {
            mEatTimeState[num] = TimeState.After;
        }
        else
        {
            mEatTimeState[num] = TimeState.Now;
        }
    }

    bool CheckHasEat(int num)
    {
        return Singleton<GPlayerData>.Inst.CheckFlagAy(GetFlag(num));
    }

    ushort GetFlag(int num)
    {
        // Slots other than 1 and 2 map to flag 0, just as GetLabelNum maps them to label 0.
        ushort flag = 0;

        switch (num)
        {
            case 1:
                flag = GConst.NOON_FLAG;
                break;
            case 2:
                flag = GConst.NIGHT_FLAG;
                break;
        }

        return flag;
    }

    int GetLabelNum(int num)
    {
        int labNum = 0;

        switch (num)
        {
            case 1:
                labNum = NOON_LAB_NUM;
                break;
            case 2:
                labNum = NIGHT_LAB_NUM;
                break;
        }

        return labNum;
    }

    string GetParsStr(uint strNum)
    {
        return UITextParserUtil.ParseString(Singleton<GTextConst>.Inst[strNum]);
    }
}
