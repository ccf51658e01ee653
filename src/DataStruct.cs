/*
 * Holds plain data records for game tables and saved player state: stages, items, stores,
 * missions, achievements, dungeons, VIP tiers and similar. None of the structs carry logic beyond
 * a constructor. Most constructors take a bool (one takes a byte) whose value is never read; it
 * only selects an explicit constructor, which zeroes every scalar, sets strings to empty and
 * allocates each array at a fixed length. Calling new T() with no argument skips that work and
 * leaves arrays and strings null. Structs marked [Serializable] can be stored by Unity's
 * serializer; the others cannot.
 */
using UnityEngine;
using System;

//Boss挑战数据结构
[System.Serializable]
public struct sStageNpcType
{
	public UInt16       EnemyNo;//敌人表编号
	public byte   		Matrix;//阵型
	public byte   		MatrixLevel;//阵型等级 
	public UInt16       EnemyLevel;//敌人等级
	/// <summary>
	/// Sized to exactly five entries by the constructor below, one per enemy slot.
	/// </summary>
	public sStageNpcInfo[] EnemyAy;//敌人列表

	/// <summary>
	/// The flag is not read. The loop uses the literal 5 rather than EnemyAy.Length, so changing
	/// the array size means changing both numbers.
	/// </summary>
	public sStageNpcType(bool flag)
	{
		EnemyNo			= 0;
		Matrix 			= 0;
		MatrixLevel		= 0;
		EnemyLevel 		= 0;
		EnemyAy 		= new sStageNpcInfo[5];

		for(int i = 0; i < 5; i++) 
		{
			// Each slot is assigned explicitly here, unlike most arrays in this file, whose
			// elements are left at their type's default.
			EnemyAy [i] = new sStageNpcInfo();
		}
	}
}

//每日挑战类型
[System.Serializable]
public struct sDayChallenge
{
    /// <summary>
    /// 档次
    /// </summary>
    public UInt16 No;	
    /// <summary>
    /// 次数
    /// </summary>
    public byte  AttNum;	
    /// <summary>
    /// 花钱
    /// </summary>
    public byte  BuyNum;	


    /// <summary>
    /// The argument is ignored; it only selects this constructor, which gives all three counters a
    /// known zero.
    /// </summary>
    public sDayChallenge(bool bol)
    {
        No = 0;
        AttNum = 0;
        BuyNum = 0;
    }
}

//奖励数据结构
public struct sFBReward
{
    public byte NO;
    public ushort FriendCounts;//好友数量
    public ushort ItemID;//物品ID
    public UInt32 ItemNum;//物品数量
    public ushort Flag;//标志位

    /// <summary>
    /// Not marked [Serializable], unlike most structs here. The argument is ignored, and every
    /// field starts at zero.
    /// </summary>
    public sFBReward( bool Bool )
    {
        NO = 0;
        FriendCounts = 0;
        ItemID = 0;
        ItemNum = 0;
        Flag = 0;
    }
};
#region FBDataEngine
[System.Serializable]
public struct sFBInfo
{
    public string ID;
    public sFBPic Pic;
    public string Name;

    /// <summary>
    /// Name and ID become empty strings. Pic uses the parameterless form, so Pic.Data is default
    /// and its IsSilhouette and Url are null, not empty.
    /// </summary>
    public sFBInfo(bool bol)
    {
        ID = string.Empty;
        Name = string.Empty;
        Pic = new sFBPic();
    }
}
[System.Serializable]
public struct sFBPic
{
    public sFBPicData Data;

    /// <summary>
    /// Same pattern as sFBInfo: Data is built without the bool constructor, so both of its strings
    /// stay null.
    /// </summary>
    public sFBPic(bool bol)
    {
        Data = new sFBPicData();
    }
}
[System.Serializable]
public struct sFBPicData
{
    public string IsSilhouette;
    public string Url;

    /// <summary>
    /// Only this constructor yields empty strings; default(sFBPicData) leaves both fields null.
    /// </summary>
    public sFBPicData(bool bol)
    {
        IsSilhouette = string.Empty;
        Url = string.Empty;
    }
}
#endregion

#region sItemType
[System.Serializable]
public struct sItemType
{
	public UInt16  			ID;
    public UInt32         NameNo;
    public byte  			IsOpen;
	public byte				Kind;
	public byte				ShowKind;
	public UInt16			BaseKind;
    public UInt16           BaseValue;
    public byte             ColorLv;
    public sAddAttr[]      AddAttrAy;
    public sValueBound[]   ValueBoundAy;
    public byte             MaxStack;
    public ushort PicNo;
    public UInt32         SimpleExlpainNo;
    public UInt32         ExplainNo;
    public UInt32         KindNo;

	public sItemType( bool flag )
	{
		ID			    = 0;
        NameNo          = 0;
		IsOpen		    = 0;
		Kind 			= 0;
		ShowKind 		= 0;
		BaseKind 		= 0;
		BaseValue 		= 0;
        ColorLv         = 0;
        // Both attribute arrays get three slots, but the elements are not constructed. Any array
        // fields inside them stay null until filled.
        AddAttrAy       = new sAddAttr[3];

        ValueBoundAy    = new sValueBound[3];
        MaxStack        = 0;

        PicNo           = 0;
        SimpleExlpainNo = 0;
        ExplainNo       = 0;
        KindNo          = 0;
	} 
};
#endregion

#region sCompoundItemType
[System.Serializable]
public struct sCompoundItemType
{
	public UInt16	ID;      //	合成表编号
	public byte		Kind;    //	合成物品类型
	public UInt16	ProductID;   //	合成物品id
	public sNeedItem[] NeedItemAy;   //物品消耗
	public byte 	SuccessRate; //	成功率
	public byte     CostType;      //消耗货币类型
	public uint   	CostNum;       //消耗货币数量
    public byte     UseKind;//解锁用
    public ushort   ServerUseKind;//引导解锁用

    /// <summary>
    /// NeedItemAy holds up to four required-item entries. Its elements are left at the default of
    /// sNeedItem.
    /// </summary>
    public sCompoundItemType(bool flag)
    {
        ID = 0;
        Kind = 0;
        ProductID = 0;
        NeedItemAy = new sNeedItem[4];
        SuccessRate = 0;
        CostType = 0;
        CostNum = 0;
        UseKind = 0;
        ServerUseKind = 0;
    }
}
#endregion

#region sDrawItemType
[System.Serializable]
public struct sPrizeType
{
    public UInt16		ID;
    public sPrizeReward[]   Reward;
    public byte             IsOpen;

	public byte			BounsKind;
    public UInt16       BounsValue;

	public sPrizeType( bool flag )
	{
		ID			= 0;
		// Twenty reward slots are allocated up front. The actual count is whatever a loader fills
		// in, and unfilled slots keep the element default.
		Reward		= new sPrizeReward[20];
		IsOpen		= 0;
        BounsKind   = 0;
        BounsValue  = 0;
	} 
};
#endregion

#region sStore
[System.Serializable]
public struct sStoreType
{
    public UInt16      ID;     //编号
    public byte        Kind;     //商店种类
    public UInt16      ItemID;     //物品ID
    public byte        PriceKind;     //货币种类
    /// <summary>
    /// Price and Discount are signed int, while the limit fields are byte or UInt16. A store row's
    /// value ranges differ per field, for example LimitLv runs from 0 to 65535.
    /// </summary>
    public int      Price;      //原价
    public int      Discount; //打折价
    public byte        DiscountKind; //折扣种类
    public UInt16      LimitFlag;     //限制类型
    public byte        LimitStep;    //进出级别
    public byte        LimitKind;     //限制种类
    public UInt16      LimitLv;      //限制值
    public byte        UseKind;     //解锁用
    public ushort      ServerUseKind;
    

    /// <summary>
    /// The flag is ignored; all thirteen fields start at zero.
    /// </summary>
    public sStoreType(bool flag)
    {
        ID = 0;
        Kind = 0;
        ItemID = 0;
        PriceKind = 0;
        Price = 0;
        Discount = 0;
        DiscountKind = 0;
        LimitFlag = 0;
        LimitStep = 0;
        LimitKind = 0;
        LimitLv = 0;
        UseKind=0;
        ServerUseKind=0;
    }
};
#endregion

#region sEquipHole
[System.Serializable]
public struct sEquipEmoData
{
    public TDateTime RenewTime;
    public byte EmoKind;

    public sEquipEmoData(bool flag)
    {
        // RenewTime is created with TDateTime's parameterless constructor.
        RenewTime = new TDateTime(); ;
        EmoKind = 0;
    }
}
#endregion

#region ReinforceCost
[System.Serializable]
public struct sEquipReinforceType
{
    public byte VipLv;
    public byte[] RateAy;
    public sEquipReinforceType(bool Bool)
    {
        VipLv = 0;
        // RateAy has eleven byte entries, so each rate is limited to 0–255.
        RateAy = new byte[11];
    }
}
#endregion

#region BinBag SortOut
[System.Serializable]
public struct sSortOutInfo
{
    public ushort ID;//物品ID
    public ushort Num;//數量
    public ushort[] IdxAy;//物品下標
    /// <summary>
    /// The new array allocated first is replaced on the next line. IdxAy therefore refers to the
    /// caller's own array, and later writes through either reference are seen by both. A null idxAy
    /// throws at idxAy.Length.
    /// </summary>
    public sSortOutInfo(ushort id, ushort num, ushort[] idxAy)
    {
        ID = id;
        Num = num;
        IdxAy = new ushort[idxAy.Length];
        IdxAy = idxAy;
    }
}
#endregion

#region 每日任务
[System.Serializable]
public struct sDayMissionType
{
    public byte ID;//表编号
    public byte Idx;//排序
    public ushort Flag;//完成种类
    public ushort Icon;//精灵图ID
    public UInt32 TitleID;//标题
    public UInt32 Explain;//描述
    public byte MaxNum;//总次数
    public UInt32 PrizeID;//PrizeID
    public ushort UI;//需要中特点位置闪动
    public byte Tag;//Tag[0]:标记第几次
    public byte UseKind;//解锁用

    /// <summary>
    /// The flag is ignored; every numeric field starts at zero.
    /// </summary>
    public sDayMissionType(bool flag)
    {
        ID = 0;
        Idx = 0;
        Flag = 0;
        Icon = 0;
        TitleID = 0;
        Explain = 0;
        MaxNum = 0;
        PrizeID = 0;
        UI = 0;
        Tag = 0;
        UseKind = 0;
    }
}
#endregion
#region DayMission DayBase.cs
[System.Serializable]
public struct sDayMissionInfo
{
    public byte[] CountAy;//总次数

    public sDayMissionInfo(bool flag)
    {
        // The 27 counters form a fixed-size table. Code that indexes it must stay within 0 to 26.
        CountAy = new byte[27];
    }
}
#endregion
#region DaySignBonusType
[System.Serializable]
public struct sDaySignBonusValueType
{
    public ushort SignTimes;//签满此标记
    public ushort FrontHP;//前排血量
    public ushort MidDeCri;//中排闪避暴击
    public ushort BackCri;//后排暴击

    /// <summary>
    /// The argument is ignored; all four bonus values start at zero.
    /// </summary>
    public sDaySignBonusValueType(bool Bool)
    {
        SignTimes = 0;
        FrontHP = 0;
        MidDeCri = 0;
        BackCri = 0;
    }
}
#endregion

#region 成就系统
public struct sAchievementCondition
{
    public byte Kind;
    public ushort[] Condition;

    /// <summary>
    /// Condition gets two slots. Not marked [Serializable], so Unity will not serialize it alone.
    /// </summary>
    public sAchievementCondition(bool flag)
    {
        Kind = 0;
        Condition = new ushort[2];
    }
}
[System.Serializable]
public struct sAchievementType
{
    public ushort ID; //编号
    public byte SendFB; //是否发Feedback
    public ushort CompleteFlag; //任务标记
    public byte Kind; //任务类型
    public byte ICON;//ICON
    public UInt32 Name;//成就名字
    public UInt32 Text;//成就描述
    public ushort PrizeID;//奖励ID
    public ushort GetPrizeFlag;//领取标记
    public sAchievementCondition[] ConditionAy;//具体条件
    public byte UseKind;//解锁用

    public sAchievementType(bool flag)
    {
        ID = 0;
        SendFB = 0;
        CompleteFlag = 0;
        Kind = 0;
        ICON = 0;
        Name = 0;
        Text = 0;
        PrizeID = 0;
        GetPrizeFlag = 0;
		// Unlike most arrays in this file, each of the two conditions is built through its bool
		// constructor. So ConditionAy[i].Condition is always a two-element array rather than null.
		ConditionAy = new sAchievementCondition[2];
		for(int i = 0; i < ConditionAy.Length; i++)
		{
			ConditionAy[i] = new sAchievementCondition(true);
		}
        UseKind = 0;
    }
};
#endregion

#region sCelebrationType
public struct sCelebrationType
{
    public byte ID; //编号
    public byte IsOpen; //是否开启
    public ushort Flag; //指定标记
    public ushort Name; //名称
    public ushort BackGround;//背景
    public ushort IconNum;//图标个数
    public sCelLabel[] CelLabel; //label描述
    public sCelSprite[] CelSprite;//sprite的描述
    public sCelButton[] CelButton;//button描述
    public sCelItemButton[] CelItemButton;//itembutton的描述
    public sCelInput CelInput;//input描述

    /// <summary>
    /// The five UI description arrays are sized 15, 23, 5 and 8. Their elements, and CelInput, come
    /// from parameterless construction, not from explicit initialisation.
    /// </summary>
    public sCelebrationType(bool bol)
    {
        ID = 0;
        IsOpen = 0;
        Flag = 0;
        Name = 0;
        BackGround = 0;
        IconNum = 0;
        CelLabel = new sCelLabel[15];
        CelSprite = new sCelSprite[23];
        CelButton = new sCelButton[5];
        CelItemButton = new sCelItemButton[8];
        CelInput = new sCelInput();
    }
}
#endregion
#region 图鉴 EncyVal.cs
[System.Serializable]
public struct sEncyclopediaValueType
{
    public byte Kind;
    public byte Step;
    public byte TargetAmount;
    public byte ApptitudeKind1;
    public ushort ApptitudeValue1;
    public byte ApptitudeKind2;
    public ushort ApptitudeValue2;

    /// <summary>
    /// The argument is ignored; both aptitude kind/value pairs start at zero.
    /// </summary>
    public sEncyclopediaValueType(bool bol)
    {
        Kind = 0;
        Step = 0;
        TargetAmount = 0;
        ApptitudeKind1 = 0;
        ApptitudeValue1 = 0;
        ApptitudeKind2 = 0;
        ApptitudeValue2 = 0;
    }
}
[System.Serializable]
public struct sEncyclopediaType
{
    public ushort ID;
    public ushort TargetID;
    public byte Kind;
    public ushort Order;

    public sEncyclopediaType(bool bol)
    {
        ID = 0;
        TargetID = 0;
        Kind = 0;
        Order = 0;
    }
}
#endregion
//覆盖系统
[System.Serializable]
public struct sArenaBuffType
{
    public byte NO;//档次
    public byte Kind;//提升种类
    public ushort Add;//提升绝对值
    public ushort RD;//随机基值

    public sArenaBuffType( bool Bool )
    {
        NO = 0;
        Kind = 0;
        Add = 0;
        RD = 0;
    }
}

//VIPVoip数据结构
[System.Serializable]
public struct sVIPWelfare //VIP福利信息
{
    public byte Lv;			    //VIP级别
    public UInt32[] TextIDAy;   //具体描述

    /// <summary>
    /// Unlike its neighbours, this constructor stores its argument as the level. Ten text IDs are
    /// allocated, all zero.
    /// </summary>
    public sVIPWelfare( byte aLv )
    {
        Lv				= aLv;
        TextIDAy		= new UInt32[10];
    }
};

#region 数据开放表数据结构
[System.Serializable]
public struct sVipDataType
{
    public byte Level;			    //vip等级
    public UInt32     EXP;		        //VIPEXP
    public ushort[] DataAy;	    //ID

    public sVipDataType( bool Bool )
    {
        Level = 0;
        EXP = 0;
        // DataAy has 25 entries, each a ushort in 0–65535.
        DataAy = new ushort[25];
    }
};
#endregion
#region 循环活动任务表
[System.Serializable]
public struct sSupportActType
{
    public byte Idx;
    public ushort MoneyEvtID_1;
    public ushort MoneyEvtID_2;
    public ushort DynEventID_1;
    public ushort DynEventID_2;
    public ushort AwardFlag;
    public sActTopAwardType[] TopAwardAy;
    public sActAwardType[] AwardAy;

    /// <summary>
    /// The top-award and award arrays both get five slots of default elements.
    /// </summary>
    public sSupportActType( bool flag )
    {
        Idx				= 0;
        MoneyEvtID_1	= 0;
        MoneyEvtID_2	= 0;
        DynEventID_1 	= 0;
        DynEventID_2 	= 0;
        AwardFlag		= 0;
        TopAwardAy      = new sActTopAwardType[5];
        AwardAy			= new sActAwardType[5];
    }
};
#endregion
#region 公告新闻
[System.Serializable]
public struct sAnnouncementType
{
    public byte ID;
    public string Title;
    public string Content;
    public byte Kind;
    public byte UseKind;     //解锁用
    /// <summary>
    /// The open and close times store month, day, hour and minute as separate bytes, with no year
    /// field.
    /// </summary>
    public byte OpenMon;
    public byte OpenDay;
    public byte OpenHour;
    public byte OpenMin;
    public byte CloseMon;
    public byte CloseDay;
    public byte CloseHour;
    public byte CloseMin;

    public sAnnouncementType(bool Bool)
    {
        ID = 0;
        Title = string.Empty;
        Content = string.Empty;
        Kind = 0;
        UseKind = 0;
        OpenMon = 0;
        OpenDay = 0;
        OpenHour = 0;
        OpenMin = 0;
        CloseMon = 0;
        CloseDay = 0;
        CloseHour = 0;
        CloseMin = 0;
    }
};

[System.Serializable]
public struct sLightBookType
{
    public UInt16 UINum;
    public byte UIPage;
    public sAnnouncementType Data;

    /// <summary>
    /// Data is built with the bool constructor, so its Title and Content start as empty strings
    /// rather than null.
    /// </summary>
    public sLightBookType(bool Bool)
    {
        UINum = 0;
        UIPage = 0;
        Data = new sAnnouncementType(true);
    }
};
#endregion
#region 佣兵本消耗
[System.Serializable]
public struct sPartnerCostType
{
    public byte                   BtnActivity;          //Btn的动态显示
    public byte[]                 General;				//各个等级所需体力
    public byte[]                 Rare;    
    public byte[]                 Epic;
    public byte[]                 Legend;

    public sPartnerActivityType[] PartnerActivity; 

    /// <summary>
    /// Each rarity array has ten entries, one per level as the field comment on General says.
    /// PartnerActivity gets eight default entries.
    /// </summary>
    public sPartnerCostType(bool flag)
    {
        BtnActivity         = 0;
        General             = new byte[10];
        Rare                = new byte[10];
        Epic                = new byte[10];
        Legend              = new byte[10];
        PartnerActivity     = new sPartnerActivityType[8];
    }
};
#endregion
#region 经验秘境
[System.Serializable]
public struct sDungeonExpedition
{
    public byte State; //状态
    public byte DungeonID; //副本选择
    public byte FriendField; //好友鼓舞
    public byte DungeonPrize; //选择物品
    public byte BuyBackPackNum; //开启背包
    public byte[] FriendIsUsedAy; //好友鼓舞状态
    public sDungeonData DungeonData; //挂机数据
    public sDungeonTeam[] TeamAy;
    public sPrizeResult[] ItemAy;

    public sDungeonExpedition(bool flag)
    {
        State = 0;
        DungeonID = 0;
        FriendField = 0;
        DungeonPrize = 0;
        BuyBackPackNum = 0;
        FriendIsUsedAy = new byte[7];
        // Nested DungeonData is built with its own bool constructor, so its fields are set
        // explicitly. TeamAy and ItemAy elements are left at their defaults.
        DungeonData = new sDungeonData(true);
        // Four team slots and five item slots are allocated. FriendIsUsedAy, above, has seven
        // flags.
        TeamAy = new sDungeonTeam[4];
        ItemAy = new sPrizeResult[5];
    }
}

public partial struct sDungeonTeam
{
    public byte Kind;
    public UInt32 ManID;
    public UInt32 BattlePoint;

    /// <summary>
    /// Declared partial, so other declarations of sDungeonTeam may add members. This constructor
    /// sets only the three shown fields.
    /// </summary>
    public sDungeonTeam(bool flag)
    {
        Kind = 0;
        ManID = 0;
        BattlePoint = 0;
    }

};
public struct sDungeonData
{
    public TDateTime StartTime; //挂机开始时间
    public ushort HelpCount; //帮组次数
    public byte RDPage;
    public byte RDIndex;
    public byte RDRange;

    /// <summary>
    /// StartTime comes from TDateTime's parameterless constructor, and the counters start at zero.
    /// Not marked [Serializable].
    /// </summary>
    public sDungeonData(bool flag)
    {
        StartTime = new TDateTime();
        HelpCount = 0;
        RDPage = 0;
        RDIndex = 0;
        RDRange = 0;
    }
};
#endregion
#region sDungeonDetailData
[System.Serializable]
public struct sDungeonDetailData
{
    public byte ID;	//副本ID
    public UInt32 Name; //副本名字
    public int SilverCost; //需要的银子
    public byte BackPackCost;
    /// <summary>
    /// MinDamage is UInt16, capped at 65535, while MaxDamage is a signed int.
    /// </summary>
    public UInt16 MinDamage; //最小伤害
    public int MaxDamage; //最大伤害
    public byte TotalFloorCount; //需要闯关的次数
    public UInt32[] Monster; //怪物
    public UInt16[] Prize; // 奖励
    public byte Aptitude; //资质

    public byte IsOpen;
    public byte SortNum;
    public byte IslandNum;
    public bool IsSelect;

    /// <summary>
    /// Monster gets four IDs and Prize five, and IsSelect starts false.
    /// </summary>
    public sDungeonDetailData(bool flag)
    {
        ID = 0;
        Name = 0;
        SilverCost = 0;
        BackPackCost = 0;
        MinDamage = 0;
        MaxDamage = 0;
        TotalFloorCount = 0;
        Monster = new UInt32[4];
        Prize = new UInt16[5];
        Aptitude = 0;
        IsOpen = 0;
        SortNum = 0;
        IslandNum = 0;
        IsSelect = false;
    }
};
#endregion
#region sAltarType
[System.Serializable]
public struct sTowerNpcType
{
    public UInt16 No;
    public UInt16[] Strength;
    public UInt16 Level;
    
    /// <summary>
    /// Strength has three UInt16 values; No and Level start at zero.
    /// </summary>
    public sTowerNpcType(bool flag)
    {
        No = 0;
        Strength = new UInt16[3];
        Level = 0;
    }
}

[System.Serializable]
public struct sTowerPrizeType
{
    public UInt16 No;
    public UInt16[] ActionPrizeAy;

    /// <summary>
    /// ActionPrizeAy has three UInt16 entries, all zero.
    /// </summary>
    public sTowerPrizeType(bool flag)
    {
        No = 0;
        ActionPrizeAy = new UInt16[3];
    }
}
#endregion
#region sBingoType
[System.Serializable]
public struct sBingoItemType
{
    public byte		Idx;		//Idx
    public byte 	Kind;
    public ushort 	ItemID; 	//物品ID
    public UInt32 	ItemNum;	//物品数量
    public ushort 	Rate; 		//概率

    public byte 	ShowKind;	//显示种类 

    /// <summary>
    /// The argument is ignored; all six fields, including the UInt32 item count, start at zero.
    /// </summary>
    public sBingoItemType(bool flag)
    {
        Idx			= 0;
        Kind 		= 0;
        ItemID 		= 0;
        ItemNum 	= 0;
        Rate		= 0;
        ShowKind 	= 0;
    }
}
#endregion

#region 进化路线查询需要
[System.Serializable]
public struct sEvoRoadData
{
    public byte[] IncludePoint;
    public byte[] NextPoint;
    /// <summary>
    /// Both arrays are stored as given, not copied, so the struct shares them with the caller. Null
    /// arguments leave the fields null.
    /// </summary>
    public sEvoRoadData(byte[] ip,byte[] nr)
    {
        IncludePoint = ip;
        NextPoint = nr;
    }
}

[System.Serializable]
public struct sEquipSetData
{
    public ushort ID;
    public sEquipSetUnit[] Equip;
    public byte ItemEffect1;
    public ushort Value1;
    public byte ItemEffect2;
    public ushort Value2;
    public int CostMoney;

    /// <summary>
    /// Five equipment slots are allocated as default elements; the two effect/value pairs and
    /// CostMoney start at zero.
    /// </summary>
    public sEquipSetData(bool flag)
    {
        ID = 0;
        Equip = new sEquipSetUnit[5];
        ItemEffect1 = 0;
        Value1 = 0;
        ItemEffect2 = 0;
        Value2 = 0;
        CostMoney = 0;
    }
}
#endregion
