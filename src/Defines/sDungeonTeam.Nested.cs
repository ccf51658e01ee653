public partial struct sDungeonTeam
{
    public enum eKind
    {
        NPC_RANDOM = 2    // Kind 2 = random NPC (DungeonExpeditionSys)
    }
}
