/// <summary>
/// 戰鬥UI組隊相關信息
/// </summary>
public struct BattleUITeamInfo
{
    public string Name;
    public ushort StarID;
    public byte BuffNo;
    public float HP;

    /// <summary>
    /// Resets every field, setting Name to an empty string rather than null and the numbers to
    /// zero.
    /// </summary>
    public void Clear()
    {
        Name = string.Empty;
        StarID = 0;
        BuffNo = 0;
        HP = 0;
    }
}
