public partial class RMSData
{
    /// <summary>LoadKind values (comment in CheckLoadRMSData): 2 version mismatch, 3 no network or
    /// version data, 4 a bundle failed. Bare case labels on the byte.</summary>
    public static class eLoadDataKind
    {
        public const byte NotExistFile = 2;
        public const byte ConectError = 3;
        public const byte DataError = 4;
    }
}
