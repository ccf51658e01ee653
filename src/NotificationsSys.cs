/*
 * Schedules Android local notifications at five fixed times of day, repeated over three days, and
 * keeps the returned notification IDs in a dictionary saved as JSON so that a later run can cancel
 * them. Init loads the saved dictionary. AddNotifications cancels every saved notification,
 * schedules fresh ones from the server clock and then saves the new IDs. Times come from HOUR_MIN
 * and texts from MSG_INFO, matched by row index.
 */
using System;
using System.Linq;
using WelbeTec.DesignPattern;
using Newtonsoft.Json;
using UnityEngine;

public class NotificationsSys : Singleton< NotificationsSys >
{
    private const int       ADDDAY = 3;

    public struct sNotifications
    {
        public int Idx;
        public long DelayTime;
    };

    /// <summary>
    /// Each row is an hour and minute pair, and row i goes with MSG_INFO row i, so both tables need
    /// at least five rows for SetNotifyInfo.
    /// </summary>
    public static readonly int[,] HOUR_MIN = new int[,]
                                                {
                                                    { 11, 55 },
                                                    { 12,  0 },
                                                    { 17, 55 },
                                                    { 18,  0 },
                                                    { 20, 55 },
                                                };

    /// <summary>
    /// The texts are read from GTextConst once, when this type is first initialized, so later
    /// changes to GTextConst are not picked up.
    /// </summary>
    public static readonly string[,] MSG_INFO = new string[,]
                                                    {
                                                        {
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.TOP_BANNER_NEW_HAND_1 ],
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.MASTER_TAKE_A_REST_QUIT ]
                                                        },
                                                        {
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.TOP_BANNER_NEW_HAND_1 ],
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.MASTER_TAKE_A_REST_2 ]
                                                        },
                                                        {
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.TOP_BANNER_NEW_HAND_1 ],
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.MASTER_TAKE_A_REST_QUIT ]
                                                        },
                                                        {
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.TOP_BANNER_NEW_HAND_1 ],
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.MASTER_TAKE_A_REST_2 ]
                                                        },
                                                        {
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.TOP_BANNER_NEW_HAND_1 ],
                                                            Singleton< GTextConst >.Inst[ ( uint )eUITextType.MASTER_TAKE_A_REST_QUIT ]
                                                        },
                                                    };

    private void LoadNotificationsData()
    {
        // Loads only if a saved file exists, and its contents replace the empty dictionary.
        if( RMSGlobal.ChkSaveDataHaveAB( mFileName ) )
        {
            var tmpStr      = RMSGlobal.LoadFile( mFileName );
            mNotificationsList = JsonConvert.DeserializeObject< System.Collections.Generic.Dictionary< int, sNotifications > >( tmpStr );
            D.log( mNotificationsList.Count );
        }
    }

    private void SaveNotificationsData()
    {
        var tmpStr = JsonConvert.SerializeObject( mNotificationsList, Formatting.Indented );
        RMSGlobal.SaveFile( mFileName, tmpStr );
    }

    private void ShowNotifications( long secondsFromNow, string title, string subtitle )
    {
        sNotifications notice;

        // The ID returned by the scheduler becomes the key, and if that ID is already present, the
        // earlier entry is kept.
        notice.Idx            = EtceteraAndroid.scheduleNotification( secondsFromNow, title, subtitle, subtitle, string.Empty );
        notice.DelayTime      = secondsFromNow;

        if( !mNotificationsList.ContainsKey( notice.Idx ) ) { mNotificationsList.Add( notice.Idx, notice ); }
    }

    private void ClearAllNotifications()
    {
        // Values are copied to an array before cancelling, and then the dictionary is emptied.
        var array = mNotificationsList.Values.ToArray();

        for( int i = 0; i < array.Length; ++i )
        {
            EtceteraAndroid.cancelNotification( array[ i ].Idx );
        } 

        mNotificationsList.Clear();
    }

    private void SetNotifyInfo()
    {
        const int MAX_TIMER         = 5;
        DateTime nowTime            = Singleton< GData >.Inst.ServerDateTime;

        for( int i = 0; i < MAX_TIMER; ++ i )
        {
            // The target is today at the row's hour and minute, with the current second. If that
            // time has passed, it moves to tomorrow. At 12:30:10, for example, the 11:55 row gives
            // 84300 seconds and the 18:00 row gives 19800 seconds.
            DateTime setTime        = new DateTime( nowTime.Year, nowTime.Month, nowTime.Day, HOUR_MIN[ i, 0 ], HOUR_MIN[ i, 1 ], nowTime.Second, 0 );
            long delayTime;

		    if( setTime >= nowTime )
		    {
	            delayTime           = ( long )( setTime.Subtract( nowTime ).TotalSeconds );
		    }
		    else
		    {
		        setTime             = setTime.AddDays( 1 );
		        delayTime           = ( long )( setTime.Subtract( nowTime ).TotalSeconds );
		    }
		
		    if( delayTime < 0 ) { continue; }
		
            // Each time of day is scheduled three times, at the delay, the delay plus 86400 and
            // the delay plus 172800 seconds, giving 15 notifications in all.
            for( int j = 1; j <= ADDDAY; j ++ )
            {
                ShowNotifications( delayTime + ( j - 1 ) * 86400, MSG_INFO[ i, 0 ], MSG_INFO[ i, 1 ] );
            }
        }
    }

    #region public method

    public void AddNotifications()
    {
        // Once mIsSet is true, later calls return here without cancelling or rescheduling.
        if( mIsSet ) { return; }

        ClearAllNotifications();
        SetNotifyInfo();
        SaveNotificationsData();

        mIsSet = true;
    }

    #endregion

    #region Overrided methods
    protected override void Init()
    {
        LoadNotificationsData();
    }
    #endregion

    private System.Collections.Generic.Dictionary<int, sNotifications> mNotificationsList = new System.Collections.Generic.Dictionary<int, sNotifications>();

    private const string mFileName = "NotificationsInfo.xml";

    public const byte        MAX_TIMER        = 5;

    private bool              mIsSet = false;
}
