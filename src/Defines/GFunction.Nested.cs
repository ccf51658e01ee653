public partial class GFunction
{
    /// <summary>
    /// A single member; casting any other number to this enum gives an unnamed value.
    /// </summary>
    public enum eCheckText
    {
        Talk = 2    // 1 = names (UI008_CreateRole)
    }
}
