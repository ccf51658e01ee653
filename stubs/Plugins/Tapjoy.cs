// Stand-in for the Tapjoy ad SDK's Android binding: an ad service, so it does nothing.
public static class TapjoyAndroid
{
    public static void init(string appId, string secretKey, bool enableLogging) { }
}
