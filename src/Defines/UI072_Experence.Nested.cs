public partial class UI072_Experence
{
    /// <summary>
    /// Only page 3 has a name; other page numbers stay unnamed values.
    /// </summary>
    public enum ePageId
    {
        Tab3 = 3
    }
}
