/*
 * Builds and queries the list of open celebration events shown in the celebration window.
 * UpdateCelebration rebuilds mCelIdx from the per-event data in GData. It asks GetState for each
 * event's status, and GetState dispatches to the system that owns that event. Events in
 * ACTIVE_POINT state go to the front, and each filled blessing slot is appended after the regular
 * events. The index lookups, the red-dot count and the button and UI helpers all read that list,
 * so they reflect the last UpdateCelebration call; the window component is looked up once and then
 * cached.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CelebrationSys : WelbeTec.DesignPattern.Singleton<CelebrationSys> {
    //宴會種類 enum
    public enum CelID : int {
        SPECIAL_FOOD = 1,
        DISSASSEMBLE,
        ENTER_CODE,
        FB_FRIEND,
        LOGIN_PRIZE,
        PROTECT,
        MACHI,
        TOWER,
        BOSS,
        RESERVE_PRIZE,
        SPEND_PRIZE,
        STAR_TREE,
        TREASURE,
        RATE_ACTIVITY = 15,
        ACTIVITY,
        BINGO,
        DRAGONFESTIVAL,
        DAY_SPEND,
        DUNGEON_EXPEDITION,
        MONTH_VIP,
        BLESSING = 25,
    }
    //宴會狀態 enum
    public enum CelState : int {
        ACTIVE_POINT = 1,
        PASSIVE,
        DISABLE,
        POINT,
    }
    //宴會資訊 
    public struct CelebrationIndex {
        public byte ID;
        public CelState State;
    }
    //中心UI
    private UI107_Celebration mCelUI;
    private UI107_Celebration CelUI {
        get {
            if (mCelUI == null) {
                mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.WindowID.Celebration) as UI107_Celebration;
            }
            return mCelUI;
        }
    }
    //找宴會的狀態
    public CelState GetState(int celID) {
        // Stays PASSIVE for IDs without a case, such as ENTER_CODE and DISSASSEMBLE.
        CelState state = CelState.PASSIVE;
        int blessingIdx = 0;
        // IDs past BLESSING are blessing slots: 27 is looked up as BLESSING with slot 2, while 25
        // itself is slot 0.
        if (celID > (int)CelID.BLESSING) {
            blessingIdx = celID - (int)CelID.BLESSING;
            celID = (int)CelID.BLESSING;
        }
        CelID id = EnumUtil.ToEnum<CelID>(celID);

        switch (id) {
            case CelID.SPECIAL_FOOD:
            state = SpecialFoodSys.Inst.GetState();
            break;

            case CelID.ENTER_CODE:
            break;

            case CelID.FB_FRIEND:
            state = FBFriendSys.Inst.GetState();
            break;

            case CelID.LOGIN_PRIZE:
            state = LoginPrizeSys.Inst.GetSignDailyState();
            break;

            case CelID.PROTECT:
            state = ProtectSys.Inst.GetProtectState();
            break;

            case CelID.MACHI:
            state = MachiSys.Inst.GetMachiSysState();
            break;

            case CelID.TOWER:
            state = TowerSys.Inst.GetTowerState();
            break;

            // Both prize kinds are answered by HeapPrizeSys, which receives the ID itself.
            case CelID.RESERVE_PRIZE:
            state = HeapPrizeSys.Inst.GetState(celID);
            break;

            case CelID.SPEND_PRIZE:
            state = HeapPrizeSys.Inst.GetState(celID);
            break;

            case CelID.STAR_TREE:
            state = StarTreeSys.Inst.GetState();
            break;

            case CelID.TREASURE:
            state = TreasureSys.Inst.GetState();
            break;

            case CelID.RATE_ACTIVITY:
            state = RateActivitySys.Inst.GetState();
            break;

            case CelID.ACTIVITY:
            state = PointBattleSys.Inst.GetState();
            break;

            case CelID.BLESSING:
            state = BlessingSys.Inst.GetBlessState(blessingIdx);
            break;

            case CelID.BOSS:
            state = BossSys.Inst.GetState();
            break;

            case CelID.BINGO:
            state = BingoSys.Inst.GetState();
            break;

            case CelID.DRAGONFESTIVAL:
			state = DragonFestivalSys.Inst.GetState();
            break;

            case CelID.DAY_SPEND:
            state = DaySpendSys.Inst.GetState();
            break;

            case CelID.DUNGEON_EXPEDITION:
            state = DungeonForCelebrationSys.Inst.GetState();
            break;
            case CelID.MONTH_VIP:
            state = MonthVIPSys.Inst.GetState();
            break;
        }
        return state;
    }

    //檢查CelID
    public bool CheckHasTime(int celID) {
        bool hasTime = false;
        CelID id = EnumUtil.ToEnum<CelID>(celID);

        switch (id) {
            case CelID.SPECIAL_FOOD:
            hasTime = true;
            break;

            case CelID.PROTECT:
            hasTime = true;
            break;

            case CelID.RESERVE_PRIZE:
            hasTime = true;
            break;

            case CelID.SPEND_PRIZE:
            hasTime = true;
            break;
        }
        return hasTime;
    }

    //更新UI
    public void RefreshUI() {
        // The window is refreshed only while it is active in the hierarchy.
        if (CelUI.gameObject.activeInHierarchy) {
            CelUI.UIInfoInit();
        }
    }

    //找現在的CelID
    public int GetNowCelID() {
        return CelUI.GetNowCelID;
    }
     
    //CelebrationList 開 init用
    List<CelebrationIndex> mCelIdx;
    protected override void Init() { mCelIdx = new List<CelebrationIndex>(); }

    //回傳宴會ID
    public byte GetCelebrationdID(int index) {
        // An index past the end returns ID 0 instead of throwing.
        if (index > mCelIdx.Count - 1) {
            return 0;
        }
        return mCelIdx[index].ID;
    }

    //宴會資訊
    public CelebrationIndex GetCelIdx(int index) {
        // An index past the end returns a default entry with ID 0 and State 0, and 0 is not a
        // CelState member.
        if (index > mCelIdx.Count - 1) {
            return new CelebrationIndex();
        }
        return mCelIdx[index];
    }

    //有沒有特定宴會
    public bool CheckHasCelebration(int celID) {
        // Scans in list order, and an entry with ID 0 ends the search as not found; an ID that is
        // in the list still returns false when its GData entry has IsOpen 0.
        if (celID <= 0) {
            return false;
        }
        for (int i = 0; i < mCelIdx.Count; ++i) {
            if (mCelIdx[i].ID == 0) {
                return false;
            }
            if (mCelIdx[i].ID == celID) {
                sCelebrationType type = GData.Inst.GetCelebrationData(celID);
                if (type.IsOpen != 0) {
                    return true;
                }
                else { return false; }
            }
        }
        return false;
    }
    //更新宴會按鈕
    public void UpdateUIBtn() {
        CelUI.UpdateBtn();
    }
    //依照Now來更新宴會按鈕
    public void UpdateBtnByNowCel() {
        CelUI.UpdateBtnByNow();
    }
    public void UpdateBtnByNowCel(int celID) {
        CelUI.UpdateBtnByNow(celID);
    }

    //開UI會先找第一個宴會
    public void SetFirstCel() {
        // On an empty list, GetCelIdx yields ID 0, so the window is asked to show event 0.
        CelebrationIndex idx = GetCelIdx(0);
        CelUI.SetCelebrationUI((int)idx.ID);
    }
    //呼叫宴會的UI 被記錄來la 
    public void SetShowCel(int CelID) {
        CelUI.SetCelebrationUI(CelID);
    }

    //UpDate宴會 只有更新資料
    public void UpdateCelebration() {
        // Rebuilds from scratch over IDs 1 to 25, skipping unused IDs and BLESSING itself, because
        // blessing entries come from the player's blessing array below.
        mCelIdx.Clear();
        byte num = 0;
        for (byte i = 0; i < (byte)CelID.BLESSING; ++i) {
            sCelebrationType celType = GData.Inst.GetCelebrationData((byte)(i + 1));
            if (celType.ID == 0 || celType.ID == (byte)CelID.BLESSING) {
                continue;
            }
            if (celType.IsOpen == 0) {
                continue;
            }

            CelebrationIndex index = new CelebrationIndex();
            index.ID = celType.ID;

            // DISABLE events are dropped here, before any insertion.
            CelState state = GetState(celType.ID);
            if (state == CelState.DISABLE) {
                continue;
            }
            index.State = state;

            switch (state) {
                case CelState.ACTIVE_POINT:
                // num counts the ACTIVE_POINT entries already inserted, so they stay at the front
                // in ID order and the rest follow; IDs 1, 2, 3 with states PASSIVE, ACTIVE_POINT,
                // ACTIVE_POINT end up ordered 2, 3, 1.
                mCelIdx.Insert(num, index);
                ++num;
                break;
                case CelState.PASSIVE:
                case CelState.DISABLE:
                case CelState.POINT:
                mCelIdx.Add(index);
                break;
                default:
                break;
            }
        }

        // Slot i with a non-zero PrizeKind becomes ID 25 + i, which GetState maps back to slot i.
        sManBlessing[] ManBling = GPlayerData.Inst.GetBlessingAy();
        for (int i = 0; i < ManBling.Length; ++i) {
            if (ManBling[i].PrizeKind == 0) {
                continue;
            }
            CelebrationIndex blessingIndex = new CelebrationIndex();
            blessingIndex.ID = (byte)((int)CelID.BLESSING + i);
            blessingIndex.State = GetState(blessingIndex.ID);
            mCelIdx.Add(blessingIndex);
            ++mOpenCount;
        }
        // After a rebuild this holds the number of regular ACTIVE_POINT events; GetOpenCount
        // recomputes it anyway before returning.
        mOpenCount = num;
    }
    public int GetOpenCelebrationNum() {
        return mCelIdx.Count;
    }

    //紅點計次
    int mOpenCount = 0;
    public int GetOpenCount() {
        ReCheckOpenCount();
        return mOpenCount;
    }

    /// <summary>
    /// Asks each owning system again instead of using the State stored at rebuild time, so state
    /// changes since the last UpdateCelebration are counted.
    /// </summary>
    public void ReCheckOpenCount() {
        int openCount = 0;
        for (byte i = 0; i < mCelIdx.Count; ++i) {
            CelState state = GetState(mCelIdx[i].ID);
            if (state == CelState.ACTIVE_POINT) {
                openCount += 1;
            }
            if (state == CelState.POINT) {
                openCount += 1;
            }
        }

        mOpenCount = openCount;
    }

    //找上去的idx
    public int GetCelebrationIdx(int celID) {
        // Returns the last matching position; an ID that is not in the list also returns 0, the
        // same as a match at the front.
        int tmpIdx = 0;
        for (int i = 0; i < mCelIdx.Count; ++i) {
            if (mCelIdx[i].ID == celID) {
                tmpIdx = i;
            }
        }
        return tmpIdx;
    }

    public int GetCelCount() {
        return mCelIdx.Count;
    }
}
