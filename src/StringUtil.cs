/*
 * Builds asset and sprite names from numeric ids by zero-padding them, splits animation clip names
 * at '@' into a skeleton part and an action part, and turns game codes into display text by
 * looking up entries in GTextConst.Inst. Every method is static and keeps no state, so calls can
 * come in any order. The code-to-text switches mostly fall back to either the first entry or an
 * empty string for unknown codes, so a bad code yields a default label rather than an exception.
 * One skill-feature overload also runs its result through UITextParserUtil.ParseString so inline
 * tags in that text get expanded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WelbeTec;
using WelbeTec.DesignPattern;

public static class StringUtil
{
	/// <summary>
	/// Fill character for every PadLeftZero call, so padded ids read like 7 -&gt; "07".
	/// </summary>
	const char PADDING_CHAR = '0';

	/// <summary>
	/// Digit width shared by model names and effect names, e.g. 42 -&gt; "00042".
	/// </summary>
	const byte LEN_MODEL_NAME = 5;

	/// <summary>
	/// Default width used by the two-argument GetUIObjectPath.
	/// </summary>
	const byte LEN_UI_NUMBER = 2;

	/// <summary>
	/// Separator between the skeleton prefix and the action name in an animation clip name, as in
	/// "B123@Run".
	/// </summary>
	const char SPLITE_CHAR_ANIMATION = '@';

	const string TG_NAME = "TG";

	/// <summary>
	/// For format assets path.
	/// ★此處function成立的假設：數值必然為正值，才會用%02d來當作字串化完整位數之數值
	/// Reference： https://msdn.microsoft.com/en-us/library/txafckwd.aspx
	/// </summary>
	/// <returns>The UI object path.</returns>
	/// <param name="formatstr">Formatstr.</param>
	/// <param name="val">Value.</param>
	public static string GetUIObjectPath(string formatstr, int val)
	{
		// The format string must hold a {0} slot; for example "UI/Icon{0}" with val 3 gives
		// "UI/Icon03".
		return string.Format(formatstr, PadLeftZero(val, LEN_UI_NUMBER));
	}

	/// <summary>
	/// For format assets path.
	/// ★此處function成立的假設：數值必然為正值，才會用%02d來當作字串化完整位數之數值
	/// Reference： https://msdn.microsoft.com/en-us/library/txafckwd.aspx
	/// </summary>
	/// <returns>The UI object path.</returns>
	/// <param name="formatstr">Formatstr.</param>
	/// <param name="val">Value.</param>
	/// <param name="length">padding length.</param>
	public static string GetUIObjectPath(string formatstr, int val, byte length)
	{
		// Same as the other overload but with a caller-chosen width, e.g. val 7 and length 3 give
		// "007".
		return string.Format(formatstr, PadLeftZero(val, length));
	}
	/// <summary>
	/// Pad Left Zero: for "type D" display using.
	/// ★此處function成立的假設：數值必然為正值，才會用%02d來當作字串化完整位數之數值
	/// Reference： https://msdn.microsoft.com/en-us/library/txafckwd.aspx
	/// </summary>
	/// <returns>The left zero.</returns>
	/// <param name="num">Number.</param>
	/// <param name="totalwidth">Totalwidth.</param>
	public static string PadLeftZero(int num, byte totalwidth)
	{
		// PadLeft only adds characters and never truncates, so 123 at width 2 stays "123"; only
		// non-negative values give a plain zero-padded result.
		return num.ToString().PadLeft(totalwidth,PADDING_CHAR);
	}

	/// <summary>
	/// 取得Model 名稱 ，舉例，A數字五碼
	/// </summary>
	/// <returns>The model name.</returns>
	/// <param name="modchar">Modchar.</param>
	/// <param name="modid">Modid.</param>
	public static string GetModelName(string modchar, int modid)
	{
		// The prefix is kept as passed and the id is padded to five digits, e.g. "A" and 42 give
		// "A00042".
		return modchar + modid.ToString().PadLeft(LEN_MODEL_NAME ,PADDING_CHAR );
	}
	
	/// <summary>
	/// Gets the name of the effect.
	/// </summary>
	/// <returns>The effect name.</returns>
	/// <param name="id">Id.</param>
	public static string GetEffectName(ushort id)
	{
		// The ushort id widens to int for PadLeftZero, so 12 becomes "E00012".
		return "E" + PadLeftZero(id,LEN_MODEL_NAME);
	}
	
	public static string GetTGName(int tgNo)
	{
		// "D4" pads to four digits, so 7 gives "TG0007".
		return TG_NAME+tgNo.ToString("D4");
	}
	
	/// <summary>
	/// Returns the number after the first character of the part before '@', e.g. "B123@Run" -&gt;
	/// 123; returns 0 when there is no '@' or that part is not numeric.
	/// </summary>
	public static int SplitAnimaionSkeleton(string aniname)
	{
		string[] result = aniname.Split(new char[]{SPLITE_CHAR_ANIMATION});
		if(result.Length < 2)
		{
			return 0;
		}
		
		int id 		= 0;
		// Drops the one-character prefix, so "B123" becomes "123" before parsing.
		string temp = result[0].ToString().Remove(0 , 1);
		if(int.TryParse(temp , out id) == false)
		{
			return 0;
		}
		
		return id;
	}
	
	/// <summary>
	/// Returns the part after the first '@' in lower case, e.g. "B123@Run" -&gt; "run"; any further
	/// '@' segments are ignored, and a name without '@' gives an empty string.
	/// </summary>
	public static string SplitAnimaionName(string aniname)
	{
		string[] result = aniname.Split(new char[]{SPLITE_CHAR_ANIMATION});
		if(result.Length < 2)
		{
			return string.Empty;
		}

		return result[1].ToLower();
	}
	
	/// <summary>
	/// Returns the raw part before '@' with its prefix, e.g. "B123@Run" -&gt; "B123", or an empty
	/// string when there is no '@'.
	/// </summary>
	public static string GetBipName(string aniname)
	{
		string[] result = aniname.Split(new char[]{SPLITE_CHAR_ANIMATION});
		if(result.Length < 2)
		{
			return string.Empty;
		}
		
		return result[0];
	}
	
	
	/// <summary>
	/// Get the text of rank.
	/// </summary>
	/// <returns>The rank string.</returns>
	/// <param name="rank">Rank.</param>
	public static string Get_RankStr(byte rank)
	{
		// Ranks 1 to 5 map to consecutive text entries; any other value, including 0, falls back
		// to the rank 1 entry.
		switch (rank) 
		{
		case 1:
			return GTextConst.Inst[18978];
		case 2:
			return GTextConst.Inst[18979];
		case 3:
			return GTextConst.Inst[18980];
		case 4:
			return GTextConst.Inst[18981];
		case 5:
			return GTextConst.Inst[18982];
		default:
			return GTextConst.Inst[18978];
		}
	}
	
		
	/// <summary>
	/// Attrs to text.
	/// </summary>
	/// <returns>The to text.</returns>
	/// <param name="kind">Kind.</param>
	/// <param name="pvalue">Pvalue.</param>
	public static string  AttrToText(int kind, int pvalue)
	{
		// Kind 0 gives an empty string; any other kind gives "name : value", and a kind outside 1
		// to 15 gives just " : value" because its name is empty.
		if (kind == 0)
		{
			return "";
		}
		else
		{
			return  string.Format("{0} : {1}" ,AttrToTextNoValue(kind), pvalue);
		}
	}

	/// <summary>
	/// Attrs to text no value.
	/// </summary>
	/// <returns>The to text no value.</returns>
	/// <param name="kind">Kind.</param>
	public static string AttrToTextNoValue(int kind)
	{
		string result;
		// Kinds 1 to 15 map to 15 consecutive text entries; 0 and every other kind give an empty
		// string.
		switch (kind)
		{
			case 0:
		    default:
				result = "";
				break;
			case 1:
				result = GTextConst.Inst[22117];
				break;
			case 2:
				result = GTextConst.Inst[22118];
				break;
			case 3:
				result = GTextConst.Inst[22119];
				break;
			case 4:
				result = GTextConst.Inst[22120];
				break;
			case 5:
				result = GTextConst.Inst[22121];
				break;
			case 6:
				result = GTextConst.Inst[22122];
				break;
			case 7:
				result = GTextConst.Inst[22123];
				break;
			case 8:
				result = GTextConst.Inst[22124];
				break;
			case 9:
				result = GTextConst.Inst[22125];
				break;
			case 10:
				result = GTextConst.Inst[22126];
				break;
			case 11:
				result = GTextConst.Inst[22127];
				break;
			case 12:
				result = GTextConst.Inst[22128];
				break;
			case 13:
				result = GTextConst.Inst[22129];
				break;
			case 14:
				result = GTextConst.Inst[22130];
				break;
			case 15:
				result = GTextConst.Inst[22131];
				break;
		}

		return  result;
	}

	public static string GetSkillEffectStr(byte ID)
	{
		// Only IDs 3 to 9 have text; 8 and 9 do not follow the ascending order of the others, so
		// keep them as listed when editing, and other IDs give an empty string.
		switch (ID)
		{
			case 3:
			return GTextConst.Inst[22794];
			case 4:
			return GTextConst.Inst[22795];
			case 5:
			return GTextConst.Inst[22796];
			case 6:
			return GTextConst.Inst[22797];
			case 7:
			return GTextConst.Inst[22798];
			case 8:
			return GTextConst.Inst[22800];
			case 9:
			return GTextConst.Inst[22799];
		}
		return string.Empty;
	}


	/// <summary>
	/// Get Formation name.
	/// </summary>
	/// <returns>The formation name.</returns>
	/// <param name="kind">Kind.</param>
	public static string Get_FormationName(int kind)
	{
		// Kinds 1 to 5 map to consecutive entries; unknown kinds reuse the kind 1 entry.
		switch (kind)
		{
			case 1:
				return GTextConst.Inst[1010152];
			case 2:
				return GTextConst.Inst[1010153];
			case 3:
				return GTextConst.Inst[1010154];
			case 4:
				return GTextConst.Inst[1010155];
			case 5:
				return GTextConst.Inst[1010156];
			default:
				return GTextConst.Inst[1010152];
		}
	}
	
	/// <summary>
	/// Get Add dragon Soul Attribute.
	/// </summary>
	/// <returns>The add dragon soul STR.</returns>
	/// <param name="index">index.</param>
	/// <param name="aValue">a value.</param>
	public static string Get_AddDragonSoulStr(byte index, uint aValue)
	{
		// The entry for index fills the {0} slot of one shared template and aValue fills {1};
		// indexes above 4 reuse the index 0 name.
		switch (index)
		{
		case 0:
			return string.Format(GTextConst.Inst[1010167], GTextConst.Inst[16282], aValue);
		case 1:
			return string.Format(GTextConst.Inst[1010167], GTextConst.Inst[16283], aValue);
		case 2:
			return string.Format(GTextConst.Inst[1010167], GTextConst.Inst[16284], aValue);
		case 3:
			return string.Format(GTextConst.Inst[1010167], GTextConst.Inst[16285], aValue);
		case 4:
			return string.Format(GTextConst.Inst[1010167], GTextConst.Inst[16286], aValue);
		default:
			return string.Format(GTextConst.Inst[1010167], GTextConst.Inst[16282], aValue);
		}
	}

	/// <summary>
	/// Gets the buff status str.
	/// </summary>
	/// <returns>The buff status string.</returns>
	/// <param name="kind">Kind.</param>
	public static string GetBuffStatusStr(int kind)
	{
		// Kind 1 and any unlisted kind share one entry; the listed kinds 14 to 28 skip 24, 25 and
		// 27.
		switch (kind)
		{
		case 1:
			return GTextConst.Inst[18890];
		case 14:
			return GTextConst.Inst[18878];
		case 15:
			return GTextConst.Inst[18879];
		case 16:
			return GTextConst.Inst[18880];
		case 17:
			return GTextConst.Inst[18881];
		case 18:
			return GTextConst.Inst[18882];
		case 19:
			return GTextConst.Inst[18883];
		case 20:
			return GTextConst.Inst[18884];
		case 21:
			return GTextConst.Inst[18885];
		case 22:
			return GTextConst.Inst[18886];
		case 23:
			return GTextConst.Inst[18887];
		case 26:
			return GTextConst.Inst[18888];
		case 28:
			return GTextConst.Inst[18889];
		default:
			return GTextConst.Inst[18890];
		}
	}

	/// <summary>
	/// Gets the normal prize string.
	/// </summary>
	/// <returns>The normal prize string.</returns>
	/// <param name="kind">Kind.</param>
	public static string GetNormalPrizeStr(int kind)
	{
		// Kinds 1 to 7 map to consecutive entries; unknown kinds reuse the kind 1 entry.
		switch (kind)
		{
		case 1:
			return GTextConst.Inst[10141];
		case 2:
			return GTextConst.Inst[10142];
		case 3:
			return GTextConst.Inst[10143];
		case 4:
			return GTextConst.Inst[10144];
		case 5:
			return GTextConst.Inst[10145];
		case 6:
			return GTextConst.Inst[10146];
		case 7:
			return GTextConst.Inst[10147];
		default:
			return GTextConst.Inst[10141];
		}
	}

	/// <summary>
	/// Extension method on ushort that splits the code into a variant (ten-thousands) and a base id
	/// (last four digits).
	/// </summary>
	public static string GetSmallHeadText(this ushort module)
	{
		if (module == 0)
		{
			return string.Empty;
		}

		// For example, 30012 gives big 3 and small 12, so the name is "C00012_s3"; ushort limits
		// big to 0 through 6.
		int big       = module / 10000;
		int small     = module % 10000;
		// A code below 10000 uses variant 1, so 12 and 10012 both give "C00012_s1".
		if (big == 0)
		{
			return string.Format("C{0}_s1", small.ToString("D5"));
		}
		
		return string.Format("C{0}_s{1}", small.ToString("D5"), big);
	}

	/// <summary>
	/// Same split as GetSmallHeadText but with the "_b" suffix, e.g. 30012 -&gt; "C00012_b3", and 0
	/// gives an empty string; this one is not an extension method.
	/// </summary>
	public static string GetBigHeadText(ushort module)
	{
		if (module == 0)
		{
			return string.Empty;
		}

		int big       = module / 10000;
		int small     = module % 10000;
		if (big == 0)
		{
			return string.Format("C{0}_b1", small.ToString("D5"));
		}
		
		return string.Format("C{0}_b{1}", small.ToString("D5"), big);
	}

	public static string GetSkillSprName(ushort num)
	{
		// Pads to three digits, e.g. 5 -> "skill_005".
		return string.Format("skill_{0}", num.ToString("D3"));
	}

	/// <summary>
	/// Zero means no property and gives an empty string; otherwise 3 -&gt; "property_03".
	/// </summary>
	public static string GetPropertySpriteName(byte no)
	{
		if (no == 0)
		{
			return string.Empty;
		}
		
		return string.Format("property_{0}", no.ToString("D2"));
	}
	
	public static string GetSkillRangeStr(ushort kind)
	{
		string strName = string.Empty;
		// Kinds 1 to 7 have text; any other kind leaves the empty default.
		switch (kind)
		{
		case 1:
			strName = GTextConst.Inst[22148];
			break;
		case 2:
			strName = GTextConst.Inst[22149];
			break;
		case 3:
			strName = GTextConst.Inst[22150];
			break;
		case 4:
			strName = GTextConst.Inst[22151];
			break;
		case 5:
			strName = GTextConst.Inst[22152];
			break;
		case 6:
			strName = GTextConst.Inst[22153];
			break;
		case 7:
			strName = GTextConst.Inst[22154];
			break;
		}
		return strName;
	}

	public static string GetSkillTargetTypeStr(ushort kind)
	{
		string strName = string.Empty;
		// Kinds 16 and 17 share one entry, as do 19 and 20; kinds 1 to 3 are not in ascending
		// entry order, and kinds outside 1 to 20 give an empty string.
		switch (kind)
		{
		case 1:
			strName = GTextConst.Inst[22638];
			break;
		case 2:
			strName = GTextConst.Inst[22637];
			break;
		case 3:
			strName = GTextConst.Inst[22654];
			break;
		case 4:
			strName = GTextConst.Inst[22639];
			break;
		case 5:
			strName = GTextConst.Inst[22640];
			break;
		case 6:
			strName = GTextConst.Inst[22641];
			break;
		case 7:
			strName = GTextConst.Inst[22642];
			break;
		case 8:
			strName = GTextConst.Inst[22643];
			break;
		case 9:
			strName = GTextConst.Inst[22644];
			break;
		case 10:
			strName = GTextConst.Inst[22645];
			break;
		case 11:
			strName = GTextConst.Inst[22646];
			break;
		case 12:
			strName = GTextConst.Inst[22647];
			break;
		case 13:
			strName = GTextConst.Inst[22648];
			break;
		case 14:
			strName = GTextConst.Inst[22649];
			break;
		case 15:
			strName = GTextConst.Inst[22650];
			break;
		case 16:
			strName = GTextConst.Inst[22651];
			break;
		case 17:
			strName = GTextConst.Inst[22651];
			break;
		case 18:
			strName = GTextConst.Inst[22652];
			break;
		case 19:
			strName = GTextConst.Inst[22653];
			break;
		case 20:
			strName = GTextConst.Inst[22653];
			break;
		}

		return strName;
	}

	public static string GetSkillFeatureStr(ushort kind)
	{
		string strName = string.Empty;
		// Kinds 1 to 10 map to consecutive entries; others give an empty string.
		switch (kind)
		{
		case 1:
			strName = GTextConst.Inst[22155];
			break;
		case 2:
			strName = GTextConst.Inst[22156];
			break;
		case 3:
			strName = GTextConst.Inst[22157];
			break;
		case 4:
			strName = GTextConst.Inst[22158];
			break;
		case 5:
			strName = GTextConst.Inst[22159];
			break;
		case 6:
			strName = GTextConst.Inst[22160];
			break;
		case 7:
			strName = GTextConst.Inst[22161];
			break;
		case 8:
			strName = GTextConst.Inst[22162];
			break;
		case 9:
			strName = GTextConst.Inst[22163];
			break;
		case 10:
			strName = GTextConst.Inst[22164];
			break;
		}
		return strName;
	}

	/// <summary>
	/// Each fea value names a pair of four labels A to D (entries 22140 to 22143): isLeft picks the
	/// first of the pair and false picks the second. The pairs are 1=A, 2=A+B, 3=A+C, 4=A+D, 5=B,
	/// 6=B+C, 7=B+D, 8=C, 9=C+D and 10=D, and a single-label value gives an empty right side.
	/// </summary>
	public static string GetSkillFeatureStr(ushort fea,bool isLeft)
	{
		string strName = string.Empty;
		switch (fea)
		{
		case 0:
			if(isLeft)
			{
				strName = string.Empty;
			}
			else
			{
				strName = string.Empty;
			}
			break;
		case 1:
			if(isLeft)
			{
				strName = GTextConst.Inst[22140];
			}
			else
			{
				strName = string.Empty;
			}
			break;
		case 2:
			if (isLeft)
			{
				strName = GTextConst.Inst[22140];
			}
			else
			{
				strName = GTextConst.Inst[22141];
			}
			break;
		case 3:
			if (isLeft)
			{
				strName = GTextConst.Inst[22140];
			}
			else
			{
				strName = GTextConst.Inst[22142];
			}
			break;
		case 4:
			if (isLeft)
			{
				strName = GTextConst.Inst[22140];
			}
			else
			{
				strName = GTextConst.Inst[22143];
			}
			break;
		case 5:
			if (isLeft)
			{
				strName = GTextConst.Inst[22141];
			}
			else
			{
				strName = string.Empty;
			}
			break;
		case 6:
			if (isLeft)
			{
				strName = GTextConst.Inst[22141];
			}
			else
			{
				strName = GTextConst.Inst[22142];
			}
			break;
		case 7:
			if (isLeft)
			{
				strName = GTextConst.Inst[22141];
			}
			else
			{
				strName = GTextConst.Inst[22143];
			}
			break;
		case 8:
			if (isLeft)
			{
				strName = GTextConst.Inst[22142];
			}
			else
			{
				strName = string.Empty;
			}
			break;
		case 9:
			if (isLeft)
			{
				strName = GTextConst.Inst[22142];
			}
			else
			{
				strName = GTextConst.Inst[22143];
			}
			break;
		case 10:
			if (isLeft)
			{
				strName = GTextConst.Inst[22143];
			}
			else
			{
				strName = string.Empty;
			}
			break;
		}
		// Tags inside the chosen text are expanded here; an empty string has no tags and comes
		// back empty.
		return UITextParserUtil.ParseString(strName);
	}

	public static string GetCelebrationSpr(ushort iconNum)
	{
		string path = string.Empty;
		// "{0:00}" pads to at least two digits, so 5 -> "Active_05" and 123 -> "Active_123".
		path = "Active_{0:00}";
		path = string.Format(path, iconNum);
		return path;
	}

	public static string GetItemSprName(ushort iconNum)
	{
		string sprpath = string.Empty;
		// Five-digit padding, e.g. 42 -> "item00042".
		sprpath = string.Format("item{0}", PadLeftZero(iconNum, 5));				
		return sprpath;
	}
	
	public static string GetBigSprName(ushort BigiconNum)
	{
		string sprpath = string.Empty;
		// No padding is applied, so 7 gives "N_BOD_7".
		sprpath = string.Format("N_BOD_{0}", BigiconNum);		
		return sprpath;
	}
	
	public static string ShowTimeBySeconds(float value)
	{
		// Hours absorb whole days so the result never wraps at 24, e.g. 90061 seconds (1 day
		// 1:01:01) gives "25:01:01"; the Seconds component drops fractions, so 3725.9 gives
		// "01:02:05".
		TimeSpan timeSpan = TimeSpan.FromSeconds(value);
		return string.Format("{0}:{1}:{2}", PadLeftZero(timeSpan.Days * 24 + timeSpan.Hours, 2), PadLeftZero(timeSpan.Minutes, 2), PadLeftZero(timeSpan.Seconds, 2));
	}
}
