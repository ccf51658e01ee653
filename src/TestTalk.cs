/*
 * Steps through a dialogue taken from the GTalkData singleton, which is loaded at start. Entering
 * a numeric ID and confirming fetches its speech array and title and shows the first line. Each
 * click on the next button shows the following line in one of two speaker slots, alternating
 * between them, until the array runs out.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;
using System.Collections;

public class TestTalk : MonoBehaviour 
{
    private uint mTalkID;
    private int mTalkCount;
    private int mTalkMaxCount;
    private string mTalkIDStr = string.Empty;
    private string mTalkTitle = string.Empty;
    private string mTalkState = string.Empty;
    private TSpeak[] mSpeakAy;
    private byte mSpeakerID1;
    private byte mSpeakerID2;

    private int mPicID1;
    private int mPicID2;
    private string mSpeakerText1;
    private string mSpeakerText2;

    IEnumerator Start()
    {
        yield return CoroutineManager.StartCoroutineEx(Singleton<GTalkData>.Inst.Load()).coroutine;
    }

    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("對話ID:");
        mTalkIDStr = GUI.TextField(new Rect(50, 0, 100, 20), mTalkIDStr);
        GUILayout.EndHorizontal();

        if (GUILayout.Button("確定"))
        {
            // Convert.ToUInt32 throws on an empty or non-numeric field, so the field must hold a
            // valid ID before confirming.
            mTalkID = Convert.ToUInt32(mTalkIDStr);
            mSpeakAy = Singleton<GTalkData>.Inst[mTalkID];
            mTalkTitle = Singleton<GTalkData>.Inst.GetTalkTitle(mTalkID);

            //顯示第一段對話
            mTalkMaxCount = mSpeakAy.Length;
            mTalkCount = 0;
            mSpeakerID1 = mSpeakAy[mTalkCount].Speaker;
            mPicID1 = Singleton<GTalkData>.Inst.GetPicId(mTalkID, mSpeakerID1);
            mSpeakerText1 = mSpeakAy[mTalkCount].Text;
            mSpeakerID2 = 0;
            mPicID2 = 0;
            mSpeakerText2 = string.Empty;
            mTalkState = "對話中";
        }

        // Nothing below is drawn until GTalkData recognises the entered ID, and the ID stays 0
        // until a confirm succeeds.
        if (!Singleton<GTalkData>.Inst.CheckTalkID(mTalkID))
            return;

        GUILayout.Label(string.Format("對話標題:" + "{0}", mTalkTitle));
        GUILayout.Label(string.Format("發話者編號:" + "{0}" + ",  " + "頭圖編號:" + "{1}", mSpeakerID1, mPicID1));
        GUILayout.Label("發話內容:");
        GUILayout.Label(mSpeakerText1);

        GUILayout.Space(30);
        GUILayout.Label(string.Format("發話者編號:" + "{0}" + ",  " + "頭圖編號:" + "{1}", mSpeakerID2, mPicID2));
        GUILayout.Label("發話內容:");
        GUILayout.Label(mSpeakerText2);

        if (GUILayout.Button("下一句"))
        {
            mTalkCount += 1;
            if (mTalkCount >= mTalkMaxCount)
            {
                mTalkState = "對話結束";
                return;
            }

            if (mTalkCount % 2 == 0)
            {
                mSpeakerID1 = mSpeakAy[mTalkCount].Speaker;
                mPicID1 = Singleton<GTalkData>.Inst.GetPicId(mTalkID, mSpeakerID1);
                mSpeakerText1 = mSpeakAy[mTalkCount].Text;
                mSpeakerID2 = 0;
                mPicID2 = 0;
                mSpeakerText2 = string.Empty;
            }
            else
            {
                mSpeakerID2 = mSpeakAy[mTalkCount].Speaker;
                mPicID2 = Singleton<GTalkData>.Inst.GetPicId(mTalkID, mSpeakerID2);
                mSpeakerText2 = mSpeakAy[mTalkCount].Text;
            }
        }

        GUILayout.Label(mTalkState);
    }
}
