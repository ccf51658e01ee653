/*
 * Static helpers for the game: time arithmetic, layer changes on GameObject trees, bit flags
 * packed into byte arrays, paging and cost math, banned-word filtering, zlib file copies, MD5
 * hashing, reward and experience formulas, and NGUI sprite and texture setup. Most members are
 * stateless statics. The instance members for word filtering and textures are reached through the
 * lazily created Inst. Filtering reads GData.Inst.IllegalNameAy, and texture swaps go through
 * TxtCacheMgr with a Drop before each Pick.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using WelbeTec.DesignPattern;
using UnityEngine;

public partial class GFunction
{
    private static GFunction instance = null;
    /// <summary>
    /// Creates the instance on the first read and returns the same object on every later read.
    /// </summary>
    public static GFunction Inst
    {
        get
        {
            if (instance == null)
            {
                instance = new GFunction();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns the absolute distance because the operands are swapped when EndTime is earlier.
    /// Example: a start of 10:00 and an end of 09:30 give 00:30:00, not a negative span.
    /// </summary>
    public static TimeSpan GetSubtract(TDateTime startTime, TDateTime EndTime)
    {
        TimeSpan subtrace;
        int result = EndTime.DotNETDateTime.CompareTo(startTime.DotNETDateTime);
        if (result == 1 || result == 0)
        {
            subtrace = EndTime.DotNETDateTime.Subtract(startTime.DotNETDateTime);
        }
        else
        {
            subtrace = startTime.DotNETDateTime.Subtract(EndTime.DotNETDateTime);
        }
        return subtrace;
    }

    public static long DelphiDateTimeToTick(double dateTime)
    {
        // The input counts days, with a fraction for the time of day, from the base date built
        // here. Multiplying by 24*60*60*10,000,000 converts days to 100-ns ticks. Example: 1.5
        // gives 1,296,000,000,000 ticks, which is noon of the day after the base date.
        return (long) (dateTime*24*60*60*10000000L) + new DateTime(1899, 12, 30).Ticks;
    }

    /// <summary>
    /// Moves every descendant of ParentObj to the layer named "ViewRole". ParentObj itself keeps
    /// its layer.
    /// </summary>
    public static void SetChildObjLayer(GameObject ParentObj, string LayerName)
    {
        for (int ix = 0; ix < ParentObj.transform.childCount; ++ix)
        {
            Transform child = ParentObj.transform.GetChild(ix);
            ViewRoleLayer(child.gameObject, LayerMask.NameToLayer("ViewRole"));
        }
    }

    public static void ViewRoleLayer(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        for (int ix = 0; ix < obj.transform.childCount; ++ix)
        {
            Transform child = obj.transform.GetChild(ix);
            ViewRoleLayer(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Flag numbers are 1-based: flag no lives in byte (no-1)/8, and its mask is
    /// GConst.C_FlagAy[(no-1)%8]. A value of 0, or a number past the array's capacity, is ignored.
    /// Example: in a 2-byte array, no 10 sets C_FlagAy[1] in byte 1, and no 17 does nothing.
    /// </summary>
    public static void Add_Flag(ref byte[] flagAy, ushort no)
    {
        if (no <= 0 || no > flagAy.Length*8)
        {
            return;
        }
        int hiword = (no - 1)/8;
        int loword = (no - 1)%8;
        byte flag = GConst.C_FlagAy[loword];
        flagAy[hiword] |= flag;
    }

    /// <summary>
    /// Unlike Add_Flag, no is a 0-based index into GConst.C_FlagAy. An index at or past the table's
    /// length leaves flag unchanged.
    /// </summary>
    public static void Add_ByteFlag(ref byte flag, byte no)
    {
        if (no >= GConst.C_FlagAy.Length)
        {
            return;
        }
        byte checkFlag = new byte();
        checkFlag = GConst.C_FlagAy[no];
        flag |= checkFlag;
    }

    /// <summary>
    /// Clears the bit Add_Flag sets for the same number, using the same range check.
    /// </summary>
    public static void Del_Flag(ref byte[] flagAy, ushort no)
    {
        if (no <= 0 || no > flagAy.Length*8)
        {
            return;
        }
        int hiword = (no - 1)/8;
        int loword = (no - 1)%8;
        byte flag = GConst.C_FlagAy[loword];
        flagAy[hiword] &= (byte) ~flag;
    }

    public static void Del_ByteFlag(ref byte flag, byte no)
    {
        if (no >= GConst.C_FlagAy.Length)
        {
            return;
        }
        byte checkFlag = new byte();
        checkFlag = GConst.C_FlagAy[no];
        flag &= (byte) ~checkFlag;
    }

    /// <summary>
    /// The max test runs first, so it wins when under is not below max. Values at or below under
    /// return min, and anything else is rounded up. Example: with under 5, max 20 and min 1, a cost
    /// of 12.3 gives 13 and a cost of 4 gives 1.
    /// </summary>
    public static int GetRealCost(float cost, int under, int max, int min)
    {
        
        if (cost >= max)
        {
            return max;
        }
        else if (cost <= under)
        {
            return min;
        }
        return Convert.ToInt32(Math.Ceiling(cost));
    }

    public static int GetMaxPage(int totalCount, int shownum, int interval)
    {
        // interval must be nonzero, because shownum/interval is integer division. Example: 25
        // items, 10 shown and an interval of 5 give ceil(5) - 2 + 1 = 4. A negative result becomes
        // 0.
        int maxpage = Mathf.CeilToInt((float) totalCount/interval) - shownum/interval + 1;
        return Mathf.Max(maxpage, 0);
    }

    public static int GetCurrentPage(float scrVal, float scrSize, int maxpage)
    {
        // Example: 2.7 / 1.0 with maxpage 4 gives 2. With maxpage 0, any non-negative page clamps
        // to -1.
        int page = Mathf.FloorToInt(scrVal / scrSize);
        return Mathf.Clamp(page, 0, maxpage - 1);
    }

    /// <summary>
    /// Drops the first character and parses the rest. Example: "B12" with an offset of 3 gives 15.
    /// A remainder that does not parse gives -1, while an empty name makes Remove throw.
    /// </summary>
    public static int GetIndexByUIObject(string name, int offset)
    {
        int index = -1;
        if (!int.TryParse(name.Remove(0, 1), out index))
        {
            return -1;
        }
        return index + offset;
    }
    
    /// <summary>
    /// True only when every bit of checkKind is set in category, so a checkKind of 0 always
    /// matches. Example: category 0x05 matches 0x04 but not 0x06.
    /// </summary>
    bool CheckCategory(byte category,int checkKind)
    {
        if ((category & checkKind) == checkKind)
            return true;
        return false; 
    }

    /// <summary>
    /// Stops at the first table entry that appears in inputStr as a case-sensitive substring and
    /// whose category covers checkKind. It then shows text 24007 once and returns true.
    /// </summary>
    public bool CheckIllegalString(string inputStr, int checkKind)
    {
        for (int ix = 0; ix < GData.Inst.IllegalNameAy.Length; ++ix)
        {
            if (inputStr.Contains(GData.Inst.IllegalNameAy[ix].IlleageStr) && 
                CheckCategory(GData.Inst.IllegalNameAy[ix].Category, checkKind))
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24007]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each matching word is replaced by asterisks of the same length, so the string keeps its
    /// length. Entries are applied in table order to the already masked text. Example: "abcd" with
    /// the entry "bc" becomes "a**d".
    /// </summary>
    public string ReplaceIllegalString(string inputStr, eIllegalKind checkKind)
    {
        for (int ix = 0; ix < GData.Inst.IllegalNameAy.Length; ++ix)
        {
            if (inputStr.Contains(GData.Inst.IllegalNameAy[ix].IlleageStr) &&
                CheckCategory(GData.Inst.IllegalNameAy[ix].Category, (int)checkKind))
            {
                string replace = string.Empty;
                replace = replace.PadLeft(GData.Inst.IllegalNameAy[ix].IlleageStr.Length, '*');
                inputStr = inputStr.Replace(GData.Inst.IllegalNameAy[ix].IlleageStr, replace);
            }
        }
        return inputStr;
    }

    /// <summary>
    /// Example: chapter 3 and stage 7 give 307. Keys stay distinct only while stageNo is below 100.
    /// </summary>
    public static ushort GetChallengeKey(byte chapter, byte stageNo)
    {
        return (ushort)(chapter * 100 + stageNo);
    }
    #region SyncFile
    /// <summary>
    /// Compresses at zlib level 9 and reports the uncompressed input length through size. A failed
    /// copy is only printed, and size keeps its old value. The zlib stream is closed before the
    /// file it writes to.
    /// </summary>
    public static void CompressFile(string inFile, string outFile, ref long size)
    {
        System.IO.FileStream _outFile = new System.IO.FileStream(outFile, System.IO.FileMode.Create);
        zlib.ZOutputStream outZStream = new zlib.ZOutputStream(_outFile, 9);
        System.IO.FileStream _inFile = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
        try
        {

            CopyStream(_inFile, outZStream);
            size = _inFile.Length;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        finally
        {
            outZStream.Close();
            _outFile.Close();
            _inFile.Close();
        }
    }

    /// <summary>
    /// Copies in 2048-byte chunks until Read returns 0, then flushes. It closes neither stream.
    /// </summary>
    private static void CopyStream(System.IO.Stream input, System.IO.Stream output)
    {
        byte[] buffer = new byte[2048];
        int len;
        while ((len = input.Read(buffer, 0, 2048)) > 0)
        {
            output.Write(buffer, 0, len);
        }
        output.Flush();
    }

    /// <summary>
    /// Same copy and cleanup as CompressFile, except that the zlib stream gets no compression level
    /// and no size is reported.
    /// </summary>
    public static void DecompressFile(string inFile, string outFile)
    {
        System.IO.FileStream _outFile = new System.IO.FileStream(outFile, System.IO.FileMode.Create);
        zlib.ZOutputStream outZStream = new zlib.ZOutputStream(_outFile);
        System.IO.FileStream _inFile = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
        try
        {
            CopyStream(_inFile, outZStream);

        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        finally
        {
            outZStream.Close();
            _outFile.Close();
            _inFile.Close();
        }
    }
    public static byte[] GetStringToBytes(string bitString)
    {
        return Encoding.UTF8.GetBytes(bitString);
    }

    public static string GetBytesToString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Hashes the input's ASCII bytes and returns 32 upper-case hex characters, two per byte via
    /// "X2".
    /// </summary>
    public static string SetHash(string input)
    {
        MD5 md5 = MD5.Create();
        byte[] bytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(bytes);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("X2"));
        }
        return builder.ToString();
    }
    #endregion
    /// <summary>
    /// Any rank outside 1-4, including 0, gives white.
    /// </summary>
    public static Color GetNameAptColor(byte apt)
    {
        Color nameClr;
        switch (apt)
        {
            case 1:
                nameClr = GColor.AptRankGreen;
                break;
            case 2:
                nameClr = GColor.AptRankBlue;
                break;
            case 3:
                nameClr = GColor.AptRankPurple;
                break;
            case 4:
                nameClr = GColor.AptRankGold;
                break;
            default:
                nameClr = GColor.White;
                break;
        }
        return nameClr;
    }
    /// <summary>
    /// Kinds above 10 are returned as the amount itself. Kind 1 gives 5000 + lv^1.5*5, kind 2 gives
    /// 2000 + lv^1.3*5, and other kinds up to 10 give 0, with the result truncated. Example: kind 1
    /// at level 16 gives 5000 + 64*5 = 5320.
    /// </summary>
    public static uint GetSpclMoney(uint kind, ushort lv)
    {
        double money = 0;

        if (kind <= 10)
        {
            switch (kind)
            {
                case 0x01:
                    money = 5000 + Math.Pow(lv, 1.5) * 5;
                    break;
                case 0x02:
                    money = 2000 + Math.Pow(lv, 1.3) * 5;
                    break;
            }
            return (uint)money;
        }
        return kind;
    }

    /// <summary>
    /// Kinds above 10 pass through unchanged. Otherwise the base 10+lv is scaled by 1.5 for kind 1,
    /// 2.5 for kind 2 and 0.5 for kind 4, and kept for other kinds. Example: kind 2 at level 10
    /// gives 20*2.5 = 50.
    /// </summary>
    public static uint GetManExp(uint kind, ushort lv)
    {
        uint exp = kind;

        if (exp <= 10)
        {
            float rst = 10 + lv;
            switch (exp)
            {
                case 1:
                rst *= 1.5f;
                    break;
                case 2:
                rst *= 2.5f;
                    break;
                case 3:
                    break;
                case 4:
                rst *= 0.5f;
                    break;
            }
            exp = (uint)rst;
        }
        return exp;
    }

    /// <summary>
    /// Kinds above 10 pass through unchanged. Otherwise the base 20+lv is tripled for kind 1, and
    /// for kind 3 it is tripled and then multiplied by (1+val). Example: kind 3 at level 10 with
    /// val 1 gives 30*3*2 = 180.
    /// </summary>
    public static uint GetWarriorExp(uint kind,ushort lv, int val = 0)
    {
        uint exp = kind;

        if (exp <= 10)
        {
            float rst = 20 + lv;
            switch (exp)
            {            
                case 1:
                rst *= 3;
                    break;
                case 2:
                    break;
                case 3:
                float upval = val;
                rst = rst * 3 * (1.0f + upval);
                    break;
            }
            exp = (uint)rst;
        }
        return exp;
    }


    /// <summary>
    /// Divides by 1024 at most three times, each time only if the quotient stays strictly above 1.
    /// Example: 1536 gives "1.50 Kb", but exactly 1024 stays "1024.00 Byte".
    /// </summary>
    public static string ConvertSize(long size)
    {
        double noSize = size;

        string added = "Byte";
        if (noSize / 1024 > 1)
        {
            noSize /= 1024;
            added = "Kb";
        }
        if (noSize / 1024 > 1)
        {
            noSize /= 1024;
            added = "Mb";
        }
        if (noSize / 1024 > 1)
        {
            noSize /= 1024;
            added = "Gb";
        }
        return string.Format("{0} {1}", noSize.ToString("0.00"), added);
    }

    /// <summary>
    /// Applies the WorldClear VIP value as a percentage and drops the fraction. Example: 1000 with
    /// a value of 150 gives 1500.
    /// </summary>
    public static uint GetStageVIPMoney(uint money)
    {
        ushort val = GData.Inst.GetVIPData((byte)eVipKind.WorldClear); 
        return (uint)Math.Truncate(money * val / 100.0);
    }
    /// <summary>
    /// If nothing is found under ActivityBackGround in Resources, the widget keeps its texture and
    /// scale.
    /// </summary>
    public void LoadActBackGround(string fileName, UITexture mBackGround)
    {
        UnityEngine.Object oBackGround = Resources.Load(string.Format("{0}/{1}", "ActivityBackGround", fileName));
        if (oBackGround)
        {
            mBackGround.transform.localScale = Vector3.one;
            mBackGround.mainTexture = oBackGround as Texture2D;
        }
    }
    /// <summary>
    /// Releases the shown texture from the cache and hides the widget by setting its scale to zero.
    /// The callback shows it again with the new head texture. Drop and Pick share the owner key
    /// this.ToString().
    /// </summary>
    public void SetHeadIcon(ushort model, UITexture tx)
    {
        if (tx != null && tx.mainTexture != null)
        {
            TxtCacheMgr.Inst.Drop(tx.mainTexture.name,this.ToString(), tx.material);
            tx.transform.localScale = Vector3.zero;
        }

        string path = StringUtil.GetBigHeadText(model);
        TxtCacheMgr.Inst.Pick(path,this.ToString(), (obj) =>
        {
            tx.transform.localScale = Vector3.one;
            tx.mainTexture = obj;
        });
    }

    /// <summary>
    /// Strengths 1-4 use the signle position at 25x25, and 5-6 use mutil at 48 wide by 23 high.
    /// Other values leave the sprite untouched.
    /// </summary>
    public static void SetStrengthSprite(UISprite strengthSprite, byte strength,Vector3 signle,Vector3 mutil)
    {
        switch (strength)
        {
            case 1:
                strengthSprite.spriteName = "H_ICON_44";
                strengthSprite.transform.localPosition = signle;
                strengthSprite.height = 25;
                strengthSprite.width = 25;
            break;
            case 2:
                strengthSprite.spriteName = "H_ICON_41";
                strengthSprite.transform.localPosition = signle;
                strengthSprite.height = 25;
                strengthSprite.width = 25;
            break;
            case 3:
                strengthSprite.spriteName = "H_ICON_39";
                strengthSprite.transform.localPosition = signle;
                strengthSprite.height = 25;
                strengthSprite.width = 25;
            break;
            case 4:
                strengthSprite.spriteName = "H_ICON_42";
                strengthSprite.transform.localPosition = signle;
                strengthSprite.height = 25;
                strengthSprite.width = 25;
            break;
            case 5:
                strengthSprite.spriteName = "H_ICON_40";
                strengthSprite.transform.localPosition = mutil;
                strengthSprite.height = 23;
                strengthSprite.width = 48;
            break; 
            case 6:
                strengthSprite.spriteName = "H_ICON_43";
                strengthSprite.transform.localPosition = mutil;
                strengthSprite.height = 23;
                strengthSprite.width = 48;
            break;
            
        }
        
    }

    /// <summary>
    /// Pairs one growth stat with its kind: 1 is STR, 2 VIT, 3 DEX and 4 IMP.
    /// </summary>
    private struct sFeature
    {
        public ushort GrowProp;
        public byte Kind;
    }

    /// <summary>
    /// Because sFeature is a struct, each Add copies the reused local, so later edits leave earlier
    /// entries unchanged.
    /// </summary>
    public static void SetFeature(sWarriorType warType, UISprite featureSprite)
    {
        List<sFeature> featureAy = new List<sFeature>();
        sFeature feature;
        feature = new sFeature();
        feature.GrowProp = (ushort)warType.GrowProp.STR;
        feature.Kind = 1;
        featureAy.Add(feature);

        feature.GrowProp = (ushort)warType.GrowProp.VIT;
        feature.Kind = 2;
        featureAy.Add(feature);

        feature.GrowProp = (ushort)warType.GrowProp.DEX;
        feature.Kind = 3;
        featureAy.Add(feature);

        feature.GrowProp = (ushort)warType.GrowProp.IMP;
        feature.Kind = 4;
        featureAy.Add(feature);
        featureAy.Sort(SortFeature);
        switch (featureAy[0].Kind)
        {
            case 1:
                featureSprite.spriteName = "H_ICON_38";
                break;
            case 2:
                featureSprite.spriteName = "H_ICON_37";
                break;
            case 3:
                featureSprite.spriteName = "H_ICON_35";
                break;
            case 4:
                featureSprite.spriteName = "H_ICON_36";
                break;
        }
    }

    /// <summary>
    /// Sorts the four stats in descending order and returns the kind of the first, which is the
    /// largest.
    /// </summary>
    public static byte GetFeatureKind(sWarriorType warType)
    {
        List<sFeature> featureAy = new List<sFeature>();
        sFeature feature;
        feature = new sFeature();
        feature.GrowProp = (ushort)warType.GrowProp.STR;
        feature.Kind = 1;
        featureAy.Add(feature);

        feature.GrowProp = (ushort)warType.GrowProp.VIT;
        feature.Kind = 2;
        featureAy.Add(feature);

        feature.GrowProp = (ushort)warType.GrowProp.DEX;
        feature.Kind = 3;
        featureAy.Add(feature);

        feature.GrowProp = (ushort)warType.GrowProp.IMP;
        feature.Kind = 4;
        featureAy.Add(feature);

        featureAy.Sort(SortFeature);

        return featureAy[0].Kind;
    }

    private static int SortFeature(sFeature a, sFeature b)
    {
        if (a.GrowProp > b.GrowProp)
        {
            return -1;
        }
        else if (a.GrowProp < b.GrowProp)
        {
            return 1;
        }
        else if (a.GrowProp == b.GrowProp)
        {
            return 1;
        }
        return 0;
    }

    public static int GetPoints(ushort Flag1, ushort Flag2)
    {
        // Puts Flag1's status in the upper 16 bits. Example: statuses 2 and 300 give 2*65536 + 300
        // = 131372.
        return GPlayerData.Inst.GetDynamicFlag(Flag1).Status * 65536 + GPlayerData.Inst.GetDynamicFlag(Flag2).Status;
    }
}
