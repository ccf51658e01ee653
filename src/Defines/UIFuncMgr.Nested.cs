public partial class UIFuncMgr
{
    /// <summary>
    /// UI44CloseBtn fits the formula with screen 44 and k = 1: 44 * 1000 + 1.
    /// </summary>
    public enum EFunID
    {
        UI44CloseBtn = 44001    // screen*1000 + k
    }
}
