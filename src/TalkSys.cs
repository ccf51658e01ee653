/*
 * Keeps a chat history of at most 250 entries and drives a paged NGUI drag list and panel that
 * show six rows at a time. SetDragPanel and SetUIPanel must be called before any message is added,
 * because adding a message redraws through both. When the list is longer than six, the view either
 * follows the newest six entries or redraws the page already shown, depending on how far back the
 * reader has scrolled. When there are six or fewer entries, the panel is shifted and clipped so
 * the rows sit in place.
 */
using UnityEngine;
using WelbeTec.DesignPattern;
using System.Collections.Generic;

public class TalkSys : Singleton<TalkSys> {

	private DragPanelManager mDragMan;
	private UIPanel mPanel;
	private bool isDown = false; 
	private bool mNewMessage = false;
	UILabel mSpeakerLabel = null;
	public class TalkData
	{
		public string name;
		public string vip;
		public string content;
		
		public TalkData()
		{
			
		}
		
	}
	

	List<TalkData> mTalkDataList = new List<TalkData>();
	/// <summary>
	/// Panel Y for 1 to 6 visible messages, indexed by count minus one, spaced 92 units apart.
	/// </summary>
	float[] mTargetY = new float[6]{ -411 , -319 ,-227 ,-135 , -43 ,  49 };

	public void SetDragPanel( DragPanelManager DragPanelMan )
	{
		mDragMan = DragPanelMan;
	}
	
	public void SetUIPanel( UIPanel panel )
	{
		mPanel = panel;
	}

	/// <summary>
	/// When the 251st entry arrives the oldest one is removed, so the count stays at 250; the view
	/// is redrawn after every add.
	/// </summary>
	public void AddTOTalkList( string name , byte vip , string content )
	{
		TalkData data = new TalkData();
		data.name = name;
		data.vip = vip.ToString();
		data.content = content;
		mTalkDataList.Add(data);
		if(mTalkDataList.Count > 250)
		{
			mTalkDataList.RemoveAt(0);
		}
		UpdateTalkUI();
	}


	public bool IsDown
	{
		set{ isDown = value;}
		get{ return isDown;}
	}

	public bool NewMessage
	{
		set{ mNewMessage = value;}
		get { return mNewMessage;}
	}

	/// <summary>
	/// Follows the tail when the current page is at or past talkNum-7. For example, with 20
	/// messages minPos is 14, so page 13 or later jumps to the newest rows, while page 5 is redrawn
	/// in place.
	/// </summary>
	public void UpdateTalkUI()
	{
		int talkNum = TalkSys.Inst.TalkListNum;
		int dragNum = mDragMan.GetNowPage();
		
		int minPos = (talkNum -6) ;
		
		if(minPos - 1 <= dragNum)
		{
			//Update and set NGUI manager to showing tail data
			MoveToTailData();
		
		}else
		{
			mDragMan.InitDataByOne( mDragMan.GetNowPage());
		}
		
	}

	/// <summary>
	/// The first shown index is talkNum-6 when there are more than six messages, and 0 otherwise.
	/// </summary>
	public void MoveToTailData()
	{
	
		int talkNum = TalkSys.Inst.TalkListNum;
		int count = 0;
		
		if(talkNum > 0 && talkNum <= 6)
			count = 0;
		else
			count = (talkNum - 6);

		mDragMan.InitDataByOne(count);
		
		// With 1 to 6 messages the panel moves; for example, 4 messages select mTargetY[3] = -135.
		if(talkNum >0 && talkNum <= 6)
		{
			float targetY ;
			//Move
			if(talkNum%6 == 0)
				targetY = mTargetY[5];
			else
				targetY = mTargetY[ (talkNum)%6 -1 ];
			
			mPanel.transform.localPosition = new Vector3(0, targetY , 0);
			// The clip centre moves opposite to the panel, 45 - targetY, so for -135 the centre Y
			// becomes 180.
			mPanel.clipRange = new Vector4( 0 ,45 - targetY , mPanel.clipRange.z, mPanel.clipRange.w );
		}
		
	}

	public void UpdateTalkUI( string name , byte vip , string content )
	{
		AddTOTalkList( name , vip , content );

	}

	/// <summary>
	/// Needs SetSpeakerLabel to have been called first.
	/// </summary>
	public void UpdateSpeakerNumber()
	{
		mSpeakerLabel.text = BagSys.Inst.GetItemNum( (int)ENormalItem.ItemBigSpeaker ).ToString();
	}

	public void SetSpeakerLabel( UILabel speak )
	{
		mSpeakerLabel = speak;
	}
	
	
	public int TalkListNum
	{
		get{ return mTalkDataList.Count; }
	}
	
	/// <summary>
	/// Returns null for an index at or past the count.
	/// </summary>
	public TalkData GetTalkListData( int index)
	{
		if(index >= mTalkDataList.Count)
			return null;

		return mTalkDataList[index];
	}

	
	public bool CheckHaveNewTalk()
	{
		return mNewMessage;
	}

	/// <summary>
	/// Also clears the new-message flag; the UI is not redrawn here.
	/// </summary>
	public void ClearTalkData()
	{
		mTalkDataList.Clear();
		mNewMessage = false;
	}
}
