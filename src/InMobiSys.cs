/*
 * Starts the InMobi Android SDK with the app ID held in mAppID.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class InMobiSys : Singleton<InMobiSys>
{
	private string mAppID = "YOUR_INMOBI_APP_ID";

	public void InitInMobi()
	{
		InMobiAndroid.initialize(mAppID);
	}
}
