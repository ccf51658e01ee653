// Player and account records: the login's base data (sBaseType, read as JSON), its parts, and the
// small records the systems keep per player. JSON-filled fields carry the server's key names.
using System;

/// <summary>One row of the server list table.</summary>
[Serializable]
public struct sServer
{
    public int ID;
    public string Name;
    public string IP;
    /// <summary>2 = full (UI006_ServerList.SERVER_IS_FULL).</summary>
    public int Kind;
}

/// <summary>Create-role request, written field by field in this order with TPacket.PushType.</summary>
public struct sCreateRole
{
    public WideChar16 Name;
    public byte Sex;
}

/// <summary>A server-kept counter flag; Status is the 16-bit value of flag ID.</summary>
[Serializable]
public struct sDynamicFlag
{
    public ushort ID;
    public ushort Status;
}

/// <summary>One bag slot.</summary>
[Serializable]
public struct sSaveItem
{
    public ushort ID;
    public byte NumStack;
    /// <summary>Client scratch value; GConst.BAG_TMP_INIT_VALUE (255) when unused.</summary>
    public byte Tmp;
}

/// <summary>A formation: PosAy holds a warrior index per position, -1 for an empty one.</summary>
[Serializable]
public struct sSaveStar
{
    public int[] PosAy;
    /// <summary>Bag index of the star item the formation uses.</summary>
    public int Use;
}

/// <summary>One blood slot of a warrior (sSaveMan.Blood); ID 0 = empty.</summary>
[Serializable]
public struct sSaveBlood
{
    public byte ID;
    public byte Level;
    public ushort Exp;
}

/// <summary>A warrior's evolution: Kind 0 = none; Level grows in steps of 30 up to 150; Road is the training path, 0 = none.</summary>
[Serializable]
public struct sEvoData
{
    public byte Kind;
    public int Level;
    public int Road;
}

/// <summary>A blessing slot; ID 0 = empty.</summary>
[Serializable]
public struct sManBlessing
{
    public ushort ID;
    public byte PrizeKind;
    public byte WIdx;
    public TDateTime CDTime;
    public bool IsBuy;
}

/// <summary>The bonus a partner gives (sPartnerInfo.NowAdd and SaveAdd).</summary>
[Serializable]
public struct sPartnerAdd
{
    public byte CLv;
    public byte AddV;
    public ushort WID;
}

/// <summary>A partner slot; IsUse 0 = free, 1 = in team, 2 = used.</summary>
[Serializable]
public struct sPartnerInfo
{
    public byte IsUse;
    public byte WIdx;
    public sPartnerAdd NowAdd;
    public sPartnerAdd SaveAdd;
}

/// <summary>The player's state in the point-battle activity.</summary>
[Serializable]
public struct sPlayerActData
{
    public byte ActKind;
    public byte ActCamp;
    public ushort ActLv;
    public int ActScore;
    public ushort ScoreBouns;
    public byte ActBounsLv;
    public byte IsEnd;
    public byte IsAward;
    public byte ActIdx;
    public ushort AttrBouns;
}

/// <summary>Daily sign-in counts.</summary>
[Serializable]
public struct sDayPunchInInfo
{
    public ushort PunchInDay;
    public byte ContinuousDay;
}

/// <summary>Continuous-login prize state; TakeFlag has one bit per prize taken.</summary>
[Serializable]
public struct sDayPrizeInfo
{
    public int ContinuousDay;
    public int TakeNum;
    public byte TakeFlag;
    public ushort DayPrize;
    public byte TakeMultiple;
}

/// <summary>The sign-in bonus now in force, per battle row.</summary>
public struct sDaySignAddValue
{
    public float FrontAdd;
    public ushort MidAdd;
    public float BackAdd;
}

/// <summary>A cool-down end time and its lock.</summary>
[Serializable]
public struct sCoolingTime
{
    public TDateTime DTime;
    public bool IsLock;
}

/// <summary>A mail; Kind 1-10 war mail, 11-20 normal mail.</summary>
[Serializable]
public struct sMailData
{
    public byte Kind;
    public WideChar64 Text;
    public uint SendManID;
    public WideChar16 SendName;
    public TDateTime Date;
    public ushort Lv;
    public uint RecManID;
}

/// <summary>One compensation entry.</summary>
[Serializable]
public struct sCompensateData
{
    public uint NO;
    public ushort ItemID;
    public uint Num;
    public TDateTime DelDate;
}

// The parts of sBaseType (their type names never appear in the game's code).
[Serializable]
public struct sGoldMoney
{
    public uint Real;
    public uint Fake;
}

[Serializable]
public struct sKeepData
{
    public WideChar16 Account;
    public WideChar32 FBID;
    public byte Flag1;
    public bool IsLockTalk;
    public bool IsLockMail;
    public sGoldMoney GoldMoney;
}

[Serializable]
public struct sVipData
{
    public byte Lv;
    public uint Exp;
    public byte Kind;
    public TDateTime EffectTime;
}

[Serializable]
public struct sGuardEggData
{
    public byte DefNum;
    public ushort Prize;
    public byte Num;
    public ushort Use;
    public TDateTime CDTime;
}

[Serializable]
public struct sMarauderData
{
    public uint[] StarEnergy;
    public ushort DefendFree;
    public TDateTime DefendCD;
    public ushort DefendMoney;
}

[Serializable]
public struct sTaxTree
{
    public byte FreeUse;
    public byte MoneyUse;
}

[Serializable]
public struct sArenaData
{
    public byte ChallengeLeft;
    public bool DaylyRewardTake;
    public sCoolingTime ChallengeCD;
}

[Serializable]
public struct sEggData
{
    public TDateTime[] TimeAy;
    public byte OpenBox;
}

[Serializable]
public struct sWoodieTowerData
{
    public byte DayChallenge;
    public ushort ChallengeCount;
    public ushort MaxChallengeCount;
    public byte SmallRewardScore;
    public ushort NowScore;
    public ushort RankingScore;
    public ushort[] AttributeCount;
    public byte[] RanAttribute;
    public bool IsSelectAttribute;
    public ushort[] Enemy;
    public byte MultipleAward;
    public uint CountScore;
    public byte RankingReward;
    public byte OpenTowerNum;
}

/// <summary>The player's base data, sent by the server as JSON at login (GPlayerData.Role).</summary>
[Serializable]
public struct sBaseType
{
    public uint ManID;
    public WideChar16 Name;
    public byte Sex;
    public ushort Leader;
    public sLv2nExp4 Level;
    public uint Money;
    public uint Honour;
    public byte Power;
    public byte Soul;
    public byte PowerBuyNum;
    public byte SoulBuyNum;
    public TDateTime PowerCDTime;
    public TDateTime SoulCDTime;
    public TDateTime MonthVIPTime;
    public byte BossCDCount;
    public byte BossBuffLv;
    public byte ArenaBuff;
    public byte FBInviteCount;
    public uint ReservePoint;
    public uint ReservePoint2;
    public uint SpendPoint;
    public uint SpendPoint2;
    public ushort BingoExp;
    public byte BingoCoin;
    public byte BingoReFresh;
    public byte[] FlagAy;
    public byte[] BingoDish;
    public byte[] StepUpData;
    public uint[] FriendsAy;
    public uint[] EnemiesAy;
    public uint[] CheckFriendsAy;
    public sDynamicFlag[] DynamicFlag;
    public sDayChallenge[] DayChallengeAy;
    public sSaveMan[] ManAy;
    public sPartnerInfo[] PartnerAy;
    public sManBlessing[] ManBlessingAy;
    public sEvoData[] ManEvoData;
    public sSaveItem[] BagAy;
    public sSaveStar Star;
    public sSaveStar StarBuffer;
    public sEquipEmoData EquipEmoData;
    public sDungeonExpedition DungeonExpedition;
    public sDayMissionInfo DayMission;
    public sCoolingTime FightBossTime;
    public sBossPrize BossPrize;
    public sDayPunchInInfo DayPunchIn;
    public sDayPrizeInfo DayPrize;
    public sPlayerActData PlayerActData;
    public sKeepData KeepData;
    public sVipData VipData;
    public sGuardEggData GuardEggData;
    public sMarauderData MarauderData;
    public sTaxTree TaxTree;
    public sArenaData Arena;
    public sEggData EggData;
    public sWoodieTowerData WoodieTowerData;
}
