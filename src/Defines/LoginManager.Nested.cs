public partial class LoginManager
{
    /// <summary>Compared with the byte LoginKind (GPlayerData.LastLoginKind).</summary>
    public static class LOGIN_TYPE
    {
        public const byte LOGIN_FACEBOOK = (byte)GPlayerData.eLoginKind.FaceBook;
    }
}
