/*
 * Produces repeatable random numbers by reading values from precomputed tables held by GData,
 * addressed by a page number starting at 1 and an index from 0 to 99. ReSet stores a shared static
 * cursor (page, index, step), and RD(r) reads the value under it, scales it by r/100, truncates,
 * then moves the index on by the step. When the index reaches 100 it rolls to the next page, and
 * past the last page it wraps to page 1. The ref overload keeps the cursor in the caller's
 * variables instead and, through Compute_RD, builds values above 100 from several draws treated as
 * base-100 digits.
 */
using System;

/// <summary>
/// BattleRD亂數
/// </summary>
public static class BattleRD
{


    //起始頁數、起始亂數值、亂數位移
    static byte mStartPage;
    static byte mStartIndex;
    static byte mRange;

    //當前頁數、當前位數、
    static byte mNowPage;
    static byte mNowIndex;

    static int mGetNum;

    static byte Base_RD = 100;


    #region GetValue

    /// <summary>
    /// 取得亂數值
    /// </summary>
    /// <param name="rdPage"></param>
    /// <param name="rdIndex"></param>
    /// <param name="rdRange"></param>
    /// <returns></returns>    
    static int Get_RDValue(ref byte rdPage, ref byte rdIndex, byte rdRange)
    {
        //超過亂數數量的時候
        if (rdIndex >= Base_RD)
        {
            // Rolls into the next page, keeping the overshoot, e.g. index 103 becomes page+1,
            // index 3.
            rdPage++;
            rdIndex -= Base_RD;
        }

        //超過上限(百)的時候
        if (rdPage > GData.Inst.GetRDPageCount() || rdPage == 0)
        {
            // Pages count from 1, so page 0 is also treated as out of range.
            rdPage = 1;
        }

        int returnValue = GData.Inst.GetRDPageCount(rdPage).Data[rdIndex];

        

        //演算下一個座標
        rdIndex += rdRange;
        return returnValue;

    }

    /// <summary>
    /// 取得計算完的亂數值
    /// </summary>
    /// <param name="r"></param>
    /// <param name="rdPage"></param>
    /// <param name="rdIndex"></param>
    /// <param name="rdRange"></param>
    /// <returns></returns>
    static int Compute_RD(int r, ref byte rdPage, ref byte rdIndex, ref byte rdRange)
    {
        // A zero step is written back as 1 through the ref.
        if (rdRange == 0)
            rdRange = 1;

        int num = r;
        int exp = 0;
        int rv = 0;

        // Counts extra base-100 digits: for r = 250, 249/100 is 2, so exp becomes 1 and two draws
        // are taken.
        while ((num - 1) / Base_RD > 0)
        {
            num /= Base_RD;
            exp++;
        }

        num = r;
        float value = 0;
        // 紀錄例數
        int Step = 1;

        // Tracing r = 250: the first pass cuts num to 2 and adds the raw draw v0; the last adds
        // trunc(v1/100*2)*100, giving v0 + that.
        for (int i = 0; i <= exp; i++)
        {
            if (num > Base_RD)
            {
                num /= Base_RD;
            }
            value = Get_RDValue(ref rdPage, ref rdIndex, rdRange);

            // Only the highest digit is scaled to the remaining part of r; lower digits use the
            // raw table value.
            if (i == exp)
                rv += ((int)Math.Truncate((value / Base_RD) * num)) * Step;
            else
                rv += (int)Math.Truncate(value * Step);


            Step *= Base_RD;

        }


        return rv;
    }

    #endregion

    /// <summary>
    /// Must be called before RD(int), which reads and advances these shared fields.
    /// </summary>
    public static void ReSet(byte rdPage, byte rdIndex, byte rdRange)
    {
        mStartPage = rdPage;
        mStartIndex = rdIndex;
        mRange = rdRange;

        //紀錄當前的
        mNowPage = mStartPage;
        mNowIndex = mStartIndex;

    }

    public static int RD(int r)
    {
        int returnValue = 0;
        float num = 0;


        if (mNowIndex >= Base_RD)
        {
            mNowPage++;
            mNowIndex -= Base_RD;
        }

        // Wraps to the first page after the last one.
        if (mNowPage > GData.Inst.GetRDPageCount())
        {
            mNowPage = 1;
        }

        num = GData.Inst.GetRDPageCount(mNowPage).Data[mNowIndex];

        // Scales the table value by r/100, e.g. value 37 with r = 10 gives 3.7, truncated to 3.
        num = num / Base_RD * r;
        returnValue = (int)Math.Truncate(num);

        mNowIndex += mRange;

        // Counts the draws taken through this overload.
        mGetNum++;

        return returnValue;
    }

    /// <summary>
    /// The cursor lives in the caller's variables and is advanced in place, leaving the static one
    /// untouched.
    /// </summary>
    public static int RD(int r, ref byte NowPage, ref byte NowIndex, ref byte Range)
    {
        int returnValue = 0;
        returnValue = Compute_RD(r, ref NowPage, ref NowIndex, ref Range);
        return returnValue;
    }
}
