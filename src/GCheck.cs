/*
 * Shared range and flag checks used by the stat calculator and elsewhere, plus a debug comparison
 * of client and server stat records. Both flag tests read their bit masks from GConst.C_FlagAy.
 * CheckRankNum asks RankSys for the warrior's top rank, while the other range checks use fixed
 * bounds. CheckInfo reports every combat stat whose local and server values differ.
 */
using WelbeTec.DesignPattern;
using UnityEngine;
using System.Text;

public static class GCheck
{
    /// <summary>
    /// 確認byte flag是否有值
    /// </summary>
    public static bool CheckByteFlag(byte val, byte idx)
    {
        // The mask comes from C_FlagAy[idx], and the test is true only when all its bits are set
        // in val; idx must be a valid index into that table.
        byte flatVal = GConst.C_FlagAy[idx];
        return (val & flatVal) == flatVal; ;
    }

    /// <summary>
    /// 確認byte flag是否有值
    /// </summary>
    public static bool CheckByteFlag(ushort No, params byte[] FlagAy)
    {
        // No is a 1-based bit number across the bytes: No 10 gives byte 1 and mask C_FlagAy[1]. No
        // 0, or No above eight times the byte count, returns false.
        if (No > 0 && No <= FlagAy.Length * 8)
        {
            ushort mod;
            ushort idx = (ushort)((No - 1) / 8);
            ushort iMod = (ushort)((No - 1) % 8 + 1);
            mod = (ushort)GConst.C_FlagAy[iMod - 1];
            if (idx >= 0 && idx <= FlagAy.Length - 1)
            {
                if ((FlagAy[idx] & mod) == mod)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 檢視索引是否可用
    /// </summary>
    public static bool ChkIdx(System.Array aAy, long idx)
    {
        // Returns false for a null array, an index out of range or a null element. GetValue boxes
        // non-nullable value-type elements, so those never count as null.
        if (aAy == null) { return false; }
        if (idx < 0 || idx >= aAy.Length) { return false; }
        if (aAy.GetValue(idx) == null) { return false; }
        return true;
    }

    /// <summary>
    /// 檢查左右頁
    /// </summary>
    public static bool CheckMaxPage(ref int nowPage, int allPage)
    {
        // Advances nowPage by one only when the result stays at or below allPage. Page 3 of 3
        // returns false and leaves nowPage at 3.
        if ((nowPage + 1) > (allPage))
        {
            return false;
        }
        nowPage = nowPage + 1;
        return true;
    }

    /// <summary>
    /// 檢查左右頁
    /// </summary>
    public static bool CheckMinPage(ref int nowPage, int minPage)
    {
        // Steps back only while the result stays at or above minPage; when this returns false,
        // nowPage is unchanged.
        if ((nowPage - 1) < (minPage))
        {
            return false;
        }
        nowPage = nowPage - 1;
        return true;
    }

    /// <summary>
    /// 檢查階級編號數值
    /// </summary>
    public static bool CheckRankNum(int num, int manIdx)
    {
        // The range is inclusive at both ends, from 0 to GetMaxRank(manIdx). GCalculate checks
        // this before indexing its rank tables and treats a failing rank as 0 or as no bonus.
        if (num >= 0 && num <= (WelbeTec.DesignPattern.Singleton<RankSys>.Inst.GetMaxRank(manIdx))) { return true; }
        return false;
    }

    /// <summary>
    /// 確認資料傳入編號
    /// </summary>
    public static bool CheckWarriorID(long id)
    {
        // Valid IDs run from 1 to 6000, so 0 and negatives fail.
        if (id > 0 && id <= 6000) return true;
        return false;
    }

    /// <summary>
    /// 確認作戰使用的編號
    /// </summary>
    public static bool CheckWarriorIdx(int index)
    {
        // Accepts 0 to 99 inclusive.
        if (index >= 0 && index < 100) return true;
        return false;
    }

    /// <summary>
    /// 確認宇宙位置編號
    /// </summary>
    public static bool CheckStarPosID(int id)
    {
        // Nine star positions, 0 to 8: the same indices GCalculate splits into three rows of
        // three.
        if (id >= 0 && id < 9) return true;
        return false;
    }

    /// <summary>
    /// 確認裝備部位
    /// </summary>
    public static bool CheckEquipPartIdx(int partidx)
    {
        // Five equipment parts, numbered 0 to 4.
        if (partidx >= 0 && partidx < 5) return true;
        else return false;
    }

    #region 人物資料數值 檢視

    /// <summary>
    /// 人物數值檢查工具
    /// </summary>
    /// <param name="clientTemp"></param>
    /// <param name="severTemp"></param>
    /// <returns></returns>
    public static string CheckInfo(sBatTemp clientTemp, sBatTemp severTemp)
    {

        // check turns false on the first mismatch. Each differing field adds one line naming the
        // field and both values, so several mismatches give several lines.
        bool check = true;
        StringBuilder sb = new StringBuilder();
        if (clientTemp.ManTemp.Attack.Equals(severTemp.ManTemp.Attack) == false)
        {
            sb.AppendFormat("Attack Different Local: {0} with server:{1}", clientTemp.ManTemp.Attack, severTemp.ManTemp.Attack);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Critical.Equals(severTemp.ManTemp.Critical) == false)
        {
            sb.AppendFormat("Critical Different Local: {0} with server:{1}", clientTemp.ManTemp.Critical, severTemp.ManTemp.Critical);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.DefCrit.Equals(severTemp.ManTemp.DefCrit) == false)
        {
            sb.AppendFormat("DefCrit Different Local: {0} with server:{1}", clientTemp.ManTemp.DefCrit, severTemp.ManTemp.DefCrit);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Defense.Equals(severTemp.ManTemp.Defense) == false)
        {
            sb.AppendFormat("Defense Different Local: {0} with server:{1}", clientTemp.ManTemp.Defense, severTemp.ManTemp.Defense);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Dex.Equals(severTemp.ManTemp.Dex) == false)
        {
            sb.AppendFormat("Dex Different Local: {0} with server:{1}", clientTemp.ManTemp.Dex, severTemp.ManTemp.Dex);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Dodge.Equals(severTemp.ManTemp.Dodge) == false)
        {
            sb.AppendFormat("Dodge Different Local: {0} with server:{1}", clientTemp.ManTemp.Dodge, severTemp.ManTemp.Dodge);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Hit.Equals(severTemp.ManTemp.Hit) == false)
        {
            sb.AppendFormat("Hit Different Local: {0} with server:{1}", clientTemp.ManTemp.Hit, severTemp.ManTemp.Hit);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Hp.Equals(severTemp.ManTemp.Hp) == false)
        {
            sb.AppendFormat("Hp Different Local: {0} with server:{1}", clientTemp.ManTemp.Hp, severTemp.ManTemp.Hp);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Imp.Equals(severTemp.ManTemp.Imp) == false)
        {
            sb.AppendFormat("Imp Different Local: {0} with server:{1}", clientTemp.ManTemp.Imp, severTemp.ManTemp.Imp);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.ImposingHurt.Equals(severTemp.ManTemp.ImposingHurt) == false)
        {
            sb.AppendFormat("ImposingHurt Different Local: {0} with server:{1}", clientTemp.ManTemp.ImposingHurt, severTemp.ManTemp.ImposingHurt);
            sb.AppendLine();
            check = false;
        }
        if (clientTemp.ManTemp.Parry.Equals(severTemp.ManTemp.Parry) == false)
        {
            sb.AppendFormat("Parry Different Local: {0} with server:{1}", clientTemp.ManTemp.Parry, severTemp.ManTemp.Parry);
            sb.AppendLine();
            check = false;
        }
        if (clientTemp.ManTemp.Speed.Equals(severTemp.ManTemp.Speed) == false)
        {
            sb.AppendFormat("Speed Different Local: {0} with server:{1}", clientTemp.ManTemp.Speed, severTemp.ManTemp.Speed);
            sb.AppendLine();
            check = false;
        }
        if (clientTemp.ManTemp.Str.Equals(severTemp.ManTemp.Str) == false)
        {
            sb.AppendFormat("Str Different Local: {0} with server:{1}", clientTemp.ManTemp.Str, severTemp.ManTemp.Str);
            sb.AppendLine();
            check = false;
        }
        if (clientTemp.ManTemp.StrikeBack.Equals(severTemp.ManTemp.StrikeBack) == false)
        {
            sb.AppendFormat("StrikeBack Different Local: {0} with server:{1}", clientTemp.ManTemp.StrikeBack, severTemp.ManTemp.StrikeBack);
            sb.AppendLine();
            check = false;
        }

        if (clientTemp.ManTemp.Vit.Equals(severTemp.ManTemp.Vit) == false)
        {
            sb.AppendFormat("Vit Different Local: {0} with server:{1}", clientTemp.ManTemp.Vit, severTemp.ManTemp.Vit);
            sb.AppendLine();
            check = false;
        }

        // Only ManTemp's fifteen fields are compared, not Skill or BattlePoint. A full match
        // returns the fixed text the Same instead of an empty string.
        if (check == false)
        {
            return sb.ToString();
        }
        return "the Same";
    }
    #endregion
}
