public partial class BaseUI
{
    /// <summary>Tens digit of UI101_Bag's page (31 = menu 3, tab 1).</summary>
    public enum eOpenMenu
    {
        OpenItemUI = 1,
        OpenRoleUI = 2,
        OpenStoreUI = 3,
        OpenEvoUI = 4
    }
}
