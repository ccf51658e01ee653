/*
 * Initializes the Tapjoy Android plugin with the stored app ID and secret key.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class TapjoySys : Singleton<TapjoySys> {
    string mAppID = "YOUR_TAPJOY_APP_ID";
    string mSecretKey = "YOUR_TAPJOY_SECRET_KEY";

    public void InitTapjoy()
    {
        TapjoyAndroid.init(mAppID, mSecretKey, true);
    }
}
