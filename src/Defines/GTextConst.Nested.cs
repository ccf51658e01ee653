// Text ids nested in GTextConst (keys of TextData, see TextIds.cs): consecutive values from a base
// per set. eTextID is cast to ushort, so its base stays below 65536.

public partial class GTextConst
{
    public enum eTextConst
    {
        LostEatMoneyTextId = 991000, WarriorRankFullTextId, RankProbEqZero, NoEnoughMoneyTextId,
        NoEnoughGoldMoneyTextId, EquipStepMaxMaxTextId, EquipNoEnoughFoodTextId, ExecStarUpTextId,
        DraggableImageTextId, ExecEquipStepUpTextId, DragableCanBeEquipped, RankupRelyOnRMBTextId,
        IfRelyOnRMBTextId, AutoGoldUpgradeTextId, Affirm, SelectUpgradeTimesTextId, EquipNoPossessTextId,
        LookMemberTextId, LookLeaderTextId, Cancel, Check, RankUpSuccess, RankUpFail, NumWithMoney,
        EquipStepUpInfoTextId, IsRankInfoTextId, RankUPProb, NumWithGoldMoney, LvxRank, AttributeSchedule,
        Str, Vit, Dex, Imp, TitleRank, EquipStepStr, EquipStepVit, EquipStepAgi, EquipStepHpAndImp,
        EquipStepCri, EquipStepHitAndDodge, EquipStepParryAndDefCri, NoNormalStarInfoTextId,
        NoNormalStarTextId, EquipNoEnoughEater, EquipNoEnoughEaterInfo, LvxPierce,
    }
    public enum eTextID
    {
        DUNGEON_EXPEDITION_0 = 65000, DUNGEON_EXPEDITION_1, DUNGEON_EXPEDITION_2, DUNGEON_EXPEDITION_3,
        DUNGEON_EXPEDITION_4, DUNGEON_EXPEDITION_5, DUNGEON_EXPEDITION_6, DUNGEON_EXPEDITION_7,
        DUNGEON_EXPEDITION_8, DUNGEON_EXPEDITION_9, DUNGEON_EXPEDITION_10, DUNGEON_EXPEDITION_11,
        DUNGEON_EXPEDITION_12, DUNGEON_EXPEDITION_13, DUNGEON_EXPEDITION_14, DUNGEON_EXPEDITION_15,
        DUNGEON_EXPEDITION_16, DUNGEON_EXPEDITION_17, DUNGEON_EXPEDITION_18, DUNGEON_EXPEDITION_19,
        DUNGEON_EXPEDITION_20, DUNGEON_EXPEDITION_21, DUNGEON_EXPEDITION_22, DUNGEON_EXPEDITION_23, AWARD,
        SELF_CONFIRM, SELF_CANCEL, SHOP_REBORN_POINT_CHECK_TEXT,
    }
    public static class eNo
    {
        public const uint _DontNeedBuff = 991200, _NoKillerName = 991201, _BossPrizeMoney = 991202, FameCount = 991203, _SelfDamagePercent = 991204, _IsNoPrize = 991205, HaveNum = 991206;
    }
    // Used bare as GTextConst.Inst[GTextConst.Lv] (UI062_BattleResult, UI063_Reward).
    public const uint Lv = 991300, Exp = 991301, Money = 991302, Rf_Level = 991303, BattleResult_Potion = 991304, StarMoney = 991305, Star_Money_Reward = 991306, ReceiveMessage = 991307, ItemNumber = 991308,
        Upgrade = 991309;
}
