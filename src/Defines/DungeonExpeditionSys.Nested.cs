public partial class DungeonExpeditionSys
{
    /// <summary>sDungeonExpedition.State, which UI086 reads as its eUIKind: None_Init 0, Fighting 4,
    /// BuyBackPack 5, Award 6.</summary>
    public enum eNpcState
    {
        None = 0,
        Fight = 4,
        Suspend = 5,
        Complete = 6
    }
    // sDungeonFriendData.Kind (SetFriendListData)
    public enum eFriendType
    {
        Player = 1,
        NPC = 2
    }
}
