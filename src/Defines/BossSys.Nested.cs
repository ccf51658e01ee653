public partial class BossSys
{
    // button index of UI042's B01/B02
    public enum eBossBtnMsg
    {
        BossFight = 1,
        BossBuff = 2
    }
    public enum eOpenBossUI
    {
        BossHip = (int)CelebrationSys.CelID.BOSS    // page of UI107: NextPage((int)UINum.UI107_Celebration, 9) elsewhere
    }
}
