// Records of the activities and other systems: rivals, boss fights, events, tutorial and world
// map tables, the celebration screen layout, talks and media.
using System;
using UnityEngine;

/// <summary>A rival: his summary, and his rank (zero-based); Info.ManID 0 = empty slot.</summary>
[Serializable]
public struct sRivalData
{
    public sSimpleInfo Info;
    public uint TotalRank;
}

/// <summary>The arena rivals and the top ten.</summary>
[Serializable]
public struct sRivalDataSet
{
    public sRivalData[] RivalData;
    public sRivalData[] TopTen;
}

/// <summary>The marauder rivals and their NPC numbers.</summary>
[Serializable]
public struct sMarauderRival
{
    public sRivalData[] RivalData;
    public byte[] No;
}

/// <summary>The world boss's schedule and last result.</summary>
[Serializable]
public struct sBossActiveTime
{
    public byte No;
    public byte LastNo;
    public ushort KillItem;
    public int Bosskind;
    public string Killer;
    public sCoolingTime CoolTime;
}

/// <summary>The player's world-boss prizes.</summary>
[Serializable]
public struct sBossPrize
{
    public bool CanGet;
    public bool CanGetMoney;
    public bool CanGetTopTen;
    public bool CanGetKiller;
    public ushort TopTenPrizeID;
    public ushort KillerPrizerID;
    public int SelfDamage;
    public int BossTotalHP;
    public uint PrizeMoney;
    public bool Success;
}

/// <summary>One line of the world-boss ranking.</summary>
[Serializable]
public struct sFightBossRank
{
    public string Name;
    public int Damage;
}

/// <summary>The world-boss ranking and result (sFightBossSort.FightBossSort).</summary>
[Serializable]
public struct sFightBossSortData
{
    public sFightBossRank[] TopTen;
    public bool Success;
    public string Killer;
    public int BossTotalHP;
}

/// <summary>The world-boss ranking as the server sends it.</summary>
[Serializable]
public struct sFightBossSort
{
    public sFightBossSortData FightBossSort;
}

/// <summary>One player's hit on the world boss; Money carries the warrior type id shown.</summary>
[Serializable]
public struct sFightBossPersonResult
{
    public string Name;
    public int Damage;
    public ushort Money;
}

/// <summary>The prize item per top-ten rank; 0 = none.</summary>
[Serializable]
public struct sTopTenPrizeData
{
    public ushort[] TopTenPrizeItem;
}

/// <summary>One camp of the point battle.</summary>
[Serializable]
public struct sRushScoreCamp
{
    public ushort AttrBouns;
    public int Score;
    public string BounsPlayer;
    public ushort PlayerNum;
}

/// <summary>A ranking award of a supported activity (sSupportActType.TopAwardAy).</summary>
[Serializable]
public struct sActTopAwardType
{
    public uint Score;
    public ushort PrizeID;
    public byte VIP;
}

/// <summary>A score award of a supported activity (sSupportActType.AwardAy).</summary>
[Serializable]
public struct sActAwardType
{
    public uint Score;
    public ushort PrizeID;
}

/// <summary>A partner activity button (sPartnerCostType.PartnerActivity).</summary>
[Serializable]
public struct sPartnerActivityType
{
    public byte Kind;
    public byte Activity;
    public ushort Flag;
    public ushort Cost;
    public ushort PowerLimit;
}

/// <summary>A row of the WorldMap table; OpenFlag 0 = always open.</summary>
[Serializable]
public struct sWorldMapType
{
    public byte Chapter;
    public ushort OpenFlag;
    public byte MapBtnNo;
    public uint MapNameID;
    public uint LevelRangeStrID;
}

/// <summary>A row of the NewHandToturial table.</summary>
[Serializable]
public struct sNewHandToturialType
{
    public byte ID;
    public byte Kind;
    public int UIID;
    public int Page;
    public uint Title;
    public uint Text;
    public int PicNo;
    public int Value;
    public ushort CompleteFlag;
    public ushort PrizeID;
}

/// <summary>A row of the culture (evolution skill) table.</summary>
[Serializable]
public struct sEvoSkillData
{
    public byte EvoType;
    public byte Atr;
    public byte Num;
    public uint NameStr;
    public uint InfoStr;
    public uint SkillInfo;
    public ushort IconNo;
    public ushort ValueKind;
    public ushort NeedItemID1;
    public ushort NeedItemID2;
    public ushort NeedItemNum1;
    public ushort NeedItemNum2;
}

/// <summary>One world replay record.</summary>
public struct sQueryWar
{
    public int SqeID;
    public int RManID;
    public bool Vectory;
    public TDateTime TimeStamp;
}

/// <summary>The world replay list.</summary>
public struct sWarInfo
{
    public sQueryWar[] War;
}

// The celebration screen's layout rows (sCelebrationType).
[Serializable]
public struct sCelBaseUnit
{
    public float LocalPosX;
    public float LocalPosY;
    public float LocalScaleX;
    public float LocalScaleY;
    public int Depth;
}

[Serializable]
public struct sCelSprInfo
{
    /// <summary>A UISprite.Type value.</summary>
    public int SpriteKind;
    public int SprWidth;
    public int SprHeight;
}

[Serializable]
public struct sCelLabel
{
    public sCelBaseUnit Unit;
    public string TextInfo;
}

[Serializable]
public struct sCelSprite
{
    public sCelBaseUnit Unit;
    public string AtlasName;
    public string SpriteName;
    public sCelSprInfo SprInfo;
}

[Serializable]
public struct sCelButton
{
    public sCelBaseUnit Unit;
    public string AtlasName;
    public string SpriteName1;
    public string SpriteName2;
    public string TextInfo;
    public sCelSprInfo SprInfo;
}

[Serializable]
public struct sCelItemButton
{
    public sCelBaseUnit Unit;
    public string SpriteName;
}

[Serializable]
public struct sCelInput
{
    public sCelBaseUnit Unit;
    public string TextInfo;
}

/// <summary>One line of a talk: the speaker (0-3), the text and the face mode.</summary>
[Serializable]
public struct TSpeak
{
    public byte Speaker;
    public string Text;
    public int Mode;
}

/// <summary>A talk of the TalkData table: its lines, title, and per speaker a picture id and a name text id.</summary>
[Serializable]
public struct TTalk
{
    public TSpeak[] Speak;
    public string Title;
    public int[] PicIDAy;
    public uint[] NameAy;
}

/// <summary>A loaded sound or music clip.</summary>
public struct TAudio
{
    public AudioClip Clip;
    public int index;
}

/// <summary>A model move from Start to End in SpendTime seconds.</summary>
public struct TMoveToInfo
{
    public Vector3 Start;
    public Vector3 End;
    public float SpendTime;
}
