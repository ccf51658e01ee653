// Battle and warrior stat records.
using System;

/// <summary>A warrior's fifteen stats.</summary>
[Serializable]
public struct sManTemp
{
    public int Str;
    public int Vit;
    public int Dex;
    public int Imp;
    public int Hp;
    public int Attack;
    public int Defense;
    public int Hit;
    public int Parry;
    public int Dodge;
    public int Critical;
    public int DefCrit;
    public int ImposingHurt;
    public int Speed;
    public int StrikeBack;
}

/// <summary>Stat bonuses: flat values, and per-mille values (the P fields); GCalculate.CountManTemp2 applies them.</summary>
[Serializable]
public struct sManTemp2
{
    public int Str;
    public int Vit;
    public int Dex;
    public int Imp;
    public int Hp;
    public int Attack;
    public int Defense;
    public int Hit;
    public int Parry;
    public int Dodge;
    public int Critical;
    public int DefCrit;
    public int ImposingHurt;
    public int Speed;
    public int StrikeBack;
    public int PStr;
    public int PVit;
    public int PDex;
    public int PImp;
    public int PHp;
    public int PAttack;
    public int PDefense;
    public int PHit;
    public int PParry;
    public int PDodge;
    public int PCritical;
    public int PDefCrit;
    public int PImposingHurt;
    public int PSpeed;
    public int PStrikeBack;
}

/// <summary>A row of the StageAttrBase/StageAttrValue tables: the stats for level Index.</summary>
[Serializable]
public struct sNpcManTemp
{
    public int Index;
    public sManTemp ManTemp;
}

/// <summary>A skill id and its level.</summary>
[Serializable]
public struct sId2nLv
{
    public ushort Id;
    public byte Lv;
}

/// <summary>One value column of a skill effect; Content is stored times 10, PowerUp is added per skill level.</summary>
[Serializable]
public struct sSkillColumn
{
    public ushort Content;
    public int PowerUp;
}

/// <summary>A skill use condition (sSkillType.SkillCondition); the client reads none of its values.</summary>
[Serializable]
public struct sSkillCondition
{
}

/// <summary>A warrior's special-skill slot (sSimpleInfo.ManSpSkillAy); the client reads none of its values.</summary>
[Serializable]
public struct sManSpSkillTemp
{
}

/// <summary>One defender of an attack; Def is the battle position, 255 = none (no counter-attack).</summary>
[Serializable]
public struct sDefInfo
{
    public byte Def;
    public int Value;
    public byte DefKind;
}

/// <summary>One enemy of a stage NPC group; Strengthen holds two bytes (lo, hi).</summary>
[Serializable]
public struct sStageNpcInfo
{
    public ushort NpcInfoID;
    public ushort NpcValueID;
    public ushort Strengthen;
    public byte Position;
}

/// <summary>A row of the PrestigeExpType table: the player exp for level Lv.</summary>
[Serializable]
public struct sPrestigeExpType
{
    public ushort Lv;
    public uint Exp;
    public uint Prestige;
    public uint TotalExp;
}

/// <summary>A count-down icon on the main screen.</summary>
public struct sTimeCountIcon
{
    public UISprite Icon;
    public UILabel StateLab;
    public UILabel TimeLab;
}
