// Item, equipment and reward records.
using System;

/// <summary>An extra attribute of an item (sItemType.AddAttrAy).</summary>
[Serializable]
public struct sAddAttr
{
    public ushort Kind;
    public ushort Value;
}

/// <summary>The random range of an item value (sItemType.ValueBoundAy).</summary>
[Serializable]
public struct sValueBound
{
    public byte UpBound;
    public byte DnBound;
}

/// <summary>An item a compound needs (sCompoundItemType.NeedItemAy).</summary>
[Serializable]
public struct sNeedItem
{
    public ushort ID;
}

/// <summary>One reward of a prize row; Probability 0 = always given.</summary>
[Serializable]
public struct sPrizeReward
{
    public ushort ItemID;
    public uint Num;
    public float Probability;
}

/// <summary>An item a player received.</summary>
[Serializable]
public struct sPrizeResult
{
    public ushort ID;
    public uint Num;
    public byte Kind;
}

/// <summary>An item taken from the bag at BagIdx.</summary>
public struct sDelItem
{
    public ushort BagIdx;
    public ushort ID;
    public byte Num;
}

/// <summary>One part of an equipment set: the item EquipID, fed by the items RangeStart..RangeEnd (inclusive).</summary>
[Serializable]
public struct sEquipSetUnit
{
    public ushort EquipID;
    public int RangeStart;
    public int RangeEnd;
}

/// <summary>A row of the EquipEaterRequireSet table, kept by [Feature - 1, Step - 1].</summary>
[Serializable]
public struct sEquipEaterRequire
{
    public ushort EquipSetDataID;
    public byte Step;
    public byte Feature;
}

/// <summary>The equipment a warrior wears (sSimpleInfo.ManEquipAy).</summary>
[Serializable]
public struct sEquipCont
{
    public sSaveItem[] EquipInfo;
}

/// <summary>A row of the EggList table.</summary>
[Serializable]
public struct sEggListData
{
    public byte EggNo;
    public ushort EggItemID;
    public byte EggSpriteID;
    public byte EggType;
}

/// <summary>A row of the GameSetting table (ID 1 = the player's maximum level).</summary>
[Serializable]
public struct sGameSetType
{
    public byte ID;
    public ushort Value;
}

/// <summary>A row of the Origin table: the text that explains a warrior origin Kind.</summary>
[Serializable]
public struct sOrigin
{
    public byte Kind;
    public uint ExplanationID;
}

/// <summary>An id and its value (sNpcValueType.ItemEffectAy).</summary>
[Serializable]
public struct sIdnValue
{
    public ushort Id;
    public int Value;
}
