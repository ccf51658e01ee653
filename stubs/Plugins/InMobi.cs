// Stand-in for the InMobi ad SDK's Android binding: an ad service, so it does nothing.
public static class InMobiAndroid
{
    public static void initialize(string appId) { }
}
