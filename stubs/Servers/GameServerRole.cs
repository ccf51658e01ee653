// Stand-in for the game's server, part 2: the role it sends at login, as the JSON of the client's sBaseType
// (src/Data/PlayerStructs.cs): every field by its name, holding a new role's default values. JSON rules of the
// client (Newtonsoft defaults): byte[] as base64, TDateTime as epoch milliseconds (0 here), WideCharNN as a string.
// Array lengths follow the client: where a constant or a fixed loop gives one it is used (named below); the
// lengths marked "chosen" are not fixed by the client code, which guards its indexes on those arrays.
using System;
using System.Text.Json.Nodes;

namespace StandIn.Servers
{
    public sealed partial class GameServerStandIn
    {
        const int FlagBytes = 1024;        // netmsg_018_010 "clear all" makes FlagAy new byte[1024]
        const int MaxMan = 100;            // GConst.MAX_GETWARRIORNUM: ManAy, ManEvoData, StepUpData (per warrior index)
        const int MaxPartner = 8;          // GConst.MAX_PARTNER_NUM
        const int MaxBag = 500;            // GConst.MAX_BAG_NUM
        const int BingoDish = 16;          // GConst.Max_PlayerBingoDish
        const int MaxFriends = 50, MaxEnemies = 50, MaxCheckFriends = 10;  // GConst.MAX_FRIENDS, MAX_ENEMIES, MAX_CHECKFRIENDS
        const int DynamicFlags = 256;      // chosen: the slot index of 18,2 / 18,3 is a byte
        const int DayChallenges = 10;      // chosen: UI002 shows "left/Length" of DayChallengeAy
        const int StarPositions = 9;       // GConst.MAX_NATION_MAN_NUM (3 rows of 3); -1 = empty position
        const int EquipSlots = 5, BloodSlots = 8;  // GConst.MAX_EQUIPNUM, MAX_BLOODNUM (the sSaveMan(id) constructor)
        const int DayMissions = 27;        // GConst.MAX_DAYMISSION_NUM (sDayMissionInfo(true))
        const int StarEnergy = 5;          // GConst.MAX_BATTLE_MAN_NUM (sSimpleInfo(true) sizes StarEnergy so)
        const int EggTimes = 3;            // the three golden eggs (StoreSys.CheckGoldEgg, CDTimeSys)
        const int DungeonFriends = 7, DungeonTeams = 4, DungeonItems = 5;  // sDungeonExpedition(true)
        const int TowerAttributes = 5, TowerRanAttributes = 3, TowerEnemies = 3;  // GPlayerData's day reset of WoodieTowerData

        /// <summary>A new role: the given id, name, sex and account, level 1, every other field its default.</summary>
        static JsonObject DefaultRole(uint manId, string name, byte sex, string account)
        {
            return new JsonObject
            {
                ["ManID"] = manId,
                ["Name"] = name,
                ["Sex"] = sex,
                ["Leader"] = 0,
                ["Level"] = new JsonObject { ["Lv"] = 1, ["Exp"] = 0 },
                ["Money"] = 0,
                ["Honour"] = 0,
                ["Power"] = 0,
                ["Soul"] = 0,
                ["PowerBuyNum"] = 0,
                ["SoulBuyNum"] = 0,
                ["PowerCDTime"] = 0,
                ["SoulCDTime"] = 0,
                ["MonthVIPTime"] = 0,
                ["BossCDCount"] = 0,
                ["BossBuffLv"] = 0,
                ["ArenaBuff"] = 0,
                ["FBInviteCount"] = 0,
                ["ReservePoint"] = 0,
                ["ReservePoint2"] = 0,
                ["SpendPoint"] = 0,
                ["SpendPoint2"] = 0,
                ["BingoExp"] = 0,
                ["BingoCoin"] = 0,
                ["BingoReFresh"] = 0,
                ["FlagAy"] = Bytes(FlagBytes),
                ["BingoDish"] = Bytes(BingoDish),
                ["StepUpData"] = Bytes(MaxMan),
                ["FriendsAy"] = Rep(MaxFriends, () => 0),
                ["EnemiesAy"] = Rep(MaxEnemies, () => 0),
                ["CheckFriendsAy"] = Rep(MaxCheckFriends, () => 0),
                ["DynamicFlag"] = Rep(DynamicFlags, () => new JsonObject { ["ID"] = 0, ["Status"] = 0 }),
                ["DayChallengeAy"] = Rep(DayChallenges, () => new JsonObject { ["No"] = 0, ["AttNum"] = 0, ["BuyNum"] = 0 }),
                ["ManAy"] = Rep(MaxMan, () => new JsonObject
                {
                    ["ID"] = 0,
                    ["Level"] = new JsonObject { ["Lv"] = 0, ["Exp"] = 0 },
                    ["Rank"] = 0,
                    ["EquipAy"] = Bytes(EquipSlots),
                    ["Blood"] = Rep(BloodSlots, () => new JsonObject { ["ID"] = 0, ["Level"] = 0, ["Exp"] = 0 }),
                    ["Ties"] = 0,
                }),
                ["PartnerAy"] = Rep(MaxPartner, () => new JsonObject
                {
                    ["IsUse"] = 0,
                    ["WIdx"] = 0,
                    ["NowAdd"] = PartnerAdd(),
                    ["SaveAdd"] = PartnerAdd(),
                }),
                ["ManBlessingAy"] = new JsonArray(),
                ["ManEvoData"] = Rep(MaxMan, () => new JsonObject { ["Kind"] = 0, ["Level"] = 0, ["Road"] = 0 }),
                ["BagAy"] = Rep(MaxBag, () => new JsonObject { ["ID"] = 0, ["NumStack"] = 0, ["Tmp"] = 0 }),
                ["Star"] = Star(),
                ["StarBuffer"] = Star(),
                ["EquipEmoData"] = new JsonObject { ["RenewTime"] = 0, ["EmoKind"] = 0 },
                ["DungeonExpedition"] = new JsonObject
                {
                    ["State"] = 0,
                    ["DungeonID"] = 0,
                    ["FriendField"] = 0,
                    ["DungeonPrize"] = 0,
                    ["BuyBackPackNum"] = 0,
                    ["FriendIsUsedAy"] = Bytes(DungeonFriends),
                    ["DungeonData"] = new JsonObject { ["StartTime"] = 0, ["HelpCount"] = 0, ["RDPage"] = 0, ["RDIndex"] = 0, ["RDRange"] = 0 },
                    ["TeamAy"] = Rep(DungeonTeams, () => new JsonObject { ["Kind"] = 0, ["ManID"] = 0, ["BattlePoint"] = 0 }),
                    ["ItemAy"] = Rep(DungeonItems, () => new JsonObject { ["ID"] = 0, ["Num"] = 0, ["Kind"] = 0 }),
                },
                ["DayMission"] = new JsonObject { ["CountAy"] = Bytes(DayMissions) },
                ["FightBossTime"] = CoolingTime(),
                ["BossPrize"] = new JsonObject
                {
                    ["CanGet"] = false,
                    ["CanGetMoney"] = false,
                    ["CanGetTopTen"] = false,
                    ["CanGetKiller"] = false,
                    ["TopTenPrizeID"] = 0,
                    ["KillerPrizerID"] = 0,
                    ["SelfDamage"] = 0,
                    ["BossTotalHP"] = 0,
                    ["PrizeMoney"] = 0,
                    ["Success"] = false,
                },
                ["DayPunchIn"] = new JsonObject { ["PunchInDay"] = 0, ["ContinuousDay"] = 0 },
                ["DayPrize"] = new JsonObject { ["ContinuousDay"] = 0, ["TakeNum"] = 0, ["TakeFlag"] = 0, ["DayPrize"] = 0, ["TakeMultiple"] = 0 },
                ["PlayerActData"] = new JsonObject
                {
                    ["ActKind"] = 0,
                    ["ActCamp"] = 0,
                    ["ActLv"] = 0,
                    ["ActScore"] = 0,
                    ["ScoreBouns"] = 0,
                    ["ActBounsLv"] = 0,
                    ["IsEnd"] = 0,
                    ["IsAward"] = 0,
                    ["ActIdx"] = 0,
                    ["AttrBouns"] = 0,
                },
                ["KeepData"] = new JsonObject
                {
                    ["Account"] = account,
                    ["FBID"] = "",
                    ["Flag1"] = 0,
                    ["IsLockTalk"] = false,
                    ["IsLockMail"] = false,
                    ["GoldMoney"] = new JsonObject { ["Real"] = 0, ["Fake"] = 0 },
                },
                ["VipData"] = new JsonObject { ["Lv"] = 0, ["Exp"] = 0, ["Kind"] = 0, ["EffectTime"] = 0 },
                ["GuardEggData"] = new JsonObject { ["DefNum"] = 0, ["Prize"] = 0, ["Num"] = 0, ["Use"] = 0, ["CDTime"] = 0 },
                ["MarauderData"] = new JsonObject
                {
                    ["StarEnergy"] = Rep(StarEnergy, () => 0),
                    ["DefendFree"] = 0,
                    ["DefendCD"] = 0,
                    ["DefendMoney"] = 0,
                },
                ["TaxTree"] = new JsonObject { ["FreeUse"] = 0, ["MoneyUse"] = 0 },
                ["Arena"] = new JsonObject { ["ChallengeLeft"] = 0, ["DaylyRewardTake"] = false, ["ChallengeCD"] = CoolingTime() },
                ["EggData"] = new JsonObject { ["TimeAy"] = Rep(EggTimes, () => 0), ["OpenBox"] = 0 },
                ["WoodieTowerData"] = new JsonObject
                {
                    ["DayChallenge"] = 0,
                    ["ChallengeCount"] = 0,
                    ["MaxChallengeCount"] = 0,
                    ["SmallRewardScore"] = 0,
                    ["NowScore"] = 0,
                    ["RankingScore"] = 0,
                    ["AttributeCount"] = Rep(TowerAttributes, () => 0),
                    ["RanAttribute"] = Bytes(TowerRanAttributes),
                    ["IsSelectAttribute"] = false,
                    ["Enemy"] = Rep(TowerEnemies, () => 0),
                    ["MultipleAward"] = 0,
                    ["CountScore"] = 0,
                    ["RankingReward"] = 0,
                    ["OpenTowerNum"] = 0,
                },
            };
        }

        static JsonObject PartnerAdd() => new JsonObject { ["CLv"] = 0, ["AddV"] = 0, ["WID"] = 0 };
        static JsonObject CoolingTime() => new JsonObject { ["DTime"] = 0, ["IsLock"] = false };
        static JsonObject Star() => new JsonObject { ["PosAy"] = Rep(StarPositions, () => -1), ["Use"] = 0 };
        static string Bytes(int n) => Convert.ToBase64String(new byte[n]);

        static JsonArray Rep(int n, Func<JsonNode> make)
        {
            var a = new JsonArray();
            for (int i = 0; i < n; i++) a.Add(make());
            return a;
        }

        /// <summary>Writes src over dst: objects by key, arrays element by element (a longer src adds elements), the rest replaced.</summary>
        static void Merge(JsonObject dst, JsonObject src)
        {
            foreach (var kv in src)
            {
                if (kv.Value is JsonObject so && dst[kv.Key] is JsonObject d) Merge(d, so);
                else if (kv.Value is JsonArray sa && dst[kv.Key] is JsonArray da) Merge(da, sa);
                else dst[kv.Key] = kv.Value?.DeepClone();
            }
        }

        static void Merge(JsonArray dst, JsonArray src)
        {
            for (int i = 0; i < src.Count; i++)
            {
                if (i >= dst.Count) dst.Add(src[i]?.DeepClone());
                else if (src[i] is JsonObject so && dst[i] is JsonObject d) Merge(d, so);
                else dst[i] = src[i]?.DeepClone();
            }
        }

        /// <summary>Sets player flags in FlagAy: flag n is bit (n-1)%8 of byte (n-1)/8.</summary>
        static void SetFlags(JsonObject role, JsonArray flags)
        {
            byte[] ay = Convert.FromBase64String((string)role["FlagAy"]);
            foreach (var f in flags)
            {
                int n = (int)f;
                if (n >= 1 && n <= ay.Length * 8) ay[(n - 1) / 8] |= (byte)(1 << ((n - 1) % 8));
            }
            role["FlagAy"] = Convert.ToBase64String(ay);
        }
    }
}
