// Stand-in for the Prime31 Etcetera plug-in for Android (local notifications): there is no
// device to notify, so scheduling only hands out an id and cancelling does nothing.
public static class EtceteraAndroid
{
    static int lastId;

    /// <summary>Schedules a local notification; answers the id that cancelNotification takes.</summary>
    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
    {
        return ++lastId;
    }

    public static void cancelNotification(int notificationId) { }
}
