// Text ids nested in GTextConst (keys of TextData, see TextIds.cs): consecutive values from a base
// per set. eTextID is cast to ushort, so its base stays below 65536.

public partial class GTextConst
{
    /// <summary>
    /// Each member after the first is the previous value plus one, so WarriorRankFullTextId is
    /// 991001, RankProbEqZero 991002 and LvxPierce, the 47th, 991046; adding or moving a member
    /// renumbers every one after it and so changes the TextData key it reads.
    /// </summary>
    public enum eTextConst
    {
        LostEatMoneyTextId = 991000,
        WarriorRankFullTextId,
        RankProbEqZero,
        NoEnoughMoneyTextId,
        NoEnoughGoldMoneyTextId,
        EquipStepMaxMaxTextId,
        EquipNoEnoughFoodTextId,
        ExecStarUpTextId,
        DraggableImageTextId,
        ExecEquipStepUpTextId,
        DragableCanBeEquipped,
        RankupRelyOnRMBTextId,
        IfRelyOnRMBTextId,
        AutoGoldUpgradeTextId,
        Affirm,
        SelectUpgradeTimesTextId,
        EquipNoPossessTextId,
        LookMemberTextId,
        LookLeaderTextId,
        Cancel,
        Check,
        RankUpSuccess,
        RankUpFail,
        NumWithMoney,
        EquipStepUpInfoTextId,
        IsRankInfoTextId,
        RankUPProb,
        NumWithGoldMoney,
        LvxRank,
        AttributeSchedule,
        Str,
        Vit,
        Dex,
        Imp,
        TitleRank,
        EquipStepStr,
        EquipStepVit,
        EquipStepAgi,
        EquipStepHpAndImp,
        EquipStepCri,
        EquipStepHitAndDodge,
        EquipStepParryAndDefCri,
        NoNormalStarInfoTextId,
        NoNormalStarTextId,
        EquipNoEnoughEater,
        EquipNoEnoughEaterInfo,
        LvxPierce,
    }
    /// <summary>
    /// Counting from 65000, the 24 DUNGEON_EXPEDITION members take 65000 to 65023, AWARD 65024 and
    /// SHOP_REBORN_POINT_CHECK_TEXT 65027, which leaves room for 508 more members before a value
    /// passes 65535 and no longer fits the ushort cast.
    /// </summary>
    public enum eTextID
    {
        /// <summary>
        /// DUNGEON_EXPEDITION_n equals 65000 + n for n from 0 to 23.
        /// </summary>
        DUNGEON_EXPEDITION_0 = 65000,
        DUNGEON_EXPEDITION_1,
        DUNGEON_EXPEDITION_2,
        DUNGEON_EXPEDITION_3,
        DUNGEON_EXPEDITION_4,
        DUNGEON_EXPEDITION_5,
        DUNGEON_EXPEDITION_6,
        DUNGEON_EXPEDITION_7,
        DUNGEON_EXPEDITION_8,
        DUNGEON_EXPEDITION_9,
        DUNGEON_EXPEDITION_10,
        DUNGEON_EXPEDITION_11,
        DUNGEON_EXPEDITION_12,
        DUNGEON_EXPEDITION_13,
        DUNGEON_EXPEDITION_14,
        DUNGEON_EXPEDITION_15,
        DUNGEON_EXPEDITION_16,
        DUNGEON_EXPEDITION_17,
        DUNGEON_EXPEDITION_18,
        DUNGEON_EXPEDITION_19,
        DUNGEON_EXPEDITION_20,
        DUNGEON_EXPEDITION_21,
        DUNGEON_EXPEDITION_22,
        DUNGEON_EXPEDITION_23,
        AWARD,
        SELF_CONFIRM,
        SELF_CANCEL,
        SHOP_REBORN_POINT_CHECK_TEXT,
    }
    /// <summary>
    /// These are uint constants rather than enum members, so they are keys without a cast; 991200
    /// to 991206 lie above eTextConst's last value, 991046, so the two sets share no key.
    /// </summary>
    public static class eNo
    {
        public const uint _DontNeedBuff = 991200;
        public const uint _NoKillerName = 991201;
        public const uint _BossPrizeMoney = 991202;
        public const uint FameCount = 991203;
        public const uint _SelfDamagePercent = 991204;
        public const uint _IsNoPrize = 991205;
        public const uint HaveNum = 991206;
    }
    // Used bare as GTextConst.Inst[GTextConst.Lv] (UI062_BattleResult, UI063_Reward).
    public const uint Lv = 991300;
    /// <summary>
    /// Each constant has its own written value, so moving or adding a line renumbers nothing,
    /// unlike the enum members above; the run ends at Upgrade, 991309.
    /// </summary>
    public const uint Exp = 991301;
    public const uint Money = 991302;
    public const uint Rf_Level = 991303;
    public const uint BattleResult_Potion = 991304;
    public const uint StarMoney = 991305;
    public const uint Star_Money_Reward = 991306;
    public const uint ReceiveMessage = 991307;
    public const uint ItemNumber = 991308;
    public const uint Upgrade = 991309;
}
