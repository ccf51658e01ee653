public partial class UI027_Role
{
    public enum ePageId { Tab1 = 1, Tab2 = 2, Tab3 = 3 }                        // page type = Page + 1 (OnShow)
}
