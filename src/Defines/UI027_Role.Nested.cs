public partial class UI027_Role
{
    // page type = Page + 1 (OnShow)
    public enum ePageId
    {
        Tab1 = 1,
        Tab2 = 2,
        Tab3 = 3
    }
}
