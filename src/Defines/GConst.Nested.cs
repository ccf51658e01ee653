public partial class GConst
{
    // Named numbers (UI006_ServerList, UI008_CreateRole).
    public const int C_0_INT = 0;
    public const int C_1_INT = 1;
    public const int C_2_INT = 2;
    public const int C_3_INT = 3;
    public const int C_79_INT = 79;
    public const int C_150_INT = 150;
    public const float C_1_FLOAT = 1f;
    public const int Evo_MaxLevelPerSkill = MAX_EVO_SKILL_LV;                  // 30 levels per training skill
    // Attribute counts of the three tower attribute buttons (UI082_SelectAttr).
    public const int FIRST_NUM = TOWER_FIRSTATTRIBUTENUM;
    public const int SECOND_NUM = TOWER_SECONDATTRIBUTENUM;
    public const int THIRD_NUM = TOWER_THIRDATTRIBUTENUM;

    public enum BATTLE_SCENE_INDEX
    {
        LEFT = MY_TEAM_PID,
        RIGHT = RIVAL_TEAM_PID
    }
    public enum BATTLE_PLAYER
    {
        LEFT = MY_TEAM_PID
    }
    public enum BATTLE_MAN_ALIVE
    {
        DEAD = 2    // AddManToShow kind; 1 is used literally for the living
    }
    // sSkillType.SkillAction; other values play Idle
    public enum SKILL_ACTION
    {
        ATTACK = 1,
        SKILL,
        VICTORY
    }
    // useItem byte of 4,41
    public enum EVO_USEITEM
    {
        MASTER_ITEM = 1,
        FORGET_SKILL = 2
    }
    public enum VIP_GRADE
    {
        FREE = 0
    }
    public enum ITEM_KIND
    {
        WEAPON = 1    // equipment kinds 1..5; Kind - WEAPON is the part
    }
    public enum GameRowFlag
    {
        ROW_NEW_HANDBOOK_BLOOD = 5040    // a player flag after the literal 50xx ones
    }
}
