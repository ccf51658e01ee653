using UnityEngine;
/// <summary>
/// 進度條資訊
/// </summary>
public class LoadingMgr : MonoSingleton<LoadingMgr>
{
	private UI004_Loading 			mUI004;				//進度條介面
	private UI010_Mask 				mUI010;				//遮罩
	private UI011_BackGround 	mUI011;				//背景

	/// <summary>
	/// Both values are percentages from 0 to 100. mMoveValue climbs one step per call until it
	/// reaches mLockValue.
	/// </summary>
	private int										mLockValue;		//最終鎖定位置
	private int										mMoveValue;		//移動到的位置
	
	/// <summary>
	/// The UI components are looked up once here. If UIManager has not created them yet the fields
	/// stay null. ShowMask and ShowMaskAlpha use mUI010 without a null check.
	/// </summary>
	private void Awake()
	{
		InitCom();
	}

	/// <summary>
	/// 初始化UI物件
	/// </summary>
	private void InitCom()
	{
		mUI004 = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UIID.LOADING ) as UI004_Loading;
		mUI010 = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UIID.MASK ) as UI010_Mask;
		mUI011 = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UIID.BACKGROUD ) as UI011_BackGround;
	}

	/// <summary>
	/// 設定進度條讀取資訊
	///※※※不使用※※※
	/// </summary>
	/// <param name="progress">Progress.</param>
	/// <param name="currentIndex">Current index.</param>
	/// <param name="all">All.</param>
	public void ScenesLoading( float progress , int currentIndex , int all )
	{
		if( mUI004 )
		{ mUI004.SetLoadingInfo( progress, currentIndex,all ); }
	}

	/// <summary>
	/// 設定進度條讀取資訊(字串)
	///※※※不使用※※※
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="currentIndex">Current index.</param>
	/// <param name="all">All.</param>
	public void ScenesLoading( string fileName , int currentIndex , int all )
	{
		if( mUI004 )
		{ mUI004.SetLoadingInfo( fileName, currentIndex, all ); }
	}
	
	/// <summary>
	/// Scenes the loading.
	/// 設診斷進度條讀取資訊___進度鎖定式
	/// </summary>
	/// <param name="currentIndex">Current index.</param>
	/// <param name="all">All.</param>
	public void ScenesLoading( int currentIndex , int all )
	{
		if( mUI004 )
		{ mUI004.SetLoadingInfo( currentIndex, all ); }
	}
	
	/// <summary>
	/// Scenes the loading lock.
	///鎖定資訊___進度鎖定式
	/// </summary>
	/// <param name="now">Now.</param>
	/// <param name="all">All.</param>
	public void ScenesLoadingLock( int now, int all )
	{
		float nowFloat = now;
		float allFloat = all;
		nowFloat = ( nowFloat / allFloat ) * 100;
		mLockValue = (int)nowFloat;

		ScenesLoadingMoveNext();
	}

	/// <summary>
	/// Scenes the loading move next.
	/// [被]ScenesLoadingLock( int now, int all )
	/// 移動資訊___進度鎖定式
	/// </summary>
	public void ScenesLoadingMoveNext()
	{
		if( mMoveValue + 1 > mLockValue )
		{ mMoveValue = mLockValue; }
		else
		{ mMoveValue ++; }

		if( mUI004 )
		{ mUI004.SetLoadingInfo( mMoveValue, 100 ); }
	}
	
	/// <summary>
	/// 顯示進度條
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void ShowLoading( bool isShow )
	{
		if( isShow == true )
			MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.LOADING );
		else
			MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.LOADING );
	}

	/// <summary>
	///顯示忙碌迴圈 
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void ShowBusying( bool isShow )
	{
		if( isShow == true )
			MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BUSY );
		else
			MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.BUSY );
	}

	/// <summary>
	/// 顯示遮罩
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void ShowMaskAlpha( bool isShow )
	{
		// Opens the mask first, then applies the fixed 0.6 alpha to the cached component.
		if( isShow == true )
		{
			MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.MASK );
			mUI010.SetMaskAlpha( 0.6f );
		}
		else
			MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.MASK );
	}
	
	/// <summary>
	/// 顯示遮罩
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	/// <param name="alpha">Alpha.</param>
	public void ShowMask( bool isShow, float alpha = 0.6f )
	{
		if( isShow == true )
		{
			MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.MASK );
			mUI010.SetMaskAlpha( alpha );
		}
		else
			MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.MASK );
	}

	/// <summary>
	/// 設定背景類型
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetBackType( BackType type )
	{
		if( mUI011 )
		{ mUI011.SetType( type ); }
	}

	/// <summary>
	/// Name used by MonoSingleton to find or create this manager.
	/// </summary>
	public override string ResName {
		get {
			return "LoadingMgr";
		}
	}
}
