/*
 * Turns game codes and elapsed times into display strings, each looked up by ID in the GTextConst
 * table. Every method picks a fixed text ID from its input and returns that table entry. Inputs
 * outside a method's mapped range give an empty string, except in GradeTo, which indexes an array
 * and throws past 21. LogoutTime measures against GData's server clock, not the device clock.
 */
using System;






public static class GText {

	/// <summary>
	/// Durations in minutes, compared against TotalMinutes in LogoutTime; for example ONE_DAY = 24
	/// × 60 = 1440 and ONE_WEEK = 7 × 1440 = 10080.
	/// </summary>
	private const int TWO_WEEK		= 20160;
	private const int ONE_WEEK		= 10080;
	private const int SIX_DAY		= 8640;
	private const int FIVE_DAY		= 7200;
	private const int FOUR_DAY		= 5760;
	private const int THREE_DAY		= 4320;
	private const int TWO_DAY		= 2880;
	private const int ONE_DAY		= 1440;
	private const int SIXTEEN_HOUR	= 960;
	private const int EIGHT_HOUR	= 480;
	private const int SIX_HOUR		= 360;
	private const int FOUR_HOUR		= 240;
	private const int TWO_HOUR		= 120;
	private const int ONE_HOUR		= 60;
	private const int THIRTY_MONUTE	= 30;
	private const int TWENTY_MINUTE	= 20;
	private const int TEN_MINUTE	= 10;
	private const int FIVE_MINUTE	= 5;
	private const int ONE_MINUTE	= 1;

	public static string GradeTo(byte lv) {
		//ID:0 ~ 21: 普通冒险者 ~ 诸神
		uint[] gradeIDAy = { 0, 12369, 14179, 14180, 14181, 14182, 14183, 14184, 14185, 14186, 14187, 14188, 14189, 14190, 14191, 14192, 14193, 14194, 14195, 14196, 14197, 14198 };
		// lv indexes the 22-entry array directly: 0 gives ID 0, which the GTextConst indexer turns
		// into an empty string, and an lv above 21 throws IndexOutOfRangeException.
		return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[gradeIDAy[lv]];
	}

	public static string LogoutTime() {
		// This overload takes no time and returns a single fixed text.
		return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18547];
	}

	/// <summary>
	/// 離線時間處理
	/// </summary>
	/// <param name="datetime">传入离线的时间</param>
	/// <returns></returns>
	public static string LogoutTime(TDateTime datetime) {
		System.DateTime nowDT = WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerDateTime;
		// Minutes elapsed from the logout time to the server's current time; a logout time in the
		// future gives a negative value, which takes the first branch.
		double min = nowDT.Subtract(datetime.DotNETDateTime).TotalMinutes;
		// Each bound is inclusive and checked from the smallest up, so the first one reached wins;
		// for example 45 minutes passes 30 and stops at ONE_HOUR, giving 18196, and exactly 60
		// minutes also gives 18196.
		if (min <= ONE_MINUTE) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18191];
		}
		if (min <= FIVE_MINUTE) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18192];
		}
		if (min <= TEN_MINUTE) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18193];
		}
		if (min <= TWENTY_MINUTE) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18194];
		}
		if (min <= THIRTY_MONUTE) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18195];
		}
		if (min <= ONE_HOUR) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18196];
		}
		if (min <= TWO_HOUR) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18197];
		}
		if (min <= FOUR_HOUR) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18198];
		}
		if (min <= SIX_HOUR) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18199];
		}
		if (min <= EIGHT_HOUR) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18200];
		}
		if (min <= SIXTEEN_HOUR) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18201];
		}
		if (min <= ONE_DAY) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18202];
		}
		if (min <= TWO_DAY) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18203];
		}
		if (min <= THREE_DAY) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18204];
		}
		if (min <= FOUR_DAY) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18205];
		}
		if (min <= FIVE_DAY) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18206];
		}
		if (min <= SIX_DAY) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18207];
		}
		if (min <= ONE_WEEK) {
			return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18208];
		}
		// Anything over ONE_WEEK, that is more than 10080 minutes, shares this last text.
		return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[18209];
	}

	public static string GetAttributeStr(byte atb) {
		// Attributes 1 to 5 map in order to IDs 22060 to 22064; any other value is logged and
		// yields an empty string.
		switch(atb) {
			case 1: {
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22060];
			}
			case 2: {
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22061];
			}
			case 3: {
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22062];
			}
			case 4: {
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22063];
			}
			case 5: {
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22064];
			}
			default:
			{
				D.log("取得屬性字串編號錯誤");
				return string.Empty;
			}
		}
	}

	public static string GetDefStarAppStr(ushort id) {
		// IDs 16 to 30 fold onto 1 to 15 and share their texts, so 18 becomes 3 and gives 22119;
		// 31 becomes 16 and 0 stays 0, and both reach the default case.
		if (id > 15) {
			id -= 15;
		}
		switch (id) {
			case 1:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22117];	}	// 主角生命增加
			case 2:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22118];	}	// 主角行动放慢
			case 3:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22119];	}	// 主角行動加快
			case 4:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22120];	}	// 成長值等級增加
			case 5:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22121];	}	// 成長值等級增加
			case 6:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22122];	}	// 经验值增加
			case 7:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22123];	}	// 经验值增加
			case 8:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22124];	}	// 金钱增加
			case 9:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22125];	}	// 金钱增加
			case 10:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22126];	}	// 魔物出现频率上升
			case 11:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22127];	}	// 魔物出现频率上升
			case 12:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22128];	}	// 召回卡提高召回机率
			case 13:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22129];	}	// 召回卡提高召回机率
			case 14:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22130];	}	// 补助费数值
			case 15:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22131];	}	// 补助费数值
			default:{	return string.Empty;												}
		}
	}

	public static string GetDefStarValueStr(ushort kind, int avalue) {
		// Kinds below 16 show the raw value, and kinds 16 to 30 hold tenths of a percent, which is
		// the same range GetDefStarAppStr folds back.
		if (kind < 16) {
			return avalue.ToString();
		}
		if (kind <= 30) {
			// Integer division truncates toward zero, so 125 becomes "12%" and -15 becomes "-1%".
			avalue /= 10;
			return avalue.ToString() + "%";
		}
		// Kinds above 30 show nothing.
		return string.Empty;
	}

	public static string GetRaceText(byte race) {
		// Races 1 to 10 map in order to IDs 22384 to 22393; other values give an empty string.
		switch (race) {
			case 1:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22384];	}
			case 2: {	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22385];	}
			case 3:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22386];	}
			case 4:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22387];	}
			case 5:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22388];	}
			case 6:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22389];	}
			case 7:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22390];	}
			case 8:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22391];	}
			case 9:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22392];	}
			case 10:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22393];	}
			default:{	return string.Empty;												}
		}
	}

	public static string GetFeatureText(byte feature) {
		// Features 1 to 10 map in order to IDs 22034 to 22043; other values give an empty string.
		switch (feature) {
			case 1:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22034];	}
			case 2: {	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22035];	}
			case 3:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22036];	}
			case 4:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22037];	}
			case 5:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22038];	}
			case 6:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22039];	}
			case 7:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22040];	}
			case 8:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22041];	}
			case 9:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22042];	}
			case 10:{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22043];	}
			default:{	return string.Empty;												}
		}
	}

	public static string GetEquipPartName(byte kind) {
		// IDs do not follow case order: kind 1 uses 22318 and kind 2 uses 22317, so entries cannot
		// be derived as a base plus kind.
		switch (kind) {
			case 1:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22318];	}	// 武器
			case 2: {	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22317];	}	// 頭
			case 3:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22319];	}	// 身體
			case 4:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22320];	}	// 手
			case 5:	{	return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22321];	}	// 腳
			default:{	return string.Empty;												}
		}
	}

}
