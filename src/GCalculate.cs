/*
 * Computes a warrior's final combat stats and battle-power score. Level growth and blood bonuses
 * form a base sManTemp. The other bonus sources are summed into an sManTemp2 of flat values and
 * per-mille percentages, and CountManTemp2 folds that into the four attributes and the stats
 * derived from them. CountManTemp fixes the order: skill levels are filled before their passive
 * bonuses are read, and ManTemp is stored before the score is taken from it. Partner bonuses come
 * from a cache in GPlayerData that CalculatePartner rebuilds. Each source names its target field
 * by a numeric kind that SetManTempValue or SetManTemp2Value maps to a field.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

/// <summary>
/// 遊戲
/// - 戰力計算器
/// </summary>
public class GCalculate
{
    #region 屬性數值,計算器

    /// <summary>
    /// 計算武將能力: base stats (evolved growth when isEvo) plus blood, then every bonus gathered
    /// into a sManTemp2 (star item, equipment, ties, rank, skills, encyclopedia, login, partners,
    /// evolution, step-up) and applied by CountManTemp2; also fills Skill and BattlePoint.
    /// dbIdx is the star position (255 = not placed).
    /// </summary>
    public static void CountManTemp(byte dbIdx, int manIdx, sItemType starItem, byte stackNum, BagSys.BagData[] equips, sSaveMan man, ref sBatTemp result, bool isEvo)
    {
        // The result is reset first, so both early returns below hand back this default value with
        // no stats and no score.
        result = new sBatTemp(true);
        if (man.ID == 0)
            return;
        sWarriorType warrior = GData.Inst.GetWarriorType(man.ID);
        // A warrior missing from the type table has no stats to count.
        if (warrior.Id == 0)
            return;

        sManTemp temp = new sManTemp();
        sManTemp2 temp2 = new sManTemp2();

        // isEvo picks the growth rates used here and also the ties list further down, so one
        // warrior can be counted with or without evolution.
        if (isEvo)
            GetEvoBaseManTemp(man.Level.Lv, warrior, ref temp);
        else
            GetBaseManTemp(man.Level.Lv, warrior, ref temp);
        // Blood bonuses go into temp, the base record, not into temp2, so the percentage bonuses
        // applied later in CountManTemp2 also scale them.
        GetBloodManTemp(man, ref temp);

        // Skill levels are written into result.Skill here because GetSkillManTemp reads that array
        // below; calling it later would drop the passive skill bonuses.
        GetSkillTemp(man.Level.Lv, man.Rank, warrior, ref result.Skill, manIdx);

        // The star, login and partner bonuses depend on the star slot, and a dbIdx of 255 makes
        // all three add nothing.
        GetStarManTemp(dbIdx, starItem, stackNum, ref temp2);
        GetEquipManTemp(man.EquipAy, equips, ref temp2);
        GetTiesManTemp(man.Ties, isEvo ? warrior.EvoNewTies : warrior.Ties, ref temp2);
        GetRankManTemp(man.Rank, manIdx, ref temp2);
        GetSkillManTemp(result.Skill, ref temp2);
        GetEncyclopediaManTemp(ref temp2);
        GetEveryDayManTemp(dbIdx, ref temp2);
        GetPartnerManTemp(dbIdx, ref temp2);
        GetEvoEquipManTemp(manIdx, ref temp2);
        // The evolved-only bonuses follow isEvo, so a "before evolution" preview leaves them out.
        if (isEvo)
        {
            GetEvoFinManTemp(manIdx, ref temp2);
            GetEvoSkillManTemp(manIdx, ref temp2);
        }
        GetEquipEaterManTemp(manIdx, ref temp2);

        // Attack, Hit, Speed and the other derived stats are only built here, from the summed
        // attributes.
        CountManTemp2(ref temp, temp2);
        result.ManTemp = temp;
        // ManTemp has to be assigned before this call, since the score is read from
        // result.ManTemp.
        result.BattlePoint = CacutelateBattlePoint(result);
    }

    /// <summary>
    /// 將template2數值轉成將template數值
    /// </summary>
    public static void CountManTemp2(ref sManTemp temp, sManTemp2 temp2)
    {
        // flatVal keeps a derived stat's value already in temp so it can be added back after the
        // percentage, without being scaled.
        int flatVal = 0;
        //--------------------------------------------------------------------
        //計算四圍
        temp.Str = countPC(temp.Str, temp2.PStr) + temp2.Str;
        temp.Vit = countPC(temp.Vit, temp2.PVit) + temp2.Vit;
        temp.Dex = countPC(temp.Dex, temp2.PDex) + temp2.Dex;
        temp.Imp = countPC(temp.Imp, temp2.PImp) + temp2.Imp;

        // These float copies hold the attributes after all bonuses, and every derived stat below
        // is built from them.
        float fstr = temp.Str;
        float fvit = temp.Vit;
        float fdex = temp.Dex;
        float fimp = temp.Imp;

        //--------------------------------------------------------------------
        //計算八項數值
        //攻擊 = 力量
        temp.Attack = (int)temp.Str;
        temp.Attack = countPC(temp.Attack, temp2.PAttack) + temp2.Attack;
        //防禦 = 體力 * 1.5
        temp.Defense = (int)(fvit * 1.5f);
        temp.Defense = countPC(temp.Defense, temp2.PDefense) + temp2.Defense;
        //體力計算
        temp.Hp = (int)temp.Vit + temp.Hp;
        temp.Hp = countPC(temp.Hp, temp2.PHp) + temp2.Hp;
        //命中 = 敏捷 * 0.3
        flatVal = temp.Hit;
        temp.Hit = (int)(fdex * 0.3f);
        temp.Hit = countPC(temp.Hit, temp2.PHit) + flatVal + temp2.Hit;
        //格擋 = 魔力 * 0.3
        flatVal = temp.Parry;
        temp.Parry = (int)(fimp * 0.3f);
        temp.Parry = countPC(temp.Parry, temp2.PParry) + flatVal + temp2.Parry;
        //閃躲 = 敏捷 * 0.3
        flatVal = temp.Dodge;
        temp.Dodge = (int)(fdex * 0.3f);
        temp.Dodge = countPC(temp.Dodge , temp2.PDodge) + flatVal + temp2.Dodge;
        //致命 = 力量 * 0.3
        flatVal = temp.Critical;
        temp.Critical = (int)(fstr * 0.3f);
        temp.Critical = countPC(temp.Critical, temp2.PCritical) + flatVal + temp2.Critical;
        //要害 = 體力 * 0.3
        flatVal = temp.DefCrit;
        temp.DefCrit = (int)(fvit * 0.3f);
        temp.DefCrit = countPC(temp.DefCrit, temp2.PDefCrit) + flatVal + temp2.DefCrit;
        //必殺 = 魔力 * 0.2
        temp.ImposingHurt = (int)(fimp * 0.2f);
        temp.ImposingHurt = countPC(temp.ImposingHurt, temp2.PImposingHurt) + temp2.ImposingHurt;
        //速度 = 敏捷
        temp.Speed = (int)fdex;
        temp.Speed = countPC(temp.Speed, temp2.PSpeed) + temp2.Speed;
        //反擊 = 魔力 * 0.2
        temp.StrikeBack = (int)(fimp * 0.2f);
        temp.StrikeBack = countPC(temp.StrikeBack, temp2.PStrikeBack) + temp2.StrikeBack;
    }

    /// <summary>
    /// 取得晶石戰力 
    /// </summary>
    private static void GetStarManTemp(byte starIdx, sItemType starItem, int stackNum, ref sManTemp2 temp)
    {
        // 255 marks a warrior not on a star slot, and such a warrior gets no crystal bonus.
        if (starIdx == byte.MaxValue)
            return;

        int temp1 = 0;

        int flatVal = 0;

        int value = 0;

        byte kind = 0;

        if (starItem.ID == 0)
            return;

        // Slots come in rows of three. Indices 0-2 use the item's base attribute, 3-5 its
        // AddAttrAy[1] and 6-8 its AddAttrAy[0]. For example, index 4 falls in row 1. An index of
        // 9 or more matches no case, leaves kind 0 and adds nothing.
        temp1 = starIdx;
        temp1 /= 3;
        switch (temp1)
        {
            case 0:
                value = starItem.BaseValue;
                kind = (byte)starItem.BaseKind;
                break;
            case 1:
                value = starItem.AddAttrAy[1].Value;
                kind = (byte)starItem.AddAttrAy[1].Kind;
                break;
            case 2:
                value = starItem.AddAttrAy[0].Value;
                kind = (byte)starItem.AddAttrAy[0].Kind;
                break;
        }
        // The value scales with the stack count: 20 with a stack of 3 adds 60.
        flatVal = stackNum;
        value *= flatVal;

        SetManTemp2Value(kind, value,ref temp);
    }

    /// <summary>
    /// 取得技能戰力
    /// </summary>
    private static void GetSkillTemp(ushort lv, ushort rank, sWarriorType warrior, ref sId2nLv[] temp, int manIdx)
    {
        byte temp1 = (byte)0;
        int flatVal = temp.Length;
        // A rank outside 0 to the warrior's maximum is treated as rank 0 before SKILL_LVPAGE is
        // indexed.
        if (!GCheck.CheckRankNum(rank, manIdx)) rank = 0;
        temp1 = GConst.SKILL_LVPAGE[(int)rank];
        // The loop runs over the output array's length and indexes warrior.Skill with the same i,
        // so that array must be at least as long. Each skill the level has reached gets the same
        // rank-based level, and skills not yet reached keep what the array held.
        for (var i = 0; i < flatVal; i++)
        {
            if (lv >= warrior.Skill[i].Lv)
            {
                temp[i].Id = warrior.Skill[i].Id;
                temp[i].Lv = temp1;
            }
        }
    }

    /// <summary>
    /// 計算基礎數值
    /// </summary>
    private static int CountBase(ushort lv, ushort gp)
    {
        float temp1 = 0f;
        float temp2 = 0f;
        temp1 = lv;
        temp2 = gp;
        //以人物[總等級*氣質成長倍率/10]
        temp1 = temp1 * temp2 / 10;
        return (int)temp1;
    }

    /// <summary>
    /// 計算%數值
    /// </summary>
    private static int countPC(int abase, int pc)
    {
        float temp1 = 0f;
        float temp2 = 0f;
        temp1 = abase;
        temp2 = pc;
        // pc is in per mille, so 100 means +10%: countPC(333, 100) gives 366.3, cut to 366. A pc
        // of 0 returns the base unchanged, and a negative pc lowers it.
        if (pc != 0)
            temp1 *= 1f + temp2 / 1000;
        return (int)temp1;
    }
    #endregion

    #region 人物基礎戰力

    /// <summary>
    /// 取得人物基礎戰力
    /// </summary>
    public static void GetBaseManTemp(ushort lv, sWarriorType warrior, ref sManTemp temp)
    {
        // Only the four attributes are written; each is the type's base value plus level growth
        // from CountBase.
        temp.Str = warrior.BaseProp.STR + CountBase(lv, warrior.GrowProp.STR);
        temp.Vit = warrior.BaseProp.VIT + CountBase(lv, warrior.GrowProp.VIT);
        temp.Dex = warrior.BaseProp.DEX + CountBase(lv, warrior.GrowProp.DEX);
        temp.Imp = warrior.BaseProp.IMP + CountBase(lv, warrior.GrowProp.IMP);
    }
    /// <summary>
    /// Same as GetBaseManTemp, but with the evolved growth rates; the base values stay those of
    /// BaseProp.
    /// </summary>
    public static void GetEvoBaseManTemp(ushort lv, sWarriorType warrior, ref sManTemp temp)
    {
        temp.Str = warrior.BaseProp.STR + CountBase(lv, warrior.EvoNewProp.STR);
        temp.Vit = warrior.BaseProp.VIT + CountBase(lv, warrior.EvoNewProp.VIT);
        temp.Dex = warrior.BaseProp.DEX + CountBase(lv, warrior.EvoNewProp.DEX);
        temp.Imp = warrior.BaseProp.IMP + CountBase(lv, warrior.EvoNewProp.IMP);
    }

    /// <summary>
    /// 取得血脈戰力
    /// </summary>
    private static void GetBloodManTemp(sSaveMan man, ref sManTemp temp)
    {
        sBloodType bloodtype;
        sSaveBlood[] savebloods = man.Blood;

        int temp1 = 0;
        bool upCheck = false;
        // When CheckBloodLv(man, 7) holds, every blood bonus of this warrior is raised by 10% and
        // rounded down.
        if (BloodSys.Inst.CheckBloodLv(man, 7)) { upCheck = true; }

        for (int i = 0; i < savebloods.Length; i++)
        {
            // Empty blood slots carry ID 0 and are skipped.
            if (savebloods[i].ID == 0) continue;

            bloodtype = GData.Inst.GetBlood(savebloods[i].ID);
            // The bonus is the value per level times the slot's level. Value 12 at level 5 gives
            // 60, or floor(66.0) = 66 with the 10% raise.
            temp1 = bloodtype.V;            
            temp1 *= savebloods[i].Level;
            if (upCheck) { temp1 = Mathf.FloorToInt(temp1 * 1.1f); }

            SetManTempValue(bloodtype.Kind, temp1,ref temp);
        }
    }
    #endregion

    #region 玩家基礎戰力

    /// <summary>
    /// 取得羈絆戰力
    /// </summary>
    private static void GetTiesManTemp(byte saveTies, ushort[] tiesAy, ref sManTemp2 temp)
    {
        int len = tiesAy.Length;
        for (int i = 0; i < len; i++)
        {
            // A tie counts only when all bits of the mask GConst.C_FlagAy[i] are set in saveTies.
            // Tie IDs missing from the table add nothing.
            if (GCheck.CheckByteFlag(saveTies, (byte)i))
            {
                sTiesType Types = GData.Inst.GetTiesType(tiesAy[i]);
                if (Types.ID == 0) continue;
                SetManTemp2Value(Types.ValueKind, Types.Value,ref temp);
            }
        }
    }

    /// <summary>
    /// 取得階級戰力
    /// </summary>
    private static void GetRankManTemp(ushort rank, int manIdx, ref sManTemp2 temp)
    {
        // Rank 0 and out-of-range ranks give no bonus. Otherwise the same RANK_LVPAGE value is
        // added to all four attribute percentages, which countPC reads as per mille.
        if (rank == 0) return;
        if (!GCheck.CheckRankNum(rank, manIdx)) return;
        temp.PStr += GConst.RANK_LVPAGE[(int)rank];
        temp.PVit += GConst.RANK_LVPAGE[(int)rank];
        temp.PDex += GConst.RANK_LVPAGE[(int)rank];
        temp.PImp += GConst.RANK_LVPAGE[(int)rank];
    }
    #endregion

    #region 附加戰力

    /// <summary>
    /// 取得己裝戰力
    /// </summary>
    private static void GetEquipManTemp(byte[] equipLvAy, BagSys.BagData[] equipAy, ref sManTemp2 temp)
    {
        if (equipAy.Length == 0) return;
        int len = equipAy.Length;
        for (int i = 0; i < len; i++)
        {
            var itemType = equipAy[i].ItemData;
            // An item's Kind is a 1-based part number that selects the matching entry of
            // equipLvAy. Empty items and parts beyond that array are skipped.
            if (itemType.ID != 0 && itemType.Kind <= equipLvAy.Length)
            {
                float etemp1, etemp2;
                etemp1 = equipLvAy[itemType.Kind - 1];
                // The growth rate comes from the bag entry's StackNum. Base 100, part level 5 and
                // rate 2.5 give 100 + 12.5 = 112.5, truncated to 112.
                etemp2 = GData.Inst.GetGrowData(equipAy[i].StackNum).V;
                float rate = etemp1 * etemp2;
                etemp1 = itemType.BaseValue + rate;
                SetManTemp2Value((byte)itemType.BaseKind, (int)etemp1,ref temp);
                int count = itemType.AddAttrAy.Length;
                // Extra attributes are added at face value, not scaled by the part level.
                for (int j = 0; j < count; j++)
                {
                    SetManTemp2Value((byte)itemType.AddAttrAy[j].Kind, itemType.AddAttrAy[j].Value, ref temp);
                }
            }
        }
    }

    /// <summary>
    /// 取得技能戰力
    /// </summary>
    private static void GetSkillManTemp(sId2nLv[] skillAy, ref sManTemp2 temp)
    {
        // Exactly four skill slots and three effects per skill are read, so skillAy needs at least
        // four entries.
        int len = 4;
        int skillId = 0;
        int len2 = 3;
        for (int i = 0; i < len; i++)
        {
            int temp3;
            sSkillType skillType = GData.Inst.GetSkillType(skillAy[i].Id);
            if (skillType.ID == 0) continue;
            // Only skills of type 2, and within them effects with ID 1, give stat bonuses.
            // Column[2] holds the target kind and Column[4] the amount.
            if (skillType.SkillType != 2) continue;
            for (int j = 0; j < len2; j++)
            {
                if (skillType.SkillEffect[j].ID != 1) continue;
                // The amount grows by PowerUp for each level above 1, and level 0 counts as 1.
                // Content 50 with PowerUp 10 at level 3 gives 50 + 2 * 10 = 70.
                skillId = skillAy[i].Lv - 1;
                if (skillId < 0) skillId = 0;
                temp3 = skillType.SkillEffect[j].Column[4].Content + skillId * skillType.SkillEffect[j].Column[4].PowerUp;
                SetManTemp2Value((byte)skillType.SkillEffect[j].Column[2].Content, temp3,ref temp);
            }
        }
    }

    /// <summary>
    /// 取得效果戰力
    /// </summary>
    private static void GetEncyclopediaManTemp(ref sManTemp2 temp)
    {
        // AddValueToManTemp2 moves only flat values, so these buffs never reach the percentage
        // fields.
        sManTemp addition = EncyclopediaSys.Inst.BuffInfo;
        AddValueToManTemp2(ref temp, addition);
    }

    /// <summary>
    /// 取得帳號戰力
    /// </summary>
    private static void GetEveryDayManTemp(int starindex, ref sManTemp2 temp)
    {
        if (starindex == byte.MaxValue)
        {
            return;
        }

        int val1 = 0;
        byte val2 = 0;
        int flatVal = starindex;
        // Uses the same rows of three as GetStarManTemp. Row 0 adds BackAdd to Critical (kind 11),
        // row 1 adds MidAdd to DefCrit (kind 12) and row 2 adds FrontAdd to Hp (kind 7). A zero
        // amount or an index of 9 or more adds nothing.
        flatVal /= 3;
        switch (flatVal)
        {
            case 0:
                val1 = (int)LoginPrizeSys.Inst.NowAdd.BackAdd;
                val2 = 11;
                break;
            case 1:
                val1 = LoginPrizeSys.Inst.NowAdd.MidAdd;
                val2 = 12;
                break;
            case 2:
                val1 = (int)LoginPrizeSys.Inst.NowAdd.FrontAdd;
                val2 = 7;
                break;
        }
        if (val1 != 0)
        {
            SetManTemp2Value(val2, val1, ref temp);
        }
    }

    #endregion

    #region 夥伴戰力

    /// <summary>
    /// 計算夥伴附加戰力
    /// </summary>
    public static void CalculatePartner()
    {
        // The sum is rebuilt from scratch on each call and stored in
        // GPlayerData.PartnerCalculateTemp, which GetPartnerManTemp reads. Partner changes
        // therefore reach a warrior's stats only after this runs and the warrior is recounted.
        sManTemp temp = new sManTemp();
        
        byte partnerType = 0;
         byte kind = 0;
         int powerpoint = 0;
        // Eight partner slots are scanned, and IsUse values 1 and 2 both count as active.
        for (byte i = 0; i < 8; i++)
        {
            if (GPlayerData.Inst.PartnerInfo[i].IsUse == 1 || GPlayerData.Inst.PartnerInfo[i].IsUse == 2)
            {
                kind = 0;
                partnerType = 0;
                powerpoint = 0;

                partnerType = StarPositionSys.Inst.GetPartnerKind(i);
                powerpoint = StarPositionSys.Inst.GetPartnerPowerPoint(i);
                // Partner type maps to a SetManTempValue kind: 1 Str, 2 Dex, 3 Imp, 4 Vit, 5 Hp, 6
                // Hit, 7 Parry, 8 Dodge, 9 Critical, 10 DefCrit. Any other type leaves kind 0,
                // which SetManTempValue ignores.
                switch (partnerType)
                {
                    case 1:
                        kind = 1;
                        break;
                    case 2:
                        kind = 3;
                        break;
                    case 3:
                        kind = 4;
                        break;
                    case 4:
                        kind = 2;
                        break;
                    case 5:
                        kind = 7;
                        break;
                    case 6:
                        kind = 8;
                        break;
                    case 7:
                        kind = 9;
                        break;
                    case 8:
                        kind = 10;
                        break;
                    case 9:
                        kind = 11;
                        break;
                    case 10:
                        kind = 12;
                        break;
                }
                if (powerpoint != 0)
                {
                    SetManTempValue(kind, powerpoint, ref temp);
                }
            }
        }
        GPlayerData.Inst.PartnerCalculateTemp = temp;
    }

    /// <summary>
    /// 取得夥伴戰力
    /// </summary>
    private static void GetPartnerManTemp(int starindex, ref sManTemp2 temp)
    {
        // Warriors not on a star slot get no partner bonus, and each placed warrior gets the whole
        // cached total.
        if (starindex == byte.MaxValue)
        {
            return;
        }
        AddValueToManTemp2(ref temp, GPlayerData.Inst.PartnerCalculateTemp);
    }
    #endregion

    #region 進階戰力

    /// <summary>
    /// 進階裝備加成戰力計算
    /// </summary>
    /// <param name="temp"></param>
    private static void GetEvoEquipManTemp(int manIdx, ref sManTemp2 temp)
    {
        // This runs for every warrior whatever isEvo is, unlike the two evolution bonuses that
        // CountManTemp guards.
        EvolutionSys.Inst.GetEvoEquipTotalValue(manIdx, ref temp);
    }

    /// <summary>
    /// 進階最終加成戰力計算
    /// </summary>
    /// <param name="temp"></param>
    private static void GetEvoFinManTemp(int manIdx, ref sManTemp2 temp)
    {
        sEvoData evoData = GPlayerData.Inst.GetEvoData((byte)manIdx);
        // Only evolution data of Kind 3 or 4 gives this bonus.
        if (evoData.Kind != 3 && evoData.Kind != 4) return;

        // The warrior is looked up through the saved player data at manIdx, not from the sSaveMan
        // passed to CountManTemp.
        sWarriorType wtype = GData.Inst.GetWarriorType(GPlayerData.Inst.GetSaveMan(manIdx).ID);
        int[] atid = new int[2];
        int[] atval = new int[2];
        EvolutionSys.Inst.GetEvoFinAddAtr(ref atid, ref atval, wtype);
        // As used here, element 0 of each array is an attribute kind and element 1 its amount, so
        // two bonuses are added.
        SetManTemp2Value((byte)atid[0], atid[1], ref temp);
        SetManTemp2Value((byte)atval[0], atval[1], ref temp);
    }

    /// <summary>
    /// 進階訓練穴位加成戰力計算
    /// </summary>
    /// <param name="manIdx"></param>
    /// <param name="temp"></param>
    private static void GetEvoSkillManTemp(int manIdx, ref sManTemp2 temp)
    {
        sEvoData evoData = GPlayerData.Inst.GetEvoData((byte)manIdx);
        if (evoData.Kind != 3 && evoData.Kind != 4) return;
        sManTemp up = new sManTemp();
        sManTemp down = new sManTemp();
        EvolutionSys.Inst.GetEvoTrainTotalAddAtr(ref up, ref down, (byte)manIdx);
        // Only the up totals are added; down is filled by the call but not applied here.
        AddValueToManTemp2(ref temp, up);
    }

    /// <summary>
    /// 強化裝備加成戰力計算
    /// </summary>
    /// <param name="temp"></param>
    private static void GetEquipEaterManTemp(int manIdx, ref sManTemp2 temp)
    {
        int stepUpIdx = GPlayerData.Inst.GetStepUpData((byte)manIdx);
        // A negative step-up index means the warrior has no step-up data, so no bonus is added.
        if (stepUpIdx < 0) return;
        EquipEaterSys.Inst.GetEquipEaterAddAtr(ref temp, (byte)manIdx, (byte)stepUpIdx);
    }
    #endregion

    #region SetValue

    /// <summary>
    /// 將manTemp數值加到manTemp2
    /// </summary>
    public static void AddValueToManTemp2(ref sManTemp2 temp, sManTemp avalue)
    {
        // Only the fifteen flat fields are summed; the P-prefixed percentage fields of temp are
        // left as they are.
        temp.Str += avalue.Str;
        temp.Vit += avalue.Vit;
        temp.Dex += avalue.Dex;
        temp.Imp += avalue.Imp;
        //------------------------------------------------------------
        temp.Attack += avalue.Attack;
        temp.Defense += avalue.Defense;
        temp.Hp += avalue.Hp;
        //------------------------------------------------------------
        temp.Hit += avalue.Hit;
        temp.Parry += avalue.Parry;
        temp.Dodge += avalue.Dodge;
        //------------------------------------------------------------
        temp.Critical += avalue.Critical;
        temp.DefCrit += avalue.DefCrit;
        temp.ImposingHurt += avalue.ImposingHurt;
        //------------------------------------------------------------
        temp.Speed += avalue.Speed;
        temp.StrikeBack += avalue.StrikeBack;
    }

    /// <summary>
    /// 使用kind設定數值到manTemp
    /// </summary>
    public static void SetManTempValue(byte kind, int avalue, ref sManTemp temp)
    {
        // Kinds 1-15 add to the matching flat field; 0 and any other value are ignored without
        // error.
        switch (kind)
        {
            case 1:
                temp.Str += avalue;
                return;
            case 2:
                temp.Vit += avalue;
                return;
            case 3:
                temp.Dex += avalue;
                return;
            case 4:
                temp.Imp += avalue;
                return;
            case 5:
                temp.Attack += avalue;
                return;
            case 6:
                temp.Defense += avalue;
                return;
            case 7:
                temp.Hp += avalue;
                return;
            case 8:
                temp.Hit += avalue;
                return;
            case 9:
                temp.Parry += avalue;
                return;
            case 10:
                temp.Dodge += avalue;
                return;
            case 11:
                temp.Critical += avalue;
                return;
            case 12:
                temp.DefCrit += avalue;
                return;
            case 13:
                temp.ImposingHurt += avalue;
                return;
            case 14:
                temp.Speed += avalue;
                return;
            case 15:
                temp.StrikeBack += avalue;
                return;
        }
    }

    /// <summary>
    /// 使用kind設定數值到manTemp2
    /// </summary>
    public static void SetManTemp2Value(byte kind, int avalue, ref sManTemp2 temp)
    {
        // Kinds 1-15 add to the flat fields and 16-30 to the percentage fields in the same order,
        // so a percentage kind is its flat kind plus 15 (Str 1, PStr 16). Unknown kinds are
        // ignored.
        switch (kind)
        {
            case 1:
                temp.Str += avalue;
                return;
            case 2:
                temp.Vit += avalue;
                return;
            case 3:
                temp.Dex += avalue;
                return;
            case 4:
                temp.Imp += avalue;
                return;
            case 5:
                temp.Attack += avalue;
                return;
            case 6:
                temp.Defense += avalue;
                return;
            case 7:
                temp.Hp += avalue;
                return;
            case 8:
                temp.Hit += avalue;
                return;
            case 9:
                temp.Parry += avalue;
                return;
            case 10:
                temp.Dodge += avalue;
                return;
            case 11:
                temp.Critical += avalue;
                return;
            case 12:
                temp.DefCrit += avalue;
                return;
            case 13:
                temp.ImposingHurt += avalue;
                return;
            case 14:
                temp.Speed += avalue;
                return;
            case 15:
                temp.StrikeBack += avalue;
                return;

            case 16:
                temp.PStr += avalue;
                return;
            case 17:
                temp.PVit += avalue;
                return;
            case 18:
                temp.PDex += avalue;
                return;
            case 19:
                temp.PImp += avalue;
                return;
            case 20:
                temp.PAttack += avalue;
                return;
            case 21:
                temp.PDefense += avalue;
                return;
            case 22:
                temp.PHp += avalue;
                return;
            case 23:
                temp.PHit += avalue;
                return;
            case 24:
                temp.PParry += avalue;
                return;
            case 25:
                temp.PDodge += avalue;
                return;
            case 26:
                temp.PCritical += avalue;
                return;
            case 27:
                temp.PDefCrit += avalue;
                return;
            case 28:
                temp.PImposingHurt += avalue;
                return;
            case 29:
                temp.PSpeed += avalue;
                return;
            case 30:
                temp.PStrikeBack += avalue;
                return;
        }
    }
    #endregion

    #region 戰力計算方程式
    /// <summary>
    /// 取得隊伍戰力值
    /// </summary>
    public static uint GetTotalBattlePoint()
    {
        // Sums the BattlePoint already stored for each team slot without recounting anything, so
        // the stored sBatTemp values must be current.
        uint totalvalue = 0;
        sSaveStar starteam = GPlayerData.Inst.GetSaveStar();
        for (int i = 0; i < starteam.PosAy.Length; ++i)
        {
            // -1 marks an empty position.
            if (starteam.PosAy[i] == -1)
                continue;

            sBatTemp orbaseParm = GPlayerData.Inst.GetBatTemp(starteam.PosAy[i]);
            totalvalue += orbaseParm.BattlePoint;
        }
        return totalvalue;
    }

    /// <summary>
    /// 計算戰力值
    /// </summary>
    public static uint CacutelateBattlePoint(sBatTemp batTemp)
    {
        // Each stat is weighted and floored on its own before it is added: Attack 135 adds
        // floor(175.5) = 175, and Defense 100 adds 60.
        uint result = 0;
        sManTemp manTemp = batTemp.ManTemp;

        AddBp(ref result, manTemp.Attack * 1.3f); //攻擊力
        AddBp(ref result, manTemp.Defense * 0.6f); //防禦力
        AddBp(ref result, manTemp.Hp * 0.3f); //生命值
        AddBp(ref result, manTemp.Hit * 0.3f); //命中率
        AddBp(ref result, manTemp.Parry * 0.2f); //格檔率
        AddBp(ref result, manTemp.Dodge * 0.2f); //閃躲率
        AddBp(ref result, manTemp.Critical * 0.3f); //致命率
        AddBp(ref result, manTemp.DefCrit * 0.3f); //弱點率
        AddBp(ref result, manTemp.ImposingHurt); //必殺
        AddBp(ref result, manTemp.Speed); //速度
        AddBp(ref result, manTemp.StrikeBack * 0.2f); //反擊率
        return result;
    }

    /// <summary>
    /// Rounds down before converting, so 1.9 adds 1.
    /// </summary>
    public static void AddBp(ref uint bp, float val)
    {
        bp += (uint)Mathf.FloorToInt(val);
    }
    #endregion
}
