/*
 * Swaps the main texture of the first MeshRenderer's material found under this object. Change
 * starts LoadTextureAndSet, which loads a Texture2D from Resources under "BattleMaterial/<name>"
 * once per name into a cache, assigns it to _MainTex and records the name. ClearTexture destroys
 * and empties the cache, and SetWhiteTexture clears _MainTex. Texture setting relies on the
 * material found in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宅男視界- 戰場界面元件
/// </summary>
public class BattleSceneControl : MonoBehaviour
{
	/// <summary>
	/// The scene material.
	/// </summary>
	Material mSceneMaterial;

	/// <summary>
	/// 材質名稱
	/// 目前用於判定是否於SetEffector時要重新設定材質
	/// 沒設定為：空字串
	/// </summary>
	/// <value>The name of the material.</value>
	string mMaterialName;
	public string MaterialName
	{
		get
		{
			return mMaterialName;
		}
	}

	Dictionary<string, Texture2D> mTextureDic = new Dictionary<string, Texture2D>();
	public Camera BattleCamera;
    /// <summary>
	/// Start this instance.
	/// </summary>
	void Start(){
		InitSceneMaterial();		
		BattleCamera = GameObjectUtil.FindChildGameObjectByName(gameObject, "Camera").GetComponent<Camera>();
	}

	private void InitSceneMaterial()
	{
		MeshRenderer mesh = gameObject.GetComponentInChildren<MeshRenderer>();
		if(null == mesh)
		{
			return;
		}
		mSceneMaterial = mesh.material;		
	}
	
	public void Change(string tbName)
	{
		CoroutineManager.StartCoroutineEx(LoadTextureAndSet(tbName));
	}

	public IEnumerator LoadTexture(string tbName)
    {
        // Cached names skip loading; a failed load adds no entry, so the next call tries again.
        if (!mTextureDic.ContainsKey(tbName))
        {
			
            // 載入Sprite資料
			var obj = Resources.Load(string.Format("{0}/{1}","BattleMaterial",tbName));
			if(null == obj)
			{
				D.log("BattleTexture Occurs Error");
				yield break;
			}

			// Anything loaded under that path that is not a Texture2D is rejected.
			if(obj.GetType() != typeof(Texture2D))
			{
				D.log("BattleTexture Occurs Error");
				yield break;
			}

			// Waits one frame before caching the texture.
			yield return null;
			mTextureDic.Add(tbName,obj as Texture2D);
        }

    }

    public IEnumerator LoadTextureAndSet(string tbName)
    {
        yield return CoroutineManager.StartCoroutineEx(LoadTexture(tbName)).coroutine;
        // If loading failed, the material and recorded name stay unchanged.
        if (!mTextureDic.ContainsKey(tbName))
        {
			yield break;
		}

		var textures = mTextureDic[tbName];
		mSceneMaterial.SetTexture("_MainTex",textures);
		mMaterialName = tbName;
    }

	public Texture2D GetBattleSceneTexture(string tbName)
	{
		if(mTextureDic.ContainsKey(tbName))
		{
			return mTextureDic[tbName];
		}

		return null;
	}

	private bool CheckSceneMaterial()
	{
		// Unity's bool test also treats a destroyed material as missing; after re-fetching it
		// still returns false, so the current call does nothing.
		if(!mSceneMaterial)
		{
			InitSceneMaterial();
			return false;
		}
		return true;
	}

	public void ClearTexture()
	{		
		// Keys are copied first so the loop reads a fixed list while the textures are destroyed.
		string[] keys = new string[mTextureDic.Keys.Count];
		mTextureDic.Keys.CopyTo(keys, 0);


		for(int i=0; i < keys.Length; i++)
		{			
			Destroy(mTextureDic[keys[i]]);
		}

		mTextureDic.Clear();
	}
	
	public void SetWhiteTexture()
	{
		if(false == CheckSceneMaterial())
		{
			return ;
		}
		
		mSceneMaterial.SetTexture("_MainTex",null);		
	}

}
