/*
 * Gathers fixed tuning values, item and flag ID numbers and small lookup tables as static members
 * of GConst, then defines plain data structs whose array fields are sized from those constants, so
 * changing a size constant resizes every record built afterwards. Most structs have a constructor
 * that zeroes fields and allocates arrays; a value made with default or new T() skips that and
 * keeps its arrays null. EvoRoadAy is a 15-node tree: entry n (counting from 1) holds a
 * zero-padded path of up to four steps plus the numbers of the two entries one step deeper, so
 * entry 2 {1,2} leads to entries 4 {1,2,4} and 5 {1,2,5}, and {0,0} marks a leaf.
 */
using UnityEngine;

public partial class GConst {
	/// <summary>
	/// These strings are static but not readonly, so any code may replace them at runtime.
	/// CURRENCY_NAME is a composite format whose {0} slot takes the amount, so
	/// string.Format(CURRENCY_NAME, 120) puts 120 after the prefix, and it needs at least one
	/// argument to fill that slot.
	/// </summary>
	public static string VERSION_NAME =	"TW";
	public static string CURRENCY_NAME =	"NT${0}";
	public static string EMAIL_ADDRESS =	"support@game.example";
	public static string FB_URL =			"https://www.facebook.com/examplegame?fref=ts";
	public static string FB_PIC =			"http://game.example/RD/fbicon.jpg";
	
	/// <summary>
	/// Const values are copied into every referring call site at compile time, so changing one
	/// needs its users rebuilt, unlike the static fields around them.
	/// </summary>
	public const int GAME_VERSION = 1019;
	public const int GAME_PLAYFORM = 1;
	public const string GAME_LOADPATH = "http://game.example/index.asp";
	/// <summary>
	/// Single-bit masks where entry i equals 1 &lt;&lt; i, so testing bit 3 of a byte b is (b &amp;
	/// C_FlagAy[3]) != 0 with mask 8. Valid indices are 0 to 7; a larger index throws
	/// IndexOutOfRangeException. The field is not readonly, so its elements can be overwritten.
	/// </summary>
	public static byte[] C_FlagAy = new byte[8] { 1, 2, 4, 8, 16, 32, 64, 128};
	public static int MAX_PLAYERDYNAMIC = 100;
	
	/// <summary>
	/// ACTDATA_VALUE and MAX_ACT_REWARD set the lengths of sActivityData.Value (10 slots) and
	/// sActivityData.Reward (5 slots).
	/// </summary>
	public const byte ACTDATA_VALUE = 10;
	public const byte MAX_ACT_REWARD = 5;
	public const byte ACT_RUSHSCORE = 1;
	public const byte ACT_RATEBATTLE = 2;
	public const byte ACT_EGGVALUE= 3;
	public const byte ACT_SUPPORT= 4;
	
	public const byte BingoAward_1_Num 	 = 1;
	public const byte BingoAward_2_Num 	 = 2;
	public const byte BingoAward_3_Num 	 = 3 ;
	public const byte BingoAward_4_Num 	 = 10;
	public const byte Max_PlayerBingoDish = 16;
	public const ushort Num_BingoExp 	 = 10000;
	public const byte Num_BingoFresh 	 = 3;
	public const byte Money_BingoFresh 	 = 50;
	public const byte Money_Getaward 	 = 10;
	public const ushort ID_BingoItem 	  = 22072;
	
	/// <summary>
	/// MAX_ROLE_TIES sizes both tie arrays in sWarriorType, MAX_BLOODNUM sizes sSaveMan.Blood and
	/// matches the 8 entries of BLOOD_LIMIT_LV, and MAX_EQUIPNUM sizes sSaveMan.EquipAy.
	/// </summary>
	public const byte MAX_ROLE_TIES = 6;
	public const byte MAX_BLOODNUM = 8;
	public const byte MAX_EQUIPNUM = 5;
	/// <summary>
	/// 15 is the last valid index of the 16-entry RANK_LVPAGE, RANK_ADD_PERCENT and SKILL_LVPAGE
	/// tables, so ranks 0 to 15 can all be looked up.
	/// </summary>
	public const byte EVO_MAX_RANKNUM				 = 15;
	public const byte NORMAL_MAX_RANKNUM			  = 10;
	public const byte BASE_MANEXP					= 10;
	public const byte BASE_WARRIOREXP				= 20;
	public const byte MAX_PLAYER_LV					= 60;
	
	public const byte MAX_ENCYCLOPEDIA_NUM			= 3;
	public const byte MAX_BUYPOWERADDNUM			= 10;
	public const byte MAX_POWERPRIZEADDNUM			= 10;
	public const byte MAX_BUYSOULADDNUM				= 10;
	/// <summary>
	/// 255 is the largest byte value, so a count kept in a byte cannot pass these caps; unchecked
	/// byte arithmetic past 255 wraps to 0.
	/// </summary>
	public const byte MAX_POWERNUM					= 255;
	public const byte MAX_SOULNUM					= 255;
	/// <summary>
	/// 1800 fits in a ushort, whose range ends at 65535.
	/// </summary>
	public const ushort ADD_POWERDELAYTIME			= 1800;
	public const ushort ADD_SOULDELAYTIME			= 1800;
	public const byte MAX_MACHIKIND					= 3;
	public const byte MAX_DAYMISSION_NUM		       = 27;
	public const byte MAX_FRIENDS					 = 50;
	public const byte MAX_ENEMIES					  = 50;
	public const byte MAX_CHECKFRIENDS				 = 10;
	public const ushort MAX_RESETACCOUNTLV		     = 6;
	public const byte Max_SupportActAward			  = 5;
	/// <summary>
	/// Three rows of two columns, one row per MAX_MACHIKIND; read as MACHI_PRICE_DAY[row, col], so
	/// [1,0] is 280 and [1,1] is 14. readonly only fixes the array reference; its elements stay
	/// writable.
	/// </summary>
	public static readonly ushort[,] MACHI_PRICE_DAY= new ushort[,] {{160, 7}, {280, 14}, {450, 30}};
	
	public const byte Day_MonthVIP				    = 30;
	public const byte POWER_PLSU					= 3;
	public const byte MAX_MONTHVIP_STORE_NUM		= 6;
	public const ushort Flag_MonthVIP				= 5259;
	public const ushort Prize_MonthVIP			    = 3179;
	public const string MONTHVIP_NAME_ANDROID	    = "超級福利月卡";
	public const string MONTHVIP_NAME_IOS		    = "10";

	/// <summary>
	/// 230 sits close to the byte limit of 255, so raising it past 255 needs a wider type.
	/// </summary>
	public const byte MAX_WARRIOR_LV				= 230;
	public const byte MAX_NAME_LENGTH				= 14;
	public const ushort MAX_WARRIORNUM				= 6000;
	public const ushort MAX_GETWARRIORNUM			= 100;
	public const byte MAX_TIES_CONDITION			= 5;
	public const byte MAX_STAR_BUFFER_NUM			= 2;
	public const byte MAX_EQUIP_PART_NUM			= 5;
	public const ushort RELIFE_ITEMID				= 22074;
	public const ushort KEEP_STEP_ITEMID			= 22089;
	public const byte MAX_SKILLEFFECTSTATE			= 3;
	public const byte MAX_SKILLCONDITION			= 2;
	public const byte MAX_EFFECTSTATECOLUMN			= 5;
	public const byte MAX_ROLE_SKILL				= 4;
	/// <summary>
	/// 0 and 1 are the only indices below MAX_BATTLE_NATION, so these two IDs can index any
	/// per-side array of that length.
	/// </summary>
	public const byte MY_TEAM_PID					= 0;
	public const byte RIVAL_TEAM_PID				= 1;
	public const byte MAX_BATTLE_NATION				= 2;
	/// <summary>
	/// 3 rows of 3 give MAX_NATION_MAN_NUM 9, and two sides of 9 give MAX_INBATTLE_MAN_NUM 18; keep
	/// these four values in step.
	/// </summary>
	public const byte MAX_ROW_NUM					= 3;
	public const byte MAX_ROWMAN_NUM				= 3;
	public const byte MAX_NATION_MAN_NUM			= 9;
	public const byte MAX_INBATTLE_MAN_NUM			= 18;
	/// <summary>
	/// MAX_BATTLE_MAN_NUM 5 sizes every per-man array in sSimpleInfo and each sAtkInfo.DefAy.
	/// </summary>
	public const byte MAX_BATTLE_MAN_NUM			= 5;
	public const byte MAX_BATTLE_ROUND_NUM			= 5;
	public const byte MAX_PARTNER_ADDVALUE_NUM		= 10;
	public const byte MAX_PARTNER_NUM				= 8;
	/// <summary>
	/// STAGE_DIFFICULT_RANGE 2 sets the lengths of sStageType.StageFlagAy and StagePrizeAy, which
	/// are filled one element per difficulty.
	/// </summary>
	public const byte STAGE_DIFFICULT_RANGE			= 2;
	public const byte STAGE_PRIZESHOWNUM			= 2;
	public const byte STAGE_MAXENEMYNUM				= 5;
	public const byte STAGE_MAXDIALOGUENUM			= 2;
	public const byte STAGE_ENEMYSKILLNUM			= 2;
	public const byte STAGE_ITEMEFFECTNUM			= 3;
	public const byte STAGE_BUYCHALLENGEMONEY		= 10;
	public const byte ACTION_CHAPTER				= 195;
	public const byte ACTION_TICKET_NUM				= 5;
	public const byte ACTION_SWEEP_KEY_NUM			= 1;
	public const ushort ACTION_DYNFLAG				= 1003;
	public const ushort ACTION_DYNBUY				= 1004;
	public const ushort ACTION_TICKET				= 22059;
	public const ushort ACTION_SWEEP_KEY			= 22087;
	public const ushort ACTION_SWEEP_KEY_FLAG		= 5027;
	/// <summary>
	/// Both caps stay well under int.MaxValue, 2,147,483,647.
	/// </summary>
	public const int MAX_SILVERMONEY				= 100000000;
	public const int MAX_RENOWNPOINT				= 5000000;
	public const ushort MAX_BAG_NUM					= 500;
	public const byte MAX_ITEM_ADD_ATTR				= 3;
	public const byte MAX_ITEM_BOUND				= 3;
	public const byte MAX_PRIZE_REWARD_NUM			= 20;
	/// <summary>
	/// 255 is the largest byte value.
	/// </summary>
	public const byte BAG_TMP_INIT_VALUE			= 255;
	public const byte BAG_ITEM_MAX_STACK			= 255;
	public const byte MAX_EQUIP_EMO_KIND			= 10;
	public const byte MAX_EQUIP_PART_LV				= 200;
	public const byte MAX_FORGE_LV					= 3;
	public const byte MAX_Compound_NeedItem_Num		= 4;
	public const ushort MEAT_ITEM_ID				= 22047;
	public const ushort WASH_STONE_ITEM_ID			= 22022;
	public const ushort BLOOD_STONE_ID				= 22027;
	public const ushort CHANGE_NAME_ITEM_ID			= 22073;
	public const ushort LETTER_OF_CHALLENGE_ID		= 22057;
	public const ushort FIGHT_BOSS_TICKET_ID		= 22032;
	public const ushort FIGHT_BOSS_TICKET_COUNT		= 10;
	public const ushort ARENA_LIMIT_LV				= 6;
	public const int MAX_ARENA_DAYCHALLENGE			= 10;
	public const int ARENA_BUFF_NUM					= 39;
	public const int ARENA_BUFF_SPEND				= 50;
	public const byte MAX_STARRANK_FOOD				= 5;
	public const byte MAX_GOLD_FOOD					= 4;
	public const int MAX_MUSICNUM					= 1000;
	public const int MAX_SOUNDNUM					= 2000;
	public const int MAX_MOVIENUM					= 3000;
	public const byte MAX_ACHIEVEMENT_CONDITION		= 2;
	public const byte MAX_ACHIEVEMENT_CONDITION_FIELDS = 2;
	public const ushort OLDTOTURIAL_STEP			= 2;
	public const ushort TOTURIAL_STEP				= 3;
	public const ushort TOTURIAL_END				= 6;
	public const uint NEWHANDPRIZE					= 20148;
	public const ushort NEWHANDSTARENERGY			= 1135;
	public const int PLAYER_BUYPOINT_NUM			= 3;
	public const ushort PLAYER_LVUP_GOLD_BASE		= 5;
	public const ushort PLAYER_LVUP_GOLD_RATE		= 3;
	public const int NOON_START_TIME				= 12;
	public const int NOON_END_TIME					= 13;
	public const int NIGHT_START_TIME				= 18;
	public const int NIGHT_END_TIME					= 19;
	public const int NOON_FLAG						= 5007;
	public const int NIGHT_FLAG						= 5008;
	public const ushort GUARDEGG_NONE				= 22052;
	public const ushort GUARDEGG_BLUE				= 22053;
	public const ushort GUARDEGG_PURPLE				= 22054;
	public const ushort GUARDEGG_GOLD				= 22055;
	public const ushort GUARDEGG_FLAG				= 5004;
	public const int BLESSING_TYPE_NUM				= 2;
	public const int BLESSING_PRIZEKIND_NUM			= 3;
	public const int BLESSING_DOUBLESPEND			= 2;
	public const int BLESSING_FBFLAG				= 5005;
	public const int MAX_CELEBRATION_NUM			= 25;
	public const int CELEBRATION_LABEL_COUNT		= 15;
	public const int CELEBRATION_SPRITE_COUNT		= 23;
	public const int CELEBRATION_BUTTON_COUNT		= 5;
	public const int CELEBRATION_ITEM_BUTTON_COUNT	= 8;
	public const byte MAX_BLOOD_LV					= 40;
	public const ushort MAX_TOWERENEMYGROUP			= 100;
	public const byte MAX_TOWERPRIZEKIND			= 3;
	public const byte MAX_TOWERREWARDNUM			= 4;
	public const byte MAX_TOWERATTRIBUTENUM			= 5;
	public const byte MAX_TOWERRANATTRIBUTENUM		= 3;
	public const byte MAX_TOWERENEMYGROUPNUM		= 3;
	/// <summary>
	/// The three base enemy numbers are 1000 apart, the same as MAX_TOWERFLOOR, so a difficulty's
	/// block of numbers fits below the next block's start.
	/// </summary>
	public const ushort MAX_TOWERFLOOR				= 1000;
	public const ushort TOWER_NORMAL_ENEMYNO		= 40001;
	public const ushort TOWER_HARD_ENEMYNO			= 41001;
	public const ushort TOWER_HELL_ENEMYNO			= 42001;
	/// <summary>
	/// Hard is twice the normal score and hell three times it: 3, 6 and 9.
	/// </summary>
	public const byte TOWER_NORMAL_SCORE			= 3;
	public const byte TOWER_HARD_SCORE				= 6;
	public const byte TOWER_HELL_SCORE				= 9;
	public const byte MAX_TOWERCHALLENGENUM			= 3;
	public const byte TOWER_SMALLREWARDFLOOR		= 5;
	public const byte TOWER_ADDATTRIBUTEFLOOR		= 3;
	public const byte TOWER_REWARD_NORMAL			= 15;
	public const byte TOWER_REWARD_HARD				= 30;
	/// <summary>
	/// Each difficulty uses three consecutive IDs in chest, key, gold order: normal 2062 to 2064,
	/// hard 2059 to 2061, hell 2056 to 2058.
	/// </summary>
	public const ushort TOWER_NORMAL_CHEST			= 2062;
	public const ushort TOWER_NORMAL_KEY			= 2063;
	public const ushort TOWER_NORMAL_GOLD			= 2064;
	public const ushort TOWER_HARD_CHEST			= 2059;
	public const ushort TOWER_HARD_KEY				= 2060;
	public const ushort TOWER_HARD_GOLD				= 2061;
	public const ushort TOWER_HELL_CHEST			= 2056;
	public const ushort TOWER_HELL_KEY				= 2057;
	public const ushort TOWER_HELL_GOLD				= 2058;
	public const byte TOWER_FIRST_ATTRIBUTE			= 30;
	public const byte TOWER_SECOND_ATTRIBUTE		= 15;
	public const byte TOWER_THIRD_ATTRIBUTE			= 3;
	public const byte TOWER_FIRSTATTRIBUTENUM		= 10;
	public const byte TOWER_SECONDATTRIBUTENUM		= 5;
	public const byte TOWER_THIRDATTRIBUTENUM		= 1;
	public const byte TOWER_MAXRANKINGNUM			= 50;
	public const byte TOWER_MINFIGHTNUM				= 3;
	public const byte TOWER_MAXFIGHTNUM				= 5;
	public const byte TOWER_MINLEVEL				= 8;
	public const byte TOWER_TEMP					= 13;
	public const float EFFECT_TIME					= 0.8f;
	public const byte SYSTALK						= 255;
	public const int EVOLUTION_COST					= 0;
	public const ushort EVO_USE_ITEMID				= 22085;
	/// <summary>
	/// RESET_EVO_ITEMID has the same value, 22083, as the static EVO_RESET_ITEMID below, so both
	/// must change together.
	/// </summary>
	public const ushort RESET_EVO_ITEMID			= 22083;
	public const byte MAX_EVOLUTION_EQUIP_LV		= 30;
	public const byte MAX_EVOLUTION_EQUIP_NUN		= 5;
	public const byte MAX_EVO_SKILL_LV				= 30;
	public const byte CHOOSE_EVO_LV					= 60;
	public const byte MAX_WAR_EVOSKILL_NUM			= 10;
	public const byte MAX_EVO_EQUIP_RATE			= 50;
	public const byte MAX_EVOSKILL_NUM				= 10;
	public const byte EVO_SP_SKILL_NUM				= 4;
	public const byte MAX_DUNGEON_FRIENDISUSED		= 7;
	public const byte MAX_DUNGEON_TEAMMATE			= 5;
	public const byte MAX_DUNGEON_PRIZE				= 5;
	public const byte MAX_DUNGEON_MONSTER			= 4;
	public const byte MAX_DUNGEON_FRIENDISUSEDAY	= 7;
	public const byte MAX_DUNGEON_TEAMAY			= 4;
	public const byte MAX_DUNGEON_ITEMAY			= 5;
	public const ushort DUNGEON_TANKS_GIFT			= 50001;
	public const byte STEPUP_LIMIT_LV				= 60;

	/// <summary>
	/// Sixteen ascending entries, one per rank 0 to EVO_MAX_RANKNUM 15.
	/// </summary>
	public static readonly int[] RANK_LVPAGE= new int[16] {0, 10, 30, 60, 110, 170, 240, 350, 470, 600, 800, 830, 880, 950, 1040, 1150};
	/// <summary>
	/// Every entry is the matching RANK_LVPAGE entry divided by 10, e.g. 1150 gives 115, which
	/// still fits in a byte.
	/// </summary>
	public static readonly byte[] RANK_ADD_PERCENT= new byte[16] {0, 1, 3, 6, 11, 17, 24, 35, 47, 60,  80,  83,  88,  95,  104,  115};
	/// <summary>
	/// Sixteen non-decreasing entries running from 1 up to 5.
	/// </summary>
	public static readonly byte[] SKILL_LVPAGE=	new byte[16] {   1,  1,  1,  1, 1,  2,  2,  3,  3, 4, 5,   5,   5,      5,   5,5};
	public static readonly byte[] SKILL_LVUP_LV= new byte[5] {0,  5,  7,  9, 10};
	/// <summary>
	/// WASH_EQUIP_PRICE and WASH_EQUIP_STONE are paired by index and both start at 0, so index 2
	/// pairs 10000 with 2.
	/// </summary>
	public static readonly int[] WASH_EQUIP_PRICE= new int[5] {0, 1000, 10000, 20000, 30000};
	public static readonly byte[] WASH_EQUIP_STONE= new byte[5] { 0,  1,  2,  3,  4};
	/// <summary>
	/// The three entries sum to 100.
	/// </summary>
	public static readonly byte[] EQUIP_PERCENT=new byte[3] {40, 40, 20};
	public static readonly ushort[] SOUL_ITEM=new ushort[4] {22017, 22018, 22019, 22020};
	/// <summary>
	/// Five entries, the same count as MAX_EQUIP_PART_NUM and MAX_EQUIPNUM.
	/// </summary>
	public static readonly byte[] REINFORCE_PART_RATE= new byte[5] {2, 3, 3, 2, 4};
	public static readonly byte[] REINFORCE_WARRIOR_APTITUDE= new byte[4] {1, 2, 3, 4};
	
	/// <summary>
	/// Four pill IDs against five multipliers: EXPPILL_TIMES entry 0 is 0 and entries 1 to 4 fall
	/// from 1.3 to 1.
	/// </summary>
	public static readonly ushort[] EXP_PILL_ID={22068, 22069, 22070, 22071};
	public static readonly float[] EXPPILL_TIMES= new float[5] {0, 1.3f, 1.2f, 1.1f, 1};
	/// <summary>
	/// STARRANK_COST has five entries with a leading 0, while STARRANK_GOLD_COST has four, so the
	/// two tables are not index-aligned.
	/// </summary>
	public static readonly ushort[] STARRANK_COST= new ushort[5] {0, 1000, 2500, 5000, 7500};
	public static readonly ushort[] STARRANK_GOLD_COST= new ushort[4] {12, 109, 319, 3499};
	
	/// <summary>
	/// Rows of pairs sorted by the first column, 1, 4, 13 and 19, with the second column rising
	/// from 2 to 5.
	/// </summary>
	public static readonly byte[,] PLAYER_GETWARRIOR_NUMAY= new byte[4,2] { {1, 2}, {4,3}, {13, 4}, {19, 5} };
	/// <summary>
	/// Both tables hold seven pairs whose first column is 1 and then multiples of 5, while the
	/// second is 20 plus 5 per row, so row 3 is {15, 35}.
	/// </summary>
	public static readonly byte[,] PLAYER_GETPOWER_NUMAY = new byte[7,2] {{1, 20}, {5, 25}, {10, 30}, {15, 35}, {20, 40}, {25, 45}, {30, 50}};
	public static readonly byte[,] PLAYER_GETSOUL_NUMAY= new byte[7,2] {{1, 20}, {5, 25}, {10, 30}, {15, 35}, {20, 40}, {25, 45}, {30, 50}};
	/// <summary>
	/// Three rows whose first column steps by 5 (1, 6, 11) and whose second doubles (20, 40, 80).
	/// </summary>
	public static readonly int[,] PLAYER_BUYPOWER_NUMAY= new int[3,2] { {1, 20}, {6, 40}, { 11, 80 } };
	public static readonly int[,] PLAYER_BUYSOUL_NUMAY= new int[3,2] { {1, 20}, {6, 40}, {11, 80} };
	
	/// <summary>
	/// Eight ascending entries ending at MAX_PLAYER_LV 60. These blood tables are plain static
	/// arrays, not readonly, so both the references and their elements can be replaced at runtime.
	/// </summary>
	public static ushort[] BLOOD_LIMIT_LV = new ushort[8] { 5, 10, 15, 20, 30, 40, 50, 60 };
	/// <summary>
	/// The four-entry blood tables are parallel by index; both leader tables start at 0, so index 0
	/// adds nothing.
	/// </summary>
	public static int[] BLOOD_WARRIOR_COST_MONEY	= new int[4] {500, 1500, 2700, 4000};
	public static int[] BLOOD_SOUL_COST_MONEY	 = new int[4] {50, 75, 90, 100};
	public static int[] BLOOD_WARRIOR_EXP		  = new int[4] {24, 108, 312, 616};
	public static int[] BLOOD_SOUL_EXP			= new int[4] {2, 5, 10, 15};
	public static int[] BLOOD_LEADER_WARRIOR_EXP = new int[4] { 0, 184, 518, 1012 };
	public static int[] BLOOD_LEADER_SOUL_EXP   = new int[4] { 0, 9,  17, 25 };

	/// <summary>
	/// Five entries, matching MAX_EVOLUTION_EQUIP_NUN, reusing 22047, 22032, 22022 and 22027, which
	/// also appear as MEAT_ITEM_ID, FIGHT_BOSS_TICKET_ID, WASH_STONE_ITEM_ID and BLOOD_STONE_ID.
	/// </summary>
	public static ushort[] EVO_EQUIPUP_ITEM	  = new ushort[5] { 22042, 22047, 22032, 22022, 22027 };
	public static ushort[] EVO_ITEM			  = new ushort[2] { 22076, 22077 };
	public static ushort[] EVO_STEPUP_ITEM	  = new ushort[3] { 22080, 22081, 22082 };
	public static ushort EVO_RESET_ITEMID		 = 22083;
	public static ushort EVO_TRAIN_RESET_ITEMID   = 22084;

	/// <summary>
	/// Jagged [5][2] tables read in parallel with EVO_EQUIP_ATR_VALUE, so row 4 pairs numbers {7,
	/// 8} with values {10, 6}.
	/// </summary>
	public static byte[][] EVO_EQUIP_ATR_NUM = new byte[5][] { new byte[2] { 4, 12 }, new byte[2] { 1, 11 }, new byte[2] { 2, 9 }, new byte[2] { 3, 10 }, new byte[2] { 7, 8 } };
	public static byte[][] EVO_EQUIP_ATR_VALUE= new byte[5][] { new byte[2] { 2, 6 }, new byte[2] { 2, 6 }, new byte[2] { 2, 6 }, new byte[2] { 2, 6 }, new byte[2] { 10, 6 } };
	/// <summary>
	/// Both tables have three entries.
	/// </summary>
	public static byte[] EVO_EQUIP_TEN_RATE	  = new byte[3] { 5, 8, 10 };
	public static int[] EVO_FIN_ADDATR		    = new int[3] { 750, 900, 1500 };
	
	/// <summary>
	/// Joins the two numbers with a dot; with the values above it returns "1.19".
	/// </summary>
	public static string GetVersionNo()
	{
		return string.Format("{0}.{1}", GAME_PLAYFORM, NIGHT_END_TIME);
	}
	
	/// <summary>
	/// Ten pairs with values from 1 to 4; the first four rows repeat the same number in both
	/// halves.
	/// </summary>
	public static byte[][] FEATURE_ATR_NUM = new byte[10][] { new byte[2] { 1, 1 }, new byte[2] { 3, 3 }, new byte[2] { 2, 2 }, new byte[2] { 4, 4 }, new byte[2] { 1, 3 }, new byte[2] { 1, 2 }, new byte[2] { 4, 1 }, new byte[2] { 3, 2 }, new byte[2] { 3, 4 }, new byte[2] { 2, 4 } };

	//進化1、隨機2-1-3-2-3
	public static sEvoRoadData[] EvoRoadAy = new sEvoRoadData[15]
	{
		new sEvoRoadData(new byte[4] { 1, 0, 0, 0 }, new byte[2] { 2, 3 }),
		new sEvoRoadData(new byte[4] { 1, 2, 0, 0 }, new byte[2] { 4, 5 }),
		new sEvoRoadData(new byte[4] { 1, 3, 0, 0 }, new byte[2] { 6, 7 }),

		new sEvoRoadData(new byte[4] { 1, 2, 4, 0 }, new byte[2] { 8, 9 }),
		new sEvoRoadData(new byte[4] { 1, 2, 5, 0 }, new byte[2] { 10, 11 }),
		new sEvoRoadData(new byte[4] { 1, 3, 5, 0 }, new byte[2] { 12, 13 }),
		new sEvoRoadData(new byte[4] { 1, 3, 6, 0 }, new byte[2] { 14, 15 }),

		new sEvoRoadData(new byte[4] { 1, 2, 4, 7 }, new byte[2] { 0, 0 }),
		new sEvoRoadData(new byte[4] { 1, 2, 4, 8 }, new byte[2] { 0, 0 }),
		new sEvoRoadData(new byte[4] { 1, 2, 5, 8 }, new byte[2] { 0, 0 }),
		
		new sEvoRoadData(new byte[4] { 1, 2, 5, 9 }, new byte[2] { 0, 0 }),
		new sEvoRoadData(new byte[4] { 1, 3, 5, 8 }, new byte[2] { 0, 0 }),
		new sEvoRoadData(new byte[4] { 1, 3, 5, 9 }, new byte[2] { 0, 0 }),
		new sEvoRoadData(new byte[4] { 1, 3, 6, 9 }, new byte[2] { 0, 0 }),
		new sEvoRoadData(new byte[4] { 1, 3, 6, 10 }, new byte[2] { 0, 0 })
	};
}
[System.Serializable]
public struct sIxmeTorLoginInfo {
    public bool isUseIxmeTor;
    public string Account;
    public string Password;

    /// <summary>
    /// The argument only reaches this initializer and its value is never read; the fields end up
    /// equal to new sIxmeTorLoginInfo() except that the strings are empty rather than null.
    /// </summary>
    public sIxmeTorLoginInfo(bool Bool) {
        isUseIxmeTor = false;
        Account = string.Empty;
        Password = string.Empty;
    }
}
public struct sRandomName {
    public byte Index;
    public string FirstName;
    public string MaleMiddleName;
    public string FemaleMiddleName;

    /// <summary>
    /// Sets the strings to empty so callers can concatenate or measure them without a null check.
    /// </summary>
    public sRandomName(bool Bool) {
        Index = 0;
        FirstName = string.Empty;
        MaleMiddleName = string.Empty;
        FemaleMiddleName = string.Empty;
    }
}
public struct sIllegalName {
    public string IlleageStr;
    public byte Category;
    /// <summary>
    /// The argument is not read; the constructor only replaces a null string with an empty one.
    /// </summary>
    public sIllegalName(bool Bool) {
        IlleageStr = string.Empty;
        Category = 0;
    }
}

[System.Serializable]
public struct sLv2nExp4 {
    public ushort Lv;
	public uint Exp;
	
	/// <summary>
	/// Builds a new value on each read, equal to default(sLv2nExp4), so changing the result never
	/// alters later reads.
	/// </summary>
	public static sLv2nExp4 zero
    {
        get
        {
            sLv2nExp4 _zero = new sLv2nExp4();
            _zero.Lv = 0;
            _zero.Exp = 0;
            return _zero;
        }
    }
}
[System.Serializable]
public struct sSaveMan {
    public ushort ID;
    public sLv2nExp4 Level;
    public byte Rank;
    public byte[] EquipAy;
    public sSaveBlood[] Blood;
    public byte Ties;

    /// <summary>
    /// EquipAy gets MAX_EQUIPNUM (5) zero bytes and Blood gets MAX_BLOODNUM (8) default elements.
    /// Copying a sSaveMan copies only the array references, so both copies then share and edit the
    /// same arrays.
    /// </summary>
    public sSaveMan(ushort id) {
        ID = id;
        Level = sLv2nExp4.zero;
        Rank = 0;
        EquipAy = new byte[GConst.MAX_EQUIPNUM];
        Blood = new sSaveBlood[GConst.MAX_BLOODNUM];
        Ties = 0;
    }
}
[System.Serializable]
public struct sActivityData {
    public byte Id;
    public int Name;
    public ushort LimitLv;			//等级限制
    public ActTimeKind TimeKind;	//活动時間類型
    public byte ActeKind;			//活动種類，回來看是三種1.進度，2.投入，3.投票
    public uint[] Reward;
    public uint[] Value;

    /// <summary>
    /// Value gets 10 slots and Reward gets 5, both zero; TimeKind starts at ATK_Normal, not the
    /// enum's default.
    /// </summary>
    public sActivityData(bool flag) {
        Id = 0;
        Name = 0;
        LimitLv = 0;
        TimeKind = ActTimeKind.ATK_Normal;
        ActeKind = 0;
        Value = new uint[GConst.ACTDATA_VALUE];
        Reward = new uint[GConst.MAX_ACT_REWARD];
    }
}
[System.Serializable]
public struct sActivityTimeData {//活动时间
    public byte ActIdx;
    public byte ActId;
    public byte StartHour;
    public byte StartMin;
    public byte EndHour;
    public byte EndMin;
    /// <summary>
    /// Every field starts at 0, the same as default(sActivityTimeData).
    /// </summary>
    public sActivityTimeData(bool flag) {
        ActIdx = 0;
        ActId = 0;
        StartHour = 0;
        StartMin = 0;
        EndHour = 0;
        EndMin = 0;
    }
}

/// <summary>
/// Unlike its neighbours this struct has no System.Serializable attribute, so Unity's serializer
/// skips fields of this type.
/// </summary>
public struct sBloodType
{
    public byte ID;
	public uint Name;
	public byte Kind;//5穴類別1.爆2.氣3.力4.技5.速6.燃7，9重病，10.力13.速14.技15氣 16.命17抗18暴19速
	public ushort V;
	public ushort Icon;
	
	public sBloodType(bool bol)
	{
		ID		= 0;
		Name	= 0;
		ID		= 0;
		Kind	= 0;
		V		= 0;
		Icon	= 0;
	}
}
[System.Serializable]
public struct sTiesType
{
    public ushort ID;
	public ushort Name;
	public ushort Info;
	public byte Kind;//1增加体貌部分属性2增加力3速4技5体6气
	public ushort[] Cond;
	
	public byte ValueKind;
	public ushort Value;
	
	public sTiesType (bool Bool)
	{
		ID			= 0;
		Name		= 0;
		Info		= 0;
		Kind		= 0;
		// Cond gets MAX_TIES_CONDITION (5) zero slots.
		Cond		= new ushort[GConst.MAX_TIES_CONDITION];
		ValueKind	= 0;
		Value		= 0;
	}
}
[System.Serializable]
public struct sProperty
{
	public ushort STR;
	public ushort VIT;
	public ushort DEX;
	public ushort IMP;

    /// <summary>
    /// Builds a new all-zero value on each read, equal to default(sProperty).
    /// </summary>
    public static sProperty zero
    {
        get
        {
            sProperty _zero = new sProperty();
            _zero.STR = 0;
            _zero.VIT = 0;
            _zero.DEX = 0;
            _zero.IMP = 0;
            return _zero;
        }
    }
}
[System.Serializable]
public struct sWarriorType
{
    public ushort Id;
	public byte Kind;
	public uint Title;
	public uint Name;
	public ushort Module;
	public byte Skeleton;
	public byte Race;
	public byte Feature;
	public byte Aptitude;
	
	public sProperty BaseProp;
	public sProperty GrowProp;
	
	public byte Attribute;
	
	public sId2nLv[] Skill;			//主动技能，本能技能，一般技能，一般技能

	public uint Biography;
	public ushort[] Ties;

    public ushort EncyclopediaId;
    public byte Origin;     //来源
    public ushort ItemID;   //兑换物品ID
    public byte Strength;   //强弱
	//======進化
	public byte EvoSkillType;//武將2~4技能類型，0隨機，1固定，2職業技能
	public sProperty EvoNewProp;
	public ushort[] EvoNewTies;
	public int EvoRate;
	
	/// <summary>
	/// Skill gets four default entries and both tie arrays get MAX_ROLE_TIES (6) zero slots; the
	/// remaining fields are zero, so Id is the only value the caller supplies.
	/// </summary>
	public sWarriorType (ushort id)
	{
		Id					= id;
		Kind				= 0;
		Title				= 0;
		Name				= 0;
		Module				= 0;
		Skeleton			= 0;
		Race				= 0;
		Feature				= 0;
		Aptitude			= 0;
		BaseProp			= sProperty.zero;
		GrowProp			= sProperty.zero;
		Attribute			= 0;
		Skill				= new sId2nLv[GConst.MAX_ROLE_SKILL]; //主动技能，本能技能，一般技能，一般技能
		Biography			= 0;
		Ties				= new ushort[GConst.MAX_ROLE_TIES];
        EncyclopediaId      = 0;
		Origin				= 0;
		ItemID				= 0;
		Strength			= 0;
		EvoSkillType		= 0;
		EvoNewProp			= sProperty.zero;
		EvoNewTies			= new ushort[GConst.MAX_ROLE_TIES];
		EvoRate				= 0;
	}
}



[System.Serializable]
public struct sGrowDataType
{
	public byte ID;
	public float V;	
	
	public sGrowDataType(bool Bool)
	{
		ID  = 0;
		V	= 0;
	}
}
[System.Serializable]
public struct sSkillType
{
    public ushort ID;
	public byte Available;		//可使用
	public uint Name;
	public uint Info;
	
	public byte SkillRank;		//技能性质，主动本能
	public byte SkillType;		//技能类型（物理，魔法，特殊）
	public byte TargetType;		//目标类型(伤害，恢复)
	public byte Target;		//目标
	public byte AffectRange;	//影响范围
	public byte UseRate;
	public sSkillCondition[] SkillCondition;
	
	public byte CountDown;		//冷却时间(以回合计算)
	public byte SkillAction;	//技能攻击前演出
	public ushort Icon;		//技能图标
	public ushort ActionID;    //静态图片
	public byte ShowKind;
	public sSkillEffect[] SkillEffect;
	
	public sSkillType(bool Bool)
	{
		ID					= 0;
		Available			= 0;
		Name				= 0;
		Info				= 0;
		SkillRank			= 0;
		SkillType			= 0;
		TargetType			= 0;
		Target				= 0;
		AffectRange			= 0;
		UseRate				= 0;
		SkillCondition		= new sSkillCondition[GConst.MAX_SKILLCONDITION];
		CountDown			= 0;
		SkillAction 		= 0;
		Icon				= 0;
		ActionID            = 0;
		ShowKind	        = 0;
		SkillEffect			= new sSkillEffect[GConst.MAX_SKILLEFFECTSTATE];
		// Calls InitAy on each array element in place, so every effect gets its Column array.
		// Copying an element into a local first would set Column on the copy and leave the stored
		// element's Column null.
		for(int i = 0; i < GConst.MAX_SKILLEFFECTSTATE; i++){
			SkillEffect[i].InitAy();
		}
	}
}
[System.Serializable]
public struct sSkillEffect
{
    public byte ID;
	public sSkillColumn[] Column;
	/// <summary>
	/// Column stays null until this runs and each call replaces it with a fresh
	/// MAX_EFFECTSTATECOLUMN (5) array, dropping earlier contents.
	/// </summary>
	public void InitAy()
	{
		Column = new sSkillColumn[GConst.MAX_EFFECTSTATECOLUMN];
	}
}

[System.Serializable]
public struct sRandomPageType
{
    public byte ID;
	public byte[] Data;
	
	public sRandomPageType(bool bol)
	{
		ID		= 0;
	    // Data is always a fixed 100 bytes, set here rather than by a constant.
	    Data	= new byte[100];
	}
}
[System.Serializable]
public struct sFinalBattleOrder
{
    public byte  Min;
    public byte  Max;
	public uint ShowOrder;
	
	public sFinalBattleOrder(bool bol)
	{
		Min			= 0;
		Max			= 0;
		ShowOrder	= 0;
	}
}

[System.Serializable]
public struct sBatTemp
{
	public sManTemp ManTemp; //原有的能力值
	public sId2nLv[] Skill;
	public uint  BattlePoint;
	
	public sBatTemp(bool bol)
	{
		// Skill gets MAX_ROLE_SKILL (4) default entries; a default sBatTemp has Skill null.
		ManTemp		= new sManTemp();
		Skill       = new sId2nLv[GConst.MAX_ROLE_SKILL];
		BattlePoint	= 0;
	}
}
[System.Serializable]
public struct sSimpleInfo
{
    public bool IsGet;
    public uint ManID;
    public WideChar16 Name;
    public ushort Lv;
    public byte VIPLv;
    public sSaveItem UseStar;
    public sBattleManInfo[] ManAy;
	public uint[] StarEnergy;
	public sEquipCont[] ManEquipAy;
    public ushort Leader;
    public sBossPrize BossPrize;
    public sManSpSkillTemp[] ManSpSkillAy;

    //進化
    public sEvoData[] EvoDataAy;
    //地下城
    public byte DungeonPrize;

    public sSimpleInfo(bool bol)
    {
        IsGet = false;
        ManID = 0;
        Name = new WideChar16();
        Lv = 0;
        VIPLv = 0;
        UseStar = new sSaveItem();
        // The five per-man arrays are allocated but their elements stay default, so
        // ManAy[i].BatTemp.Skill is null until an element is replaced with new
        // sBattleManInfo(true).
        ManAy = new sBattleManInfo[GConst.MAX_BATTLE_MAN_NUM];
        StarEnergy = new uint[GConst.MAX_BATTLE_MAN_NUM];
        ManEquipAy = new sEquipCont[GConst.MAX_BATTLE_MAN_NUM];
        Leader = 0;
        BossPrize = new sBossPrize();
        ManSpSkillAy = new sManSpSkillTemp[GConst.MAX_BATTLE_MAN_NUM];
        EvoDataAy = new sEvoData[GConst.MAX_BATTLE_MAN_NUM];
        DungeonPrize = 0;
    }
}
[System.Serializable]
public struct sBattleManInfo
{
    public uint Name;
	public ushort ID;
	public byte MaterialID;
	public ushort ModelID;
	public ushort Lv;
	public byte Rank;
	public byte Ties;
	public byte PropKind;
	public byte PID;
	public byte WID;
	public int ShowHp;
	public sBatTemp BatTemp;
	
	public sBattleManInfo(bool bol)
	{
		Name		= 0;
		ID			= 0;
		MaterialID	= 0;
		ModelID		= 0;
		Lv			= 0;
		Rank		= 0;
		Ties		= 0;
		PropKind	= 0;
		PID			= 0;
		WID			= 0;
		ShowHp		= 0;
		// Builds BatTemp through its constructor so that BatTemp.Skill is allocated.
		BatTemp		= new sBatTemp(true);
	}
}

[System.Serializable]
public struct sAtkInfo
{
	public byte Atk;
	public byte Skill;//技能使用标识编号(0，表示普通攻击，1～3表示使用技能
	public byte DefNum;//被打人数
	public sDefInfo[] DefAy;
	public sDefInfo BackAtk;
	
	public sAtkInfo(bool bol)
	{
		Atk			= 0;
		Skill		= 0;
		DefNum		= 0;
		// DefAy gets MAX_BATTLE_MAN_NUM (5) default entries; DefNum starts at 0.
		DefAy		= new sDefInfo[GConst.MAX_BATTLE_MAN_NUM];
		BackAtk		= new sDefInfo();
	}
}
[System.Serializable]
public struct sBattleRoundInfo
{
    public byte RoundNum;
    public byte AtkNum;
    public sAtkInfo[] AtkAy;
	
	public sBattleRoundInfo(bool bol)
	{
		RoundNum		= 0;
		AtkNum			= 0;
		// Twenty attack slots per round; new sAtkInfo[20] alone would leave every DefAy null, so
		// the loop builds each one and gives each its own 5-entry array.
		AtkAy			= new sAtkInfo[20];
		for(int i = 0; i < AtkAy.Length; i++){
            AtkAy[i] = new sAtkInfo(true);
		}
	}
}

[System.Serializable]
public struct sStageType
{
	public byte StageChapter;
	public byte StageNo;
	public uint StageName;
	public uint StageText;
	public byte StageKind;
	public byte PowerExpend;
	public byte SceneNo;
	public sStageFlag[] StageFlagAy;
	public uint[] DialogueIDAy;
	public ushort EnemyNo;
	public ushort MonsterPicNo;
	public byte MaxChallenge;
	public ushort MedalFlag;
	public byte ConditionStageKind;
	public byte VictoryConditions;
	public byte Open;
	public byte InternationalVer;
	public sStagePrize[] StagePrizeAy;

    public sStageType(bool flag)
    {
        StageChapter = 0;
        StageNo = 0;
        StageName = 0;
        StageText = 0;
        StageKind = 0;
        PowerExpend = 0;
        SceneNo = 0;
        StageFlagAy = new sStageFlag[GConst.STAGE_DIFFICULT_RANGE];
        // Each flag slot is zero either way, but each prize slot needs sStagePrize(true) so its
        // ShowPrize array exists instead of staying null.
        for (int i = 0; i < GConst.STAGE_DIFFICULT_RANGE; i++) { StageFlagAy[i] = new sStageFlag(true);}
        DialogueIDAy = new uint[GConst.STAGE_MAXDIALOGUENUM];
        EnemyNo = 0;
        MonsterPicNo = 0;
        MaxChallenge = 0;
        MedalFlag = 0;
        ConditionStageKind = 0;
        VictoryConditions = 0;
        Open = 0;
        InternationalVer = 0;
        StagePrizeAy = new sStagePrize[GConst.STAGE_DIFFICULT_RANGE];
        for (int i = 0; i < GConst.STAGE_DIFFICULT_RANGE; i++){StagePrizeAy[i] = new sStagePrize(true);}
    }
}
[System.Serializable]
public struct sStageFlag{
	public ushort    NecessaryFlag;		//前置Flag
	public ushort    GetFlag;				//出現Flag
	public ushort    DynamicFlag;		//使用的Flag集合號碼
	public ushort    DynamicStep;		//使用的Flag步驟
	public byte      StepCondition;		//達成步數條件
	public byte      GetDynamicFlagKind;
	public ushort    GetDynamicFlag;		//出現發生Flag
	public ushort    GetDynamicStep;		//出現Flag值
	
	public sStageFlag(bool flag)
	{
		 NecessaryFlag    	= 0;
		 GetFlag    		= 0;
		 DynamicFlag    	= 0;
		 DynamicStep    	= 0;
		 StepCondition    	= 0;
		 GetDynamicFlagKind	= 0;
		 GetDynamicFlag    	= 0;
		 GetDynamicStep    	= 0;
	}
}
[System.Serializable]
public struct sStagePrize
{
	public ushort[] ShowPrize;	//前端顯示			(給與道具 採user info)
	public ushort PrizeID;		//後端使用			(使用獎勵 採獎勵大頭)
	
	public sStagePrize(bool flag)
	{
		// ShowPrize gets STAGE_PRIZESHOWNUM (2) zero slots.
		ShowPrize = new ushort[GConst.STAGE_PRIZESHOWNUM];
		PrizeID = 0;
	}
	
}
[System.Serializable]
public struct sNpcInfoType
{
	public ushort NpcInfoID;
	public ushort PicNo;
	public uint Name;
	public uint Title;
	public byte PropertyKind;
	public sId2nLv[] SkillDataAy;

    public sNpcInfoType(bool flag)
    {
        NpcInfoID = 0;
        PicNo = 0;
        Name = 0;
        Title = 0;
        PropertyKind = 0;
        // SkillDataAy gets STAGE_ENEMYSKILLNUM (2) default entries.
        SkillDataAy = new sId2nLv[GConst.STAGE_ENEMYSKILLNUM];
    }
}
[System.Serializable]
public struct sNpcValueType
{
	public ushort NpcValueID;
	public sIdnValue[] ItemEffectAy;		//戰鬥結束後使用道具或技能的效果，最多兩種

    public sNpcValueType(bool flag)
    {
        NpcValueID = 0;
        // ItemEffectAy gets STAGE_ITEMEFFECTNUM (3) default entries.
        ItemEffectAy = new sIdnValue[GConst.STAGE_ITEMEFFECTNUM];
    }
}
