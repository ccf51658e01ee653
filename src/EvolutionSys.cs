using UnityEngine;
using WelbeTec.DesignPattern;

/// <summary>
/// 進化系統. A warrior's evolution (sEvoData) goes through three states:
/// Kind 0 - not chosen yet; the player picks type 1 or 2 (SendChooseMsg).
/// Kind 1/2 - equipment growth: Level runs 0..150, five pieces of 30 stages each (SendUpgrade);
///   at 150 the master item evolves the warrior (SendEvolutionMsg), below it the reset item
///   forgets the growth.
/// Kind 3/4 - evolved, training: Road (1..15, GConst.EvoRoadAy) is the path through the ten
///   training skills and Level the levels trained along it, 30 per skill (SendLearnEvoSkill).
/// The server answers with the new sEvoData (4,2) and the results (4,40..4,44, GSocket.EvolutionBattle.cs).
/// </summary>
public class EvolutionSys : Singleton<EvolutionSys>
{
    /// <summary>The warrior (save index) the evolution screens show.</summary>
    public byte NowManIdx { get; set; }

    #region 查詢

    /// <summary>Evolved (training) kinds: 3 and 4.</summary>
    public bool CheckIsEvo(byte evoKind)
    {
        return evoKind == 3 || evoKind == 4;
    }

    /// <summary>The evolution type (1 or 2) of a kind, or -1 for kind 0.</summary>
    public int GetEvoKind(byte kind)
    {
        switch (kind)
        {
            case 1:
            case 3:
                return 1;
            case 2:
            case 4:
                return 2;
        }
        return -1;
    }

    public string GetEvoIcon(byte kind)
    {
        int type = GetEvoKind(kind);
        // The atlas names of the two type icons aren't in src; they are named after the type.
        return type < 0 ? string.Empty : string.Format("EVO_{0:00}", type);
    }

    /// <summary>The name of the evolution type, the same texts the choose buttons use.</summary>
    public string GetWarEvoTypeStr(byte kind)
    {
        switch (GetEvoKind(kind))
        {
            case 1:
                return GTextConst.Inst[22675];
            case 2:
                return GTextConst.Inst[22676];
        }
        return string.Empty;
    }

    public string GetEvoTrainRoadName(byte kind)
    {
        // No own text for the training title is in src; the type name is shown.
        return GetWarEvoTypeStr(kind);
    }

    /// <summary>Name of the equipment piece being grown (one text per piece, with the type word).</summary>
    public string GetEvoEquipNameStr(sEvoData data)
    {
        string typeWord = string.Empty;
        if (data.Kind == 1)
        {
            typeWord = GTextConst.Inst[22713];
        }
        else if (data.Kind == 2)
        {
            typeWord = GTextConst.Inst[22714];
        }
        int piece = Mathf.Clamp(data.Level / GConst.MAX_EVOLUTION_EQUIP_LV, 0, GConst.MAX_EVOLUTION_EQUIP_NUN - 1);
        return string.Format(GTextConst.Inst[(uint)(22707 + piece)], typeWord);
    }

    /// <summary>How many evolution items of the kind's type are in the bag.</summary>
    public int GetEvoItemNum(byte kind)
    {
        int type = GetEvoKind(kind);
        if (type < 0)
        {
            return 0;
        }
        return BagSys.Inst.GetItemNum(GConst.EVO_ITEM[type - 1]);
    }

    public int GetEvoSkillPoint(int manIdx)
    {
        sEvoData data = GPlayerData.Inst.GetEvoData((byte)manIdx);
        // The skill points are taken as the levels trained so far; no other count is in src.
        return CheckIsEvo(data.Kind) ? data.Level : 0;
    }

    /// <summary>The extra item a stage ending in 9 (9, 19, 29) needs.</summary>
    public ushort GetEvoStepUpItemID(byte lineNum)
    {
        int idx = Mathf.Clamp(lineNum / 10, 0, GConst.EVO_STEPUP_ITEM.Length - 1);
        return GConst.EVO_STEPUP_ITEM[idx];
    }

    /// <summary>How many growth items the next stage of the warrior's equipment costs.</summary>
    public int CaculateEquipUpItemNum(byte manIdx)
    {
        sEvoData data = GPlayerData.Inst.GetEvoData(manIdx);
        int stage = data.Level % GConst.MAX_EVOLUTION_EQUIP_LV;
        // Read as one count per ten-stage tier of a piece (EVO_EQUIP_TEN_RATE); the rule isn't spelt out in src.
        return GConst.EVO_EQUIP_TEN_RATE[Mathf.Clamp(stage / 10, 0, GConst.EVO_EQUIP_TEN_RATE.Length - 1)];
    }

    /// <summary>The two attributes (with their gain) that a stage of equipment piece `piece` adds.</summary>
    public void GetAtrString(int manIdx, int lineNum, int piece, ref string atr1, ref string atr2)
    {
        int p = Mathf.Clamp(piece, 0, GConst.MAX_EVOLUTION_EQUIP_NUN - 1);
        // Every stage of a piece adds the same values; src has no per-stage rule.
        atr1 = StringUtil.AttrToText(GConst.EVO_EQUIP_ATR_NUM[p][0], GConst.EVO_EQUIP_ATR_VALUE[p][0]);
        atr2 = StringUtil.AttrToText(GConst.EVO_EQUIP_ATR_NUM[p][1], GConst.EVO_EQUIP_ATR_VALUE[p][1]);
    }

    #endregion

    #region 培育路線

    /// <summary>The road the warrior trains on; false while no road is chosen.</summary>
    public bool GetEvoRoadData(sEvoData data, ref sEvoRoadData road)
    {
        if (data.Road < 1 || data.Road > GConst.EvoRoadAy.Length)
        {
            return false;
        }
        road = GConst.EvoRoadAy[data.Road - 1];
        return true;
    }

    /// <summary>hasSkill: skill idx (1..10) lies on the road; canLearn: it is the road's last,
    /// still trainable, skill.</summary>
    public void CheckHasSkill(ref bool hasSkill, ref bool canLearn, int idx, sEvoRoadData road)
    {
        hasSkill = IndexOnRoad(idx, road) >= 0;
        canLearn = hasSkill && LastSkill(road) == idx;
    }

    /// <summary>Level of skill idx on the road: skills are trained in road order, 30 levels each.</summary>
    public int GetSkillLv(int idx, sEvoRoadData road, sEvoData data)
    {
        int pos = IndexOnRoad(idx, road);
        if (pos < 0)
        {
            return 0;
        }
        return Mathf.Clamp(data.Level - pos * GConst.MAX_EVO_SKILL_LV, 0, GConst.MAX_EVO_SKILL_LV);
    }

    /// <summary>The next road (1..15) that ends in skill idx, or -1.</summary>
    public int CheckIsNextRoadSkill(int idx, sEvoRoadData road)
    {
        if (road.NextPoint == null)
        {
            return -1;
        }
        for (int i = 0; i < road.NextPoint.Length; i++)
        {
            int next = road.NextPoint[i];
            if (next >= 1 && next <= GConst.EvoRoadAy.Length && LastSkill(GConst.EvoRoadAy[next - 1]) == idx)
            {
                return next;
            }
        }
        return -1;
    }

    /// <summary>True when the skills before skill idx (its depth in the skill tree) are fully trained.</summary>
    public bool CheckBeforeIsFull(sEvoData data, int idx)
    {
        return data.Level >= SkillDepth(idx) * GConst.MAX_EVO_SKILL_LV;
    }

    private static int IndexOnRoad(int idx, sEvoRoadData road)
    {
        if (road.IncludePoint == null || idx <= 0)
        {
            return -1;
        }
        for (int i = 0; i < road.IncludePoint.Length; i++)
        {
            if (road.IncludePoint[i] == idx)
            {
                return i;
            }
        }
        return -1;
    }

    private static int LastSkill(sEvoRoadData road)
    {
        int last = 0;
        if (road.IncludePoint != null)
        {
            for (int i = 0; i < road.IncludePoint.Length; i++)
            {
                if (road.IncludePoint[i] != 0)
                {
                    last = road.IncludePoint[i];
                }
            }
        }
        return last;
    }

    private static int SkillDepth(int idx)
    {
        for (int r = 0; r < GConst.EvoRoadAy.Length; r++)
        {
            int pos = IndexOnRoad(idx, GConst.EvoRoadAy[r]);
            if (pos >= 0)
            {
                return pos;
            }
        }
        return 0;
    }

    #endregion

    #region 數值

    /// <summary>The two final bonuses of an evolved warrior as {attribute kind, amount}: the kinds
    /// of its feature (FEATURE_ATR_NUM), the amount from EVO_FIN_ADDATR.</summary>
    public void GetEvoFinAddAtr(ref int[] addAtr, ref int[] finAtr, sWarriorType war)
    {
        if (war.Feature < 1 || war.Feature > GConst.FEATURE_ATR_NUM.Length)
        {
            addAtr[0] = addAtr[1] = finAtr[0] = finAtr[1] = 0;
            return;
        }
        // Which warrior value picks the EVO_FIN_ADDATR entry isn't in src; Strength (3 grades) is used.
        int amount = GConst.EVO_FIN_ADDATR[Mathf.Clamp(war.Strength, 0, GConst.EVO_FIN_ADDATR.Length - 1)];
        byte[] kinds = GConst.FEATURE_ATR_NUM[war.Feature - 1];
        addAtr[0] = kinds[0];
        addAtr[1] = amount;
        finAtr[0] = kinds[1];
        finAtr[1] = amount;
    }

    /// <summary>What the grown equipment adds: every finished stage of a piece adds that piece's
    /// two attributes. An evolved warrior has all 150 stages.</summary>
    public void GetEvoEquipTotalValue(int manIdx, ref sManTemp2 temp)
    {
        sEvoData data = GPlayerData.Inst.GetEvoData((byte)manIdx);
        int level = 0;
        if (data.Kind == 1 || data.Kind == 2)
        {
            level = data.Level;
        }
        else if (CheckIsEvo(data.Kind))
        {
            level = GConst.MAX_EVOLUTION_EQUIP_LV * GConst.MAX_EVOLUTION_EQUIP_NUN;
        }
        for (int p = 0; p < GConst.MAX_EVOLUTION_EQUIP_NUN; p++)
        {
            int stages = Mathf.Clamp(level - p * GConst.MAX_EVOLUTION_EQUIP_LV, 0, GConst.MAX_EVOLUTION_EQUIP_LV);
            if (stages == 0)
            {
                break;
            }
            for (int k = 0; k < 2; k++)
            {
                GCalculate.SetManTemp2Value(GConst.EVO_EQUIP_ATR_NUM[p][k], GConst.EVO_EQUIP_ATR_VALUE[p][k] * stages, ref temp);
            }
        }
    }

    public void GetEvoTrainTotalAddAtr(ref sManTemp atrValue, ref sManTemp skillValue)
    {
        GetEvoTrainTotalAddAtr(ref atrValue, ref skillValue, NowManIdx);
    }

    /// <summary>atrValue: the stat bonuses (passive effects) of the trained skills at their levels.
    /// skillValue is left as given: what it should hold isn't in src, and no caller reads it.</summary>
    public void GetEvoTrainTotalAddAtr(ref sManTemp atrValue, ref sManTemp skillValue, byte manIdx)
    {
        sEvoData data = GPlayerData.Inst.GetEvoData(manIdx);
        sEvoRoadData road = new sEvoRoadData();
        if (!CheckIsEvo(data.Kind) || !GetEvoRoadData(data, ref road))
        {
            return;
        }
        for (int i = 0; i < road.IncludePoint.Length; i++)
        {
            int idx = road.IncludePoint[i];
            int lv = GetSkillLv(idx, road, data);
            if (idx == 0 || lv <= 0)
            {
                continue;
            }
            sSkillType skill = GetTrainSkillType(manIdx, data.Kind, idx);
            if (skill.ID == 0 || skill.SkillEffect == null)
            {
                continue;
            }
            for (int j = 0; j < skill.SkillEffect.Length; j++)
            {
                sSkillColumn[] col = skill.SkillEffect[j].Column;
                if (skill.SkillEffect[j].ID != 1 || col == null || col.Length <= 4)
                {
                    continue;
                }
                // As GCalculate reads passive effects: Column[2] the stat kind, Column[4] the amount.
                GCalculate.SetManTempValue((byte)col[2].Content, col[4].Content + (lv - 1) * col[4].PowerUp, ref atrValue);
            }
        }
    }

    /// <summary>The four special skills (7..10, the ends of the roads): name, value at the trained
    /// level (0 when not trained) and whether the value is a percentage.</summary>
    public void GetEvoTrainSpSkill(ref string[] names, ref int[] values, ref bool[] isPer, byte manIdx)
    {
        sEvoData data = GPlayerData.Inst.GetEvoData(manIdx);
        sEvoRoadData road = new sEvoRoadData();
        bool hasRoad = GetEvoRoadData(data, ref road);
        int first = GConst.MAX_EVOSKILL_NUM - GConst.EVO_SP_SKILL_NUM + 1;
        for (int i = 0; i < GConst.EVO_SP_SKILL_NUM && i < names.Length; i++)
        {
            int idx = first + i;
            sEvoSkillData sd = GetTrainSkillData(manIdx, data.Kind, idx);
            names[i] = sd.NameStr == 0 ? string.Empty : GTextConst.Inst[sd.NameStr];
            isPer[i] = idx > (int)EEvoSkill.PROTECTMIND;
            values[i] = 0;
            int lv = hasRoad ? GetSkillLv(idx, road, data) : 0;
            if (lv <= 0)
            {
                continue;
            }
            sSkillType skill = GData.Inst.GetSkillType(sd.ValueKind);
            if (skill.SkillEffect == null || skill.SkillEffect.Length == 0 || skill.SkillEffect[0].Column == null)
            {
                continue;
            }
            sSkillColumn c = skill.SkillEffect[0].Column[(int)EskillEffect.PARAM0];
            values[i] = c.Content + (lv - 1) * c.PowerUp;
        }
    }

    /// <summary>The training skill idx of the warrior's skill set (set 1 for kind 3, 2 for kind 4).</summary>
    private sEvoSkillData GetTrainSkillData(byte manIdx, byte kind, int idx)
    {
        sWarriorType war = GData.Inst.GetWarriorType(GPlayerData.Inst.GetSaveMan(manIdx).ID);
        byte set = (byte)(kind == 3 ? 1 : kind == 4 ? 2 : 0);
        if (GData.Inst.mEvoSkillData == null || war.EvoSkillType == 0 || set == 0)
        {
            return new sEvoSkillData();
        }
        return GData.Inst.GetEvoSkillData(war.EvoSkillType, set, (byte)idx);
    }

    private sSkillType GetTrainSkillType(byte manIdx, byte kind, int idx)
    {
        return GData.Inst.GetSkillType(GetTrainSkillData(manIdx, kind, idx).ValueKind);
    }

    #endregion

    #region 封包 (requests; the server answers on the same numbers, GSocket.EvolutionBattle.cs 4,40..4,44)

    /// <summary>Picks evolution type `kind` (1/2) for the warrior.</summary>
    public void SendChooseMsg(byte manIdx, byte kind)
    {
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(manIdx);
        TPacket.PushByte(kind);
        GSocket.SendMsg(4, 40);
    }

    /// <summary>Uses an item on the growth: GConst.EVO_USEITEM.MASTER_ITEM evolves (level 150),
    /// FORGET_SKILL resets it.</summary>
    public void SendEvolutionMsg(byte manIdx, byte useItem)
    {
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(manIdx);
        TPacket.PushByte(useItem);
        GSocket.SendMsg(4, 41);
    }

    /// <summary>Grows the warrior's equipment by one stage.</summary>
    public void SendUpgrade(byte manIdx)
    {
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(manIdx);
        GSocket.SendMsg(4, 42);
    }

    /// <summary>Trains one level; road is the new road to take, 0 to go on on the current one.</summary>
    public void SendLearnEvoSkill(byte manIdx, byte road)
    {
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(manIdx);
        TPacket.PushByte(road);
        GSocket.SendMsg(4, 43);
    }

    /// <summary>Resets the warrior's training (uses EVO_TRAIN_RESET_ITEMID).</summary>
    public void DoResetEvoTrain(byte manIdx)
    {
        GSocket.ProtocalFlag = true;
        TPacket.PushByte(manIdx);
        GSocket.SendMsg(4, 44);
    }

    #endregion

    #region 應答

    public void ChooseSucessMsg()
    {
        RenewRoleUI();
    }

    public void ChooseFailMsg(byte kind)
    {
        // The text for each failure code isn't in src.
        D.warn("Evolution choose failed: " + kind);
    }

    public void EvolutionSucess()
    {
        RenewRoleUI();
    }

    public void ResetEvoSucess()
    {
        RenewRoleUI();
    }

    /// <summary>Plays the success effect on the piece that just grew, then redraws.</summary>
    public void EquipUpSucessMsg()
    {
        UI027_Role ui = GetVisibleUI(27) as UI027_Role;
        if (ui == null)
        {
            return;
        }
        sEvoData data = GPlayerData.Inst.GetEvoData(NowManIdx);
        int piece = Mathf.Clamp((data.Level - 1) / GConst.MAX_EVOLUTION_EQUIP_LV, 0, GConst.MAX_EVOLUTION_EQUIP_NUN - 1);
        ui.UpdateData();
        ui.ShowEvoEquipUpSucessEffect(piece);
    }

    public void EquipUpFailMsg(byte kind)
    {
        // The text for each failure code isn't in src.
        D.warn("Evolution equipment growth failed: " + kind);
    }

    /// <summary>Warrior `no` trained a level on road `road`: the training screen redraws and plays
    /// the learn effect.</summary>
    public void LearnEvoSkillSucessMsg(byte no, byte road)
    {
        UI048_EvoTraining ui = GetVisibleUI(48) as UI048_EvoTraining;
        if (ui != null && no == NowManIdx)
        {
            ui.UpdateUI();
            ui.PlayLearnSkillEffect();
        }
        RenewRoleUI();
    }

    public void ResetEvoTrainSucess()
    {
        UI048_EvoTraining ui = GetVisibleUI(48) as UI048_EvoTraining;
        if (ui != null)
        {
            ui.UpdateUI();
        }
        RenewRoleUI();
    }

    private void RenewRoleUI()
    {
        UI027_Role ui = GetVisibleUI(27) as UI027_Role;
        if (ui != null)
        {
            ui.UpdateData();
        }
    }

    private static Component GetVisibleUI(int uiNum)
    {
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible(uiNum))
        {
            return null;
        }
        return MonoSingleton<UIManager>.Inst.GetUIComponent(uiNum);
    }

    #endregion
}
