/*
 * Shares loaded textures by name and counts who uses them. Pick returns a cached texture at once,
 * queues the request while the texture downloads, or creates an entry and starts GetTexutre to
 * load it. PreLoadTexture loads a texture ahead of any request. When a load yields a Texture2D,
 * every queued picker for that name is registered and called back; a null or non-texture result
 * removes the entry. Drop clears a material's texture and lowers the applicant's count.
 */
#define DEBUG_LEVEL_ERROR
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using WelbeTec.TextureCache;

public class TxtCacheMgr : Singleton<TxtCacheMgr> {
	/// <summary>
	/// A request queued while its texture is still downloading.
	/// </summary>
	private struct sWaitPick
	{
		public string TextureName;
		public string Applicant;
		public System.Action<Texture2D> Action;
		public sWaitPick(string txtName, string applicantName, System.Action<Texture2D> donaAction)
		{
			this.TextureName = txtName;
			this.Applicant = applicantName;
			this.Action = donaAction;
		}
	}
	Dictionary<string, TextureCache> mTextures;
	List<sWaitPick> mWaitPickers;

	public IEnumerator PreLoadTexture( string txtName )
	{
		// An entry in any state means the texture is loaded or loading, so a second load never
		// starts.
		if( this.mTextures.ContainsKey( txtName ) ){ yield break;}
		TextureCache tmp = new TextureCache();
		// Marked Downloading before the first yield so that Pick queues requests instead of
		// starting another load.
		tmp.State = TextureState.Downloading;
		this.mTextures.Add( txtName, tmp );

		ResObj resObj = new ResObj();
		yield return CoroutineManager.StartCoroutineEx( RMS.Inst.LoadEx( txtName, resObj ) ).coroutine;

		if( resObj.Obj  == null ){
			this.mTextures.Remove( txtName );
			yield break;
		}
		if( resObj.Obj  is Texture2D ){
			tmp.SrcObj = resObj;
			tmp.State = TextureState.Existence;
			// Matches are collected and removed after the loop because a List cannot be changed
			// while foreach walks it.
			List<sWaitPick> removeList = new List<sWaitPick>();
			foreach( sWaitPick itr in this.mWaitPickers ){
				if( !txtName.Equals( itr.TextureName ) ) { continue; }
				tmp.Register( itr.Applicant );
				if( itr.Action != null ) { itr.Action.Invoke(tmp.SrcTexture); }
				removeList.Add( itr );
			}
			this.mTextures[txtName] = tmp;
			foreach( sWaitPick itr in removeList ){
				this.mWaitPickers.Remove( itr );
			}
			removeList.Clear();
		}else{
			this.mTextures.Remove( txtName );
		}
	}
	IEnumerator GetTexutre( string txtName, string applicant, System.Action<Texture2D> action)
	{
		if( !this.mTextures.ContainsKey( txtName ) ) {
			D.error( "GetTexutre error: no cache data existence" );
			yield break;
		}

		TextureCache tmp = this.mTextures[txtName];
		// （已省略已经在加载）
		if( tmp.State != TextureState.None ) { yield break; }

		// Pick creates the entry in state None and then starts this coroutine; any other state
		// means another load already owns it.
		tmp.State = TextureState.Downloading;
		ResObj resObj = new ResObj();
		yield return CoroutineManager.StartCoroutineEx( RMS.Inst.LoadEx( txtName, resObj ) ).coroutine;

		if( resObj.Obj  == null ){
			this.mTextures.Remove( txtName );
			yield break;
		}
		if( resObj.Obj  is Texture2D ){
			tmp.SrcObj = resObj;
			tmp.State = TextureState.Existence;
			tmp.Register(applicant);
			if( action != null ) { action.Invoke( tmp.SrcTexture ); }

			List<sWaitPick> removeList = new List<sWaitPick>();
			foreach( sWaitPick itr in this.mWaitPickers ){
				if( !txtName.Equals( itr.TextureName ) ) { continue; }
				tmp.Register( itr.Applicant );
				if( itr.Action != null ) { itr.Action.Invoke(tmp.SrcTexture); }
				removeList.Add( itr );
			}
			this.mTextures[txtName] = tmp;
			foreach( sWaitPick itr in removeList ){
				this.mWaitPickers.Remove( itr );
			}
			removeList.Clear();
		}else{
			this.mTextures.Remove( txtName );
			// Unlike PreLoadTexture, this also tells the direct requester about the failure by
			// passing null.
			if( action != null ) { action.Invoke( null ); }
		}
	}

	#region implemented abstract members of Singleton
	protected override void Init ()
	{
		base.Init ();
		this.mTextures = new Dictionary<string, TextureCache> ();
		this.mWaitPickers = new List<sWaitPick>();
	}
	#endregion
	/// <summary>
	/// 请求获取贴图
	/// </summary>
	/// <param name="txtName">贴图名称</param>
	/// <param name="applicant">请求申请者名称</param>
	/// <param name="action">获取贴图件图送达行为请求</param>
	public void Pick(string txtName, string applicant, System.Action<Texture2D> action)
	{
		if( this.mTextures.ContainsKey( txtName ) )
		{
			TextureCache tmp = this.mTextures[txtName];
			// An entry still in state None gets neither a callback nor a place in the queue.
			switch( tmp.State )
			{
			case TextureState.Downloading:
				sWaitPick wPicker = new sWaitPick( txtName, applicant, action );
				this.mWaitPickers.Add( wPicker );
				break;
			case TextureState.Existence:
				tmp.Register(applicant);
				if( action != null ) { action.Invoke( tmp.SrcTexture ); }
				break;
			default:
				break;
			}
		}
		else
		{
			TextureCache tmp = new TextureCache();
			// Added before the coroutine starts so that repeated Picks find the entry.
			this.mTextures.Add( txtName, tmp );
			CoroutineManager.StartCoroutineEx( GetTexutre( txtName, applicant, action ) );
		}
	}
	/// <summary>
	/// 丢弃请求获取的贴图
	/// 若无其余人申请则会进而移除贴图记录
	/// 情况1；贴图申请仍在下载中求，当此申请被释放时，将无法讯息
	/// </summary>
	/// <param name="txtName">贴图名称</param>
	/// <param name="applicant">请求申请者名称</param>
	public void Drop(string txtName, string applicant, Material user)
	{
		if( !this.mTextures.ContainsKey( txtName ) ){ return; }
		// Clears the material first, then lowers the count; the entry and its texture stay in
		// mTextures.
		user.mainTexture =null;
		this.mTextures[txtName].Unregister( applicant );
	}
}
