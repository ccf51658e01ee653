/*
 * Holds one loaded resource together with its load state and a usage count for each applicant.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WelbeTec.TextureCache
{
	public class TextureCache {
		string TextureName;
		Dictionary<string, int> Receipt;
		public TextureCache()
		{
			this.State = TextureState.None;
			this.SrcObj = null;
			this.TextureName = string.Empty;
			this.Receipt = new Dictionary<string, int> ();
		}
		#region public accessor
		public ResObj SrcObj{ 
			get; set;
		}
		public TextureState State{ get; set; }
		public Texture2D SrcTexture
		{
			get{
				// Null when nothing is loaded or when the object is not a Texture2D.
				if( this.SrcObj == null ) { return null; }
				if( this.SrcObj.Obj == null ){ return null; }
				return this.SrcObj.Obj as Texture2D;
			}
		}
		#endregion
		/// <summary>
		/// 登记
		/// </summary>
		/// <param name="applicant">申请者名称</param>
		public void Register( string applicant )
		{
			// Each call adds one, so an applicant that registers twice must unregister twice.
			if( this.Receipt.ContainsKey( applicant ) )
			{
				int tmp = this.Receipt[applicant];
				this.Receipt[applicant] = tmp + 1;
			}
			else
			{
				this.Receipt.Add( applicant, 1 );
			}
			D.log( string.Format("Register {0} form {1} ({2})", TextureName, applicant, this.Receipt[applicant] ) );
		}
	
		/// <summary>
		/// 登出
		/// </summary>
		/// <param name="applicant">申请者名称</param>
		public void Unregister(string applicant)
		{
			if( !this.Receipt.ContainsKey( applicant ) ){ return; }
			int tmp = this.Receipt[applicant];
			// Counts never drop below zero, and the applicant's key stays in Receipt at zero.
			if( tmp > 0 )
			{
				this.Receipt[applicant] = tmp - 1;
			}

			D.log( string.Format("Register {0} form {1} ({2})", TextureName, applicant, this.Receipt[applicant] ) );
		}
	}
}
