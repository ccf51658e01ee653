/*
 * Loads and holds the battle stage objects. Init runs as a coroutine: RD.StartLoad first, then the
 * "BattlePoint" resource is instantiated into a BattlePositionControl, then "BattleScenes" into a
 * BattleSceneControl with its camera field of view set. Loaded turns true only after all three
 * finish, and methods using mBattleScene or mBattlePosition need Init done. Background textures
 * are looked up by a numeric id turned into a name by GetTBName.
 */
using System;
using System.Collections;
using UnityEngine;
using WelbeTec.DesignPattern;

public class BattleCour {

	private BattleSceneControl mBattleScene;

	private BattlePositionControl mBattlePosition;

	private bool isLoaded;

	public BattleCour ()
	{

	}

	public IEnumerator Init( )
	{
		yield return CoroutineManager.StartCoroutineEx(
		RMS.Inst.RD.StartLoad()
		).coroutine;

		CheckBattleDataInRMSData();

		yield return CoroutineManager.StartCoroutineEx(
		RMS.Inst.LoadEx( "BattlePoint", null, InitCharaPoint )
		).coroutine;

		yield return CoroutineManager.StartCoroutineEx(
		RMS.Inst.LoadEx( "BattleScenes", null, InitBattleScene )
		).coroutine;
		
		// Set last, so Loaded means every load step has run.
		isLoaded = true;

	}

	public bool Loaded {
		get { return isLoaded; }
	}

	public BattlePositionControl BattlePos {
		get { return mBattlePosition; }
	}

	public BattleSceneControl BattleSceneCon {
		get { return mBattleScene; }
	}	
	public void SetObjectActive( bool isActive )
	{
		mBattlePosition.gameObject.SetActive( isActive );
		mBattleScene.gameObject.SetActive( isActive );
	}

	void InitBattleScene( UnityEngine.Object obj )
	{
		GameObject battleSceneObj = UnityEngine.Object.Instantiate( obj ) as GameObject;
		battleSceneObj.name = "BattleScenes";
		battleSceneObj.transform.localPosition = Vector3.zero;
		battleSceneObj.transform.localScale = Vector3.one;

        // Requires a child named "Camera" with a Camera component.
        GameObjectUtil.FindChildGameObjectByName(battleSceneObj, "Camera").GetComponent<Camera>().fieldOfView = Singleton<GData>.Inst.CameraFieldBy3D;

		mBattleScene = battleSceneObj.AddComponent< BattleSceneControl >();
	}

	void InitCharaPoint( UnityEngine.Object obj )
	{
		GameObject battleSceneObj = UnityEngine.Object.Instantiate( obj ) as GameObject;
		battleSceneObj.name = "BattlePoint";
		battleSceneObj.transform.localPosition = Vector3.zero;
		battleSceneObj.transform.localScale = Vector3.one;

		mBattlePosition = battleSceneObj.AddComponent< BattlePositionControl >();
	}

	public IEnumerator ChangeBattleScene( int id )
	{
		// ChangeBattleScene goes through LoadTextureAndSet, while LoadBattleScene only calls
		// LoadTexture.
		string tbName = GetTBName( id );

		yield return CoroutineManager.StartCoroutineEx(
			mBattleScene.LoadTextureAndSet( tbName )
		).coroutine;

	}

	public IEnumerator LoadBattleScene( int id )
	{
		string tbName = GetTBName( id );
		
		yield return CoroutineManager.StartCoroutineEx(
			mBattleScene.LoadTexture( tbName )
		).coroutine;
	}

	public Texture2D GetBattleSceneTexture( int id )
	{
		string tbName = GetTBName( id );
	

		return mBattleScene.GetBattleSceneTexture( tbName );
	}

	public void ChangeBattleSceneWhite()
	{
		mBattleScene.SetWhiteTexture();
	}

	void CheckBattleDataInRMSData()
	{
	}


	/// <summary>
	/// id -> モデル名を返す
	/// </summary>
	/// <returns>The model name.</returns>
	/// <param name="modid">Modid.</param>
	public static string GetModelName( int modid )
	{
		return StringUtil.GetModelName("C", modid);
	}

	public static string GetMaterialName( int modid, int materialId )
	{
		// Model name followed by "_m" and the material id; material 2 appends "_m2".
		return GetModelName( modid ) + "_m" + materialId;
	}

	public static string GetTBName( int tbid )
	{
		// Pads the id to three digits: 5 gives "TB005" and 42 gives "TB042"; longer ids stay
		// whole, so 1234 gives "TB1234".
		return string.Format( "TB{0}", tbid.ToString().PadLeft( 3, '0' ) );
	}

}
