/*
 * Drives the formation screen's server requests and local bookkeeping. Each formation Send method
 * packs a request into TPacket, sends it, records the slots involved in mOriPos, mTargetPos and
 * mWarriorIndex, and raises mIsSending so later formation requests are refused. The StarInfoUpdate
 * methods then apply those recorded slots to GPlayerData's saved formation for the page shown in
 * StarUI, and ClearRecData or UnLockSendFlag releases the lock. Defense star requests keep their
 * item in targetStar until the matching update or ClearDefStarData uses it. The remaining methods
 * compute upgrade chances and costs and read partner tables from GData and
 * GPlayerData.PartnerInfo.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;

public partial class StarPositionSys : Singleton<StarPositionSys>
{
    #region field
    /// <summary>
    /// Source slot of the last formation request, or -1 when none is recorded; StarInfoUpdate1 to 3
    /// read it only after GCheck.CheckStarPosID accepts it.
    /// </summary>
    private int mOriPos = -1;
    /// <summary>
    /// Destination slot of a swap from SendChange; set and betaken requests store 0 here, and
    /// ClearRecData resets it to -1.
    /// </summary>
    private int mTargetPos = -1;
    /// <summary>操作服务器时记录的WarriorIndex</summary>
    private int mWarriorIndex = -1;

    /// <summary>
    /// Read and written only through SetNowStarTenp; nothing else in this class uses it.
    /// </summary>
    private byte mSetStarTemp;
    private UI024_StarPosition mStarUI;

    /// <summary>发送包时锁住的标记/状态运行中</summary>
    private bool mIsSending;
    /// <summary>当前歸隊絕技選擇的絕技</summary>
    private int targetStar;

    /// <summary>防御絕技升级消耗</summary>
    readonly int[] DefStarUpgrateCost = new int[] { 1000, 10000, 20000, 30000 };
    /// <summary>防御絕技C格升级的最大值</summary>
    public readonly int MAX_DEF_STAR_LV = 5;
    #endregion

    public StarPositionSys()
    {
    }

    public UI024_StarPosition StarUI
    {
        get
        {
            // The component is looked up once and cached; if the lookup or cast yields null, the
            // next access tries again.
            if(mStarUI == null)
            {
                mStarUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI024_StarPosition) as UI024_StarPosition;
            }
            return mStarUI;
        }
    }

    public bool IsSend
    {
        get { return mIsSending; }
    }

    /// <summary>打开UI时解锁发送包的flag</summary>
    public void UnLockSendFlag()
    {
        mIsSending = false;
    }

    public byte SetNowStarTenp
    {
        get { return mSetStarTemp; }
        set { mSetStarTemp = value; }
    }

    /// <summary>
    ///     发送脱卸絕技後的包
    /// </summary>
    /// <param name="index">位置</param>
    /// <param name="noon">无用</param>
    public bool SendDelete(int index,int noon)
    {
        //检查相关位置上,是否有戰士.
        if(!GPlayerData.Inst.CheckStarPosOccu(index,StarUI.GetNowPage()))
        {
            // Removal is refused when the slot on the current page holds no warrior, and this
            // check runs before the lock check.
            return false;
        }

        if(mIsSending)
        {
            return false;
        }

        // The removal packet carries only kind 2 and the slot, with no page byte in front, unlike
        // the set, swap and betaken requests.
        TPacket.PushByte(2);//種類
        TPacket.PushByte((byte)index);//位置
        // All four formation requests share message 4/10, and the kind byte tells them apart.
        GSocket.SendMsg(4,10);
        mOriPos = index;
        // The lock stays up until UnLockSendFlag or ClearRecData, and until then every formation
        // Send method returns without sending.
        mIsSending = true;
        GSocket.ProtocalFlag = true;
        return true;
    }

    public void SendSet(int index,int manIndex)
    {
        if(mIsSending)
        {
            return;
        }
        // The layout is page, kind 1, slot and warrior index, one byte each, so the casts truncate
        // values above 255.
        TPacket.PushByte(StarUI.GetNowPage());//讯息
        TPacket.PushByte(1);//種類
        TPacket.PushByte((byte)index);//位置
        TPacket.PushByte((byte)manIndex);
        GSocket.SendMsg(4,10);
        mOriPos = index;
        mTargetPos = 0;
        // Kept so that StarInfoUpdate1 can write this warrior into slot mOriPos.
        mWarriorIndex = manIndex;

        GSocket.ProtocalFlag = true;
        mIsSending = true;
    }

    public bool SendChange(int id, int targetId)
    {
        // Negative slots are rejected before the lock is checked.
        if(id < 0 || targetId < 0)
        {
            return false;
        }

        if(mIsSending)
        {
            return false;
        }

        TPacket.PushByte(StarUI.GetNowPage());//讯息
        TPacket.PushByte(3);//種類
        TPacket.PushByte((byte)id);//位置1
        TPacket.PushByte((byte)targetId);//位置2
        GSocket.SendMsg(4,10);
        mOriPos = id;
        // Both slots are kept so that StarInfoUpdate3 can swap them.
        mTargetPos = targetId;

        mIsSending = true;
        GSocket.ProtocalFlag = true;
        return true;
    }

    public void SendBeTaken(int index,int manIndex)
    {
        if(mIsSending)
        {
            return;
        }
        TPacket.PushByte(StarUI.GetNowPage());//讯息
        // This has the same layout as SendSet with kind 4, and StarUIUpdate refreshes kind 4 the
        // same way as kind 1.
        TPacket.PushByte(4);//種類
        TPacket.PushByte((byte)index);//位置
        TPacket.PushByte((byte)manIndex);
        GSocket.SendMsg(4,10);
        mOriPos = index;
        mTargetPos = 0;
        mWarriorIndex = manIndex;

        GSocket.ProtocalFlag = true;
        mIsSending = true;
    }

    public byte GetNowSetTeam()
    {
        return StarUI.GetNowPage();
    }

    /// <summary>设置防御絕技</summary>
    public void SendSetDefStar(int itemIndex, byte starNum)
    {
        // The packet holds the set number, subtype 1 and the item index as a DWord on message
        // 4/11; the formation lock is neither checked nor raised here.
        TPacket.PushByte(starNum);
        TPacket.PushByte(1);
        TPacket.PushDWord(itemIndex);
        GSocket.SendMsg(4, 11);
        GSocket.ProtocalFlag = true;
        // Held until UpdateDefStar applies it or ClearDefStarData resets it to -1.
        this.targetStar = itemIndex;
    }
    /// <summary>升级防御絕技</summary>
    public void SendUpgrate(ushort upgrateIndex, ushort[] itemIndex)
    {
        // A null or empty material list sends nothing and leaves targetStar unchanged.
        if (itemIndex == null)
        {
            return;
        }
        if (itemIndex.Length == 0)
        {
            return;
        }

        TPacket.PushByte(2);
        TPacket.PushWord(upgrateIndex);
        // The material count is sent as one byte, followed by one word for each material.
        TPacket.PushByte((byte)itemIndex.Length);
        for (int i = 0; i < itemIndex.Length; i++)
        {
            TPacket.PushWord(itemIndex[i]);
        }
        GSocket.SendMsg(4, 11);
        GSocket.ProtocalFlag = true;
        // Kept so that UpdateDefStarLv can pass this item to BagSys.Inst.UpgrateGuardLv.
        this.targetStar = upgrateIndex;
    }

    public void ClearDefStarData()
    {
        targetStar = -1;
    }

    public void UpdateDefStar()
    {
        // Writes targetStar into the Use field of the defense set chosen in the UI, then
        // recalculates every warrior because the active defense star changed.
        byte setNum = StarUI.GetNowSetDefStarNum();
        var starInfo = GPlayerData.Inst.GetSaveStar(setNum);
        starInfo.Use = targetStar;
        GPlayerData.Inst.SetSaveStar(starInfo, setNum);

        // This must run after targetStar is copied into starInfo, because it resets targetStar to
        // -1.
        ClearDefStarData();

        GPlayerData.Inst.CalculateAllManTemp();

        StarUI.Mode = UI024_StarPosition.StarDefMode.DefStar;
    }

    public void UpdateDefStarLv(byte lv)
    {
        // On success the item is upgraded, and stats are recalculated only when it is the item
        // that GetSaveStar() reports as in use.
        BagSys.Inst.UpgrateGuardLv(targetStar);
        if (targetStar == GPlayerData.Inst.GetSaveStar().Use)
        {
            GPlayerData.Inst.CalculateAllManTemp();
        }
        // This comes after the comparison above, since clearing sets targetStar to -1.
        ClearDefStarData();
        StarUI.UpdateUpgrateResult(true);
    }

    public void UpdateDefStarLv()
    {
        ClearDefStarData();
        // On failure nothing changes in the bag; only the result display is updated.
        StarUI.UpdateUpgrateResult(false);
    }

    public void StarInfoUpdate1()
    {
        // Writes mWarriorIndex into slot mOriPos of the current page only if the slot is valid and
        // the index is within GetSaveMan(); for example, mOriPos 2 and mWarriorIndex 5 put warrior
        // 5 in slot 2.
        if(GCheck.CheckStarPosID(mOriPos) && 
            mWarriorIndex >= 0 && mWarriorIndex < GPlayerData.Inst.GetSaveMan().Length)
        {
            byte sttarNum = StarUI.GetNowPage();
            sSaveStar info = GPlayerData.Inst.GetSaveStar(sttarNum);
            info.PosAy[mOriPos] = mWarriorIndex;
            GPlayerData.Inst.SetSaveStar(info, sttarNum);
        }
    }

    public void StarInfoUpdate2()
    {
        if(GCheck.CheckStarPosID(mOriPos))
        {
            byte sttarNum = StarUI.GetNowPage();        
            sSaveStar info = GPlayerData.Inst.GetSaveStar(sttarNum);        
            // The battle body standing in the slot is cleared before the slot is marked empty with
            // -1.
            BatBody body = MonoSingleton<BattleSys>.Inst.GetBatBody(info.PosAy[mOriPos]);
            body.Clear();
            info.PosAy[mOriPos] = -1;
        }
    }

    public void StarInfoUpdate3()
    {
        if(GCheck.CheckStarPosID(mOriPos) && GCheck.CheckStarPosID(mTargetPos))
        {
            sSaveStar info = GPlayerData.Inst.GetSaveStar(StarUI.GetNowPage());
            // Swaps through temp: with PosAy[2]=5 and PosAy[4]=-1, swapping slots 2 and 4 gives
            // PosAy[2]=-1 and PosAy[4]=5, and the battle models are then moved to match.
            int temp = info.PosAy[mTargetPos];

            info.PosAy[mTargetPos] = info.PosAy[mOriPos];
            info.PosAy[mOriPos] = temp;
            MonoSingleton<BattleSys>.Inst.ChangeModelPosition(mOriPos,mTargetPos);
        }
    }

    public void StarInfoUpdate4()
    {
        StarUI.DoChangeStarPos1();
        StarUI.UpdateAblObj();
        StarUI.UpdateSetStarBtn();
    }

    public void StarUIUpdate(byte kind)
    {
        // Kind values match the kind bytes of the formation requests; kind 4 reuses the kind 1
        // refresh, and any other value does nothing.
        switch(kind)
        {
            case 1: StarUI.StarInfoUpdate1(); break;
            case 2: StarUI.StarInfoUpdate2(); break;
            case 3: StarUI.StarInfoUpdate3(); break;
            case 4: StarUI.StarInfoUpdate1(); break;

        }
    }

    public void ClearRecData()
    {
        mOriPos = -1;
        mTargetPos = -1;
        mWarriorIndex = -1;
        // Also releases the send lock, so a new formation request can go out.
        mIsSending = false;
    }

    public void PlayStarUpEffect()
    {
        StarUI.PlayStarUpEffect();
    }

    /// <summary>计算装备合成某件装备的概率</summary>
    /// <param name="att1">被升级装备属性等级</param>
    /// <param name="lv1">被升级装备强化等级</param>
    /// <param name="att2">材料装备属性等级</param>
    /// <param name="lv2">材料装备强化等级</param>
    public static double CountUpgrateChance(int att1, int lv1, int att2, int lv2)
    {
        // Chance = 1/(3·2^lv1) · 1.5^(att2−att1+lv2−1). With lv1 0, equal attributes and lv2 1 it
        // gives 1/3 ≈ 0.333; with lv1 1, att2 one higher and lv2 1 it gives 1/6 · 1.5 = 0.25.
        return (1f / (float)(3 * Math.Pow(2, lv1)) * Math.Pow(1.5, att2 - att1 + lv2 - 1));
    }

    /// <summary>計算升星機率</summary>
    public double CountUpgrate(BagSys.BagData upgrateStar, BagSys.BagData[] eatStarAy)
    {
        // Sums the chance of each material, where entries whose item Kind is not 8 add nothing;
        // each bag entry's StackNum is passed as its level.
        double chance = 0;
        sItemType upgrateData = GData.Inst.GetItemData(upgrateStar.ItemID);
        for(int i = 0; i < eatStarAy.Length; i++)
        {
            sItemType eatData = GData.Inst.GetItemData(eatStarAy[i].ItemID);
            if(eatData.Kind != 8)        //装备以外
            {
                continue;
            }
            chance += CountUpgrateChance(upgrateData.ColorLv, upgrateStar.StackNum, eatData.ColorLv, eatStarAy[i].StackNum);
        }

        // The total is capped at 0.5, so two materials of 0.333 each give 0.5, not 0.667.
        if(chance >= 0.5)
        {
            chance = 0.5;
        }
        return chance;
    }

    public int GetUpgrateChance(int itemIdx, BagSys.BagData[] eatStarAy)
    {
        BagSys.BagData data = GPlayerData.Inst.GetBagData(itemIdx);
        double chance = CountUpgrate(data, eatStarAy);
        // Converts to a whole percent; Math.Round without a mode rounds halves to even, so 0.125
        // becomes 12.5 and then 12.
        chance = Math.Round(chance * 100, 0);   //四舍五入
        return (int)chance;
    }

    public int GetUpgrateCost(int upgrateIndex)
    {
        // A negative index costs 0 without reading the bag.
        if (upgrateIndex < 0)
        {
            return 0;
        }

        BagSys.BagData star = GPlayerData.Inst.GetBagData(upgrateIndex);
        byte colorLv = GData.Inst.GetItemData(star.ItemID).ColorLv;
        // ColorLv 1 to 4 picks DefStarUpgrateCost[ColorLv−1], so 2 costs 10000; a ColorLv of 0 or
        // above 4 costs 0.
        if (colorLv > 0 && colorLv <= DefStarUpgrateCost.Length)
        {
            return DefStarUpgrateCost[colorLv - 1];
        }
        return 0;
    }

    public void GoRoleInfoUI()
    {
        StarUI.GoRoleInfoUI();
    }

    public void SendPartnerProtocal(int BtnID, int WIdx)
    {
        // The partner request goes on message 4/12 as subtype 1, button id and warrior index, one
        // byte each.
        TPacket.PushByte(1);
        TPacket.PushByte((byte)BtnID);
        TPacket.PushByte((byte)WIdx);
        GSocket.SendMsg(4, 12);
        GSocket.ProtocalFlag = true;
    }

    //搭档优惠条件,由选择一般,稀有,史诗,传说 + 战力 + 每个按钮的份量.
    public int GetPartnerCoefficient(byte buttonID, uint power,byte type,byte attribute)
    {
        // Attribute 1 to 10 becomes table index 0 to 9, and any other value returns 0.
        if(attribute <= 10 && attribute >0)
        {
            attribute -= 1;
        }
        else
        {
            return 0;
        }

        // Type 1 to 4 picks the General, Rare, Epic or Legend percentage table, and any other type
        // returns 0.
        if(type == 1)//一般
        {
            return GetPartnerPower((float)GData.Inst.GetPartnerCost[0].General[attribute],
                                   (float)GData.Inst.GetPartnerCost[0].PartnerActivity[buttonID].PowerLimit,
                                   (float)power);
        }
        else if(type == 2)//稀有
        {
            return GetPartnerPower((float)GData.Inst.GetPartnerCost[0].Rare[attribute],
                                   (float)GData.Inst.GetPartnerCost[0].PartnerActivity[buttonID].PowerLimit,
                                   (float)power);
        }
        else if(type == 3)//史诗
        {
            return GetPartnerPower((float)GData.Inst.GetPartnerCost[0].Epic[attribute],
                                   (float)GData.Inst.GetPartnerCost[0].PartnerActivity[buttonID].PowerLimit,
                                   (float)power);
        }
        else if(type == 4)//传奇
        {
            return GetPartnerPower((float)GData.Inst.GetPartnerCost[0].Legend[attribute],
                                   (float)GData.Inst.GetPartnerCost[0].PartnerActivity[buttonID].PowerLimit,
                                   (float)power);
        }
        return 0;
    }
    //计算这个按钮的真实后果
    private int GetPartnerPower(float coefficient, float powerLimit,float nowPower)
    {
        // Power is capped at the button's limit before the percentage applies: coefficient 20,
        // limit 5000 and power 8000 give 20/100·5000 = 1000, and the result is truncated toward
        // zero.
        if(nowPower > powerLimit)
        {
            nowPower = powerLimit;
        }

        return (int)(coefficient/100f * nowPower);
    }
    //活动中
    public bool GetPartnerBtnActivity(int buttonID)
    {
        // Any nonzero Activity counts as active.
        if(GData.Inst.GetPartnerCost[0].PartnerActivity[buttonID].Activity == 0)
        {
            return false;
        }
        return true;
    }
    //花费金额的种类,金钱,钻石,多少.
    public byte GetPartnerCostKind(int buttonID)
    {
        // Kinds 0 to 2 pass through unchanged, and any other value is treated as 1.
        switch(GData.Inst.GetPartnerCost[0].PartnerActivity[buttonID].Kind)
        {
            case 0:
                return 0;
            case 1:
                return 1;
            case 2:
                return 2;
            default:
                return 1;
        }
    }

    //选中有优惠的战士时,UI显示的信息
  
    public int GetPercent(byte CLv,byte AddV)
    {
        // Uses the same mapping as GetPartnerCoefficient: AddV 1 to 10 becomes index 0 to 9, CLv 1
        // to 4 picks the table, and anything else returns 0.
        if(AddV > 0 && AddV <=10)
        {
            AddV -= 1;
        }
        else
        {
            return 0;
        }

        if(CLv == 1)
        {
            return GData.Inst.GetPartnerCost[0].General[AddV];
        }
        else if(CLv == 2)
        {
            return GData.Inst.GetPartnerCost[0].Rare[AddV];
        }
        else if(CLv == 3)
        {
            return GData.Inst.GetPartnerCost[0].Epic[AddV];
        }
        else if(CLv == 4)
        {
            return GData.Inst.GetPartnerCost[0].Legend[AddV];
        }
        return 0;
    }
    //更新搭档按钮
    public void UpdatePartnerBtn()
    {
        StarUI.UpdatePartner();
    }
    //选择的时候,依照战士的index来获取战士ID.
    public ushort GetRoleID(byte WIdx)
    {
        return GPlayerData.Inst.GetSaveMan((int)WIdx).ID;
    }
    //选择的时候.检查此按钮上的列表,是否已经存在选择的ID
    //目前搭档执行有效
    public bool CheckInPartner(int ID)
    {
        // Scans the 8 partner slots, and a slot whose warrior has this role ID counts only if its
        // IsUse is 1 or 2.
        for(int i = 0 ;i<8;i++)
        {
            sPartnerInfo PI = GPlayerData.Inst.PartnerInfo[i];
            if(GetRoleID(PI.WIdx) == ID)
            {
                if(PI.IsUse == 1 || PI.IsUse == 2)
                {
                    return true;
                }
            }
        }
        return false;
    }
    //检查战士是否已经是被选择的状态
    public bool CheckSelected(int ID)
    {
        // Returns false when the selected button's WIdx is 0; otherwise it returns true only if a
        // slot holding a warrior with this ID has the same WIdx as the selected button.
        int btnID = StarUI.NowSelectBtnID;
        sPartnerInfo PI = GPlayerData.Inst.PartnerInfo[btnID];
        
        if(PI.WIdx == 0)
        {
            return false;
        }

        for(int i = 0 ; i<8;i++)
        {
            sPartnerInfo PIC = GPlayerData.Inst.PartnerInfo[i];
            if(GetRoleID(PIC.WIdx) == ID)
            {
                if(PI.WIdx == PIC.WIdx)
                {
                    return true;
                }
            }
        }
        return false;
    }
    //重复选择
    public bool CheckSelectRepeat(int Widx)
    {
        // Works like CheckInPartner but compares the warrior index directly instead of the role
        // ID.
        for(int i =0 ;i<8;i++)
        {
            sPartnerInfo PI = GPlayerData.Inst.PartnerInfo[i];
            if(PI.WIdx == Widx)
            {
                if(PI.IsUse == 1 || PI.IsUse == 2)
                {
                    return true;
                }
            }
        }
        return false;
    }
    //检查解锁链条是否完结
    public bool CheckFlag(int BtnID)
    {
        ushort Flag = GData.Inst.GetPartnerCost[0].PartnerActivity[BtnID].Flag;
        // A Flag of 0 means there is no unlock requirement, so the button counts as unlocked.
        if(Flag == 0)
        {
            return true;
        }
        return GPlayerData.Inst.CheckFlagAy(Flag);
    }
    //获取解锁消耗
    public ushort GetUnlockCost(int BtnID)
    {
        return GData.Inst.GetPartnerCost[0].PartnerActivity[BtnID].Cost;
    }
    //获取解锁指引
    public string GetUnlockStr(int BtnID)
    {
        // Kind 2 uses text 28001, and kind 1 and every other kind use 28004.
        if(GData.Inst.GetPartnerCost[0].PartnerActivity[BtnID].Kind == 1)
        {
            return GTextConst.Inst[28004u];
        }
        else if(GData.Inst.GetPartnerCost[0].PartnerActivity[BtnID].Kind == 2)
        {
            return GTextConst.Inst[28001u];
        }
        return GTextConst.Inst[28004u];

    }
    //获取解锁种类
    public byte GetUnlockKind(int BtnID)
    {
        return GData.Inst.GetPartnerCost[0].PartnerActivity[BtnID].Kind;
    }
    //获取搭档的战力,此战力已经包含了搭档加成
    public int GetPartnerPowerPoint(byte BtnID)
    {
        // Ids above 8 return 0; otherwise the slot warrior's battle point is scaled by the slot's
        // current CLv and AddV through GetPartnerCoefficient.
        if(BtnID > 8)
        {
            return 0;
        }
        return GetPartnerCoefficient(BtnID, StarUI.GetWarriorBattlePoint(GPlayerData.Inst.PartnerInfo[BtnID].WIdx),
            GPlayerData.Inst.PartnerInfo[BtnID].NowAdd.CLv, GPlayerData.Inst.PartnerInfo[BtnID].NowAdd.AddV);
    }
    //获取搭档的属性
    public byte GetPartnerKind(byte BtnID)
    {
        if(BtnID > 8)
        {
            return 0;
        }
        return GPlayerData.Inst.PartnerInfo[BtnID].NowAdd.AddV;
    }
}
