/*
 * Joins every dictionary key into one string and asks the built-in Arial font to render those
 * characters into its texture, logging the total character count.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class TextPreSys : Singleton<TextPreSys>
{

	public Dictionary<string , int> mWordDic = new Dictionary<string , int>();


	public void CreateTexture()
	{
		string str = string.Empty;

		// Keys are joined in dictionary enumeration order, and the int values are ignored.
		foreach( var data in mWordDic)
			str += data.Key;

		Font font = Resources.GetBuiltinResource( typeof(Font) , "Arial.ttf") as Font;
		D.log("Total Use Word : {0}" , str.Length);
		font.RequestCharactersInTexture( str );
	}

	public Dictionary<string , int> WordDic
	{
		get { return mWordDic; }	
	}
}
