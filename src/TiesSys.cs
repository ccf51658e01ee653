/*
 * Works out which bonds ("ties") each man currently meets and stores the result as bit flags on
 * his save record. DoCheckTiesInStar runs DoCheckTies for every occupied star position.
 * DoCheckTies evaluates each of the man's six tie slots through CheckTies, which sends each
 * condition kind to a helper. The helpers read the star layout, the active partners, equipment and
 * blood data from GPlayerData, BagSys and BloodSys. GetTiesStr separately builds the display text
 * for one tie.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;


/// <summary>
/// 缘份系統
/// 人物會有3種類型的缘，分別是種族(Race)、屬性(Attribute)、性狀(Feature)
/// </summary>
public class TiesSys : Singleton<TiesSys> {



    /// <summary>
    /// A value of -1 in PosAy marks an empty position. Any other value is a man index and is passed
    /// to DoCheckTies.
    /// </summary>
    public void DoCheckTiesInStar()
    {
        sSaveStar star = GPlayerData.Inst.GetSaveStar();
        for (byte ai = 0; ai < star.PosAy.Length ; ai++)
        {
            if (star.PosAy[ai] == -1)
                continue;

            DoCheckTies((byte)star.PosAy[ai]);
        }
    }


    //檢查所有人的缘份部分
    public void DoCheckTies(int checkIdx)
    {
        // Each of the six slots sets or clears bit i of sSave.Ties. The whole flag set is then
        // written back through SetManTies, so a slot that stopped matching also loses its bit.
        sWarriorType type;
        sSaveMan sSave = GPlayerData.Inst.GetSaveMan(checkIdx);
        // ID 0 means the slot holds no man, so his flags stay as they are.
        if (sSave.ID == 0)
            return;

        type = GData.Inst.GetWarriorType(sSave.ID);

        //檢查每個縁份
        for (int i = 0; i < 6 ; i++)
        {
            sTiesType ties = GPlayerData.Inst.GetManOneTies(checkIdx, i , type );
            if (CheckTies(checkIdx , ties ))
                GFunction.Add_ByteFlag(ref sSave.Ties, (byte)i);
            else
                GFunction.Del_ByteFlag(ref sSave.Ties , (byte)i);
        }


        //埴存全體縁份
        GPlayerData.Inst.SetManTies(checkIdx , sSave.Ties);
    }

    /// <summary>
    /// Returns false for any Kind that no case handles. Each Cond array is read as a
    /// zero-terminated list or as fixed positions, depending on Kind.
    /// </summary>
    bool CheckTies(int checkIdx ,sTiesType ties)
    {
        bool ret = false;
        switch (ties.Kind)
        {
            case (byte)ETiesType.Type_Star:
                //星位上指定的人是否同時存在
                int nums = 0;
                // Cond lists man IDs and stops at the first 0. Every listed ID must be on the star
                // or an active partner, and nums counts the IDs checked. For example, {101, 205,
                // 0} with both present gives nums 2, sends the achievement check with 2 and
                // passes. A leading 0 fails with no achievement.
                for (int ci = 0; ci < ties.Cond.Length; ci++)
                {
                    if(ties.Cond[ci] == 0)
                    {
                        if (ret)
                            ExperenceSys.Inst.CheckAndSendTiesAch( nums );
                        return ret;
                    }
                    ret = CheckStarHasSomeOne(ties.Cond[ci]);
                    ++nums;
                    if (ret == false)
                        return false;
                }

                // This is reached only when every entry of Cond was nonzero and found.
                ExperenceSys.Inst.CheckAndSendTiesAch( nums );
                break;
            case (byte)ETiesType.Type_Item:
                //裝備上指定的裝備，只要人身上有相同裝備即算
                for (int ci = 0; ci < ties.Cond.Length; ci++)
                {
                    if (ties.Cond[ci] == 0)
                        return ret;
                    // The whole Cond array is passed, so the check passes if any equipped item
                    // matches any nonzero entry. A leading 0 leaves it false.
                    ret = CheckSomeOneHasEquip(checkIdx , ties.Cond);
                    if (ret == false)
                        return false;
                }
                break;
            case (byte)ETiesType.Type_Attribute:
                // Cond holds pairs of (target value, required count). When Cond[2] is nonzero, ret
                // comes from the second pair alone.
                ret = CheckStarNum(checkIdx,1,ties.Cond[0],ties.Cond[1]);
                if(ties.Cond[2] != 0)
                    ret = CheckStarNum(checkIdx,1,ties.Cond[2],ties.Cond[3]);
                break;
            case (byte)ETiesType.Type_Feature:
                ret = CheckStarNum(checkIdx, 2, ties.Cond[0], ties.Cond[1]);
                if (ties.Cond[2] != 0)
                    ret = CheckStarNum(checkIdx, 2, ties.Cond[2], ties.Cond[3]);
                break;
            case (byte)ETiesType.Type_Race:
                ret = CheckStarNum(checkIdx, 3, ties.Cond[0], ties.Cond[1]);
                break;
            case (byte)ETiesType.Type_InStarPos:
                ret = CheckInStarPos(checkIdx , ties.Cond[0]);
                break;
            case (byte)ETiesType.Type_HasBlood:
                ret = CheckHasBlood(checkIdx ,ties.Cond[0]);
                break;
        }

        if (!ret)
            return false;

        return true;
    }

    //星位上指定的人是否同時存在
    bool CheckStarHasSomeOne(ushort id)
    {
        sSaveStar star = GPlayerData.Inst.GetSaveStar();

        for (int i = 0; i < star.PosAy.Length ; i++ )
        {
            if (star.PosAy[i] == -1)
                continue;

            sSaveMan sSave = GPlayerData.Inst.GetSaveMan(star.PosAy[i]);
            if (id == sSave.ID)
                return true;
        }

        sPartnerInfo[] part = GPlayerData.Inst.PartnerInfo;
        for (int i = 0; i < part.Length; i++)
        {
            if (part[i].IsUse != (byte)EUsePartner.Use)
                continue;

            sSaveMan sSave = GPlayerData.Inst.GetSaveMan(part[i].WIdx);
            if (id == sSave.ID)
                return true;
        }

        return false;
    }


    //裝備上指定的裝備，只要人身上有相同裝備即算
    bool CheckSomeOneHasEquip(int idx, ushort[] itemID)
    {
        // The list created here is replaced by GetEquipData's out value. Zero entries in itemID
        // are skipped.
        System.Collections.Generic.List<BagSys.BagData> ls = new System.Collections.Generic.List<BagSys.BagData>();

        if (BagSys.Inst.GetEquipData(idx, out ls))
        {
            for (int ai = 0; ai < ls.Count; ai++)
            {
                ushort iid = ls[ai].ItemID;
                for (int i = 0; i < itemID.Length; i++)
                {
                    if (itemID[i] == 0)
                        continue;

                    if (iid == itemID[i])
                        return true;
                }
            }
        }

        return false;
    }

    //指定人在星位裡，數量多少人
    bool CheckStarNum(int manIdx , byte kind, ushort target , ushort num)
    {
        // A required count of 0 always fails. The man himself must be on the star or an active
        // partner before anyone is counted.
        if (num == 0)
            return false;

        if (!GPlayerData.Inst.CheckIsInStarOrPartner(manIdx))
            return false;	//檢查自己

        // He is counted too if he matches. For example, target attribute 3 with num 2 passes when
        // he and one other member both have attribute 3.
        int nums = 0;
        sSaveStar star = GPlayerData.Inst.GetSaveStar();
        for (int ai = 0; ai < star.PosAy.Length; ai++)
        {
            if (star.PosAy[ai] == -1)
                continue;

            sSaveMan save = GPlayerData.Inst.GetSaveMan(star.PosAy[ai]);
            sWarriorType wType = GData.Inst.GetWarriorType(save.ID);
            if (CheckStar(kind, target , wType))
                nums++;
        }

        sPartnerInfo[] part = GPlayerData.Inst.PartnerInfo;
        for (int i = 0; i < part.Length; i++)
        {
            if (part[i].IsUse != (byte)EUsePartner.Use)
                continue;

            sSaveMan save = GPlayerData.Inst.GetSaveMan(part[i].WIdx);
            sWarriorType wType = GData.Inst.GetWarriorType(save.ID);
            if (CheckStar(kind, target, wType))
                nums++;
        }

        if (nums >= num)
            return true;

        return false;
    }

    /// <summary>
    /// kind 1, 2 and 3 compare Attribute, Feature and Race. Any other kind fails.
    /// </summary>
    bool CheckStar(byte kind, ushort target, sWarriorType war)
    {
        switch (kind)
        {
            case 1: //屬性
                if (target == war.Attribute)
                    return true;
                break;
            case 2: //性狀
                if (target == war.Feature)
                    return true;
                break;
            case 3: //種族
                if (target == war.Race)
                    return true;
                break;
        }

        return false;
    }


    bool CheckHasBlood(int idx , ushort con)
    {
        sSaveMan save = GPlayerData.Inst.GetSaveMan(idx);

        for (int bi = 0; bi < save.Blood.Length; bi++)
        {
            // Blood slots that fail CheckBloodLv are ignored even if their ID matches.
            if (!BloodSys.Inst.CheckBloodLv(save, bi))
                continue;

            if (save.Blood[bi].ID == con)
                return true;
        }

        return false;
    }

    bool CheckInStarPos(int idx , ushort con)
    {
        sSaveStar star = GPlayerData.Inst.GetSaveStar();

        // The man must count as in the star. After that, the condition is met when the bag item
        // referenced by star.Use has ItemID equal to con, whichever position he holds.
        if (GPlayerData.Inst.GetInStarNum(idx) <= 0)
            return false;

        for (int i = 0; i < star.PosAy.Length; i ++)
        {
            //當idx現在在上陣用
            if (idx == star.PosAy[i])
            {
                //檢查Use這格有沒有條件值有的話即算達成
                BagSys.BagData bData = GPlayerData.Inst.GetBagData(star.Use);
                if (bData.ItemID == con)
                    return true;
            }
        }

        return false;
    }

    public string GetTiesStr(sTiesType ties)
    {
        string ret = string.Empty;
        string name = GTextConst.Inst[ties.Name];
        string info = GTextConst.Inst[ties.Info];
        string sub = string.Empty;
        // Kinds above HP_p are percentage variants. They are shifted back by HP_p to get the base
        // attribute name, and Value is read in tenths. For example, 25 is shown as 2.5 followed by
        // "%".
        if (ties.ValueKind > (int)EWarriorAttr.HP_p)
        {
            float val = ((float)ties.Value / 10);
            sub = string.Format(GTextConst.Inst[22202] , StringUtil.AttrToTextNoValue(ties.ValueKind - (int)EWarriorAttr.HP_p) , val);
            sub += "%";
        }
        else
            sub = string.Format(GTextConst.Inst[22202], StringUtil.AttrToTextNoValue(ties.ValueKind), ties.Value);

        // The result is "name:info" followed by a space and the value text in orange.
        name = string.Format("{0}:{1}",name , info);
        sub = GColor.FormatHtmlColor(GColor.ParserOrange , sub);
        ret = string.Format("{0} {1}", name , sub );

        return ret;
    }
}
