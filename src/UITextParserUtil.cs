/*
 * Finds self-closing tags such as "<t=Hi,c=2/>" in UI text and replaces each one with text built
 * by a Tag object. The first comma-separated token picks the tag kind: "n" inserts the player's
 * name, while "t" and "f" use the t= text; a c= index picks a colour. A tag that matches no kind,
 * or that gives empty text, is left in place but shown in light red.
 */
using System.Text.RegularExpressions;
using System.Text;
using System;
using UnityEngine;
using WelbeTec;
using WelbeTec.DesignPattern;

public static class UITextParserUtil
{

	/// <summary>
	/// Matches '&lt;', one or more characters that are neither '/' nor '&gt;', then "/&gt;"; so
	/// tags cannot nest or contain a slash.
	/// </summary>
	public const string TAG_MATCH_PATTERN = "<[^/>]+/>";

	public static bool ParseCheck(string inputstr)
	{
		MatchCollection matches = Regex.Matches(inputstr, TAG_MATCH_PATTERN);
		return matches.Count > 0;
	}

	public static string ParseString(string inputstr)
	{
		StringBuilder tempstring = new StringBuilder(inputstr);
		MatchCollection matches = Regex.Matches(inputstr, TAG_MATCH_PATTERN);
		for (int i = 0; i < matches.Count; ++i)
		{
			Match item = matches[i];
			// Strips the leading '<' and the trailing "/>", so "<t=Hi,c=2/>" becomes "t=Hi,c=2".
			string taginfo = item.Value.Trim().Substring(1, item.Value.Length - 3);
			string[] pair = taginfo.Split(',');
			string firsttoken = pair[0].ToLower();

			string[] pair1 = firsttoken.Split('=');
			string[] subpair = pair;
			// A bare first token like "n" or "f" is dropped from subpair, so "<f,t=x/>" passes
			// ["t=x"]. A "key=value" first token keeps the whole list, and only its key,
			// lower-cased, picks the tag kind; the values keep their case.
			switch (pair1.Length)
			{
				case 1:
					//for "<n/>" <f/>
					subpair = new string[pair.Length - 1];
					Array.Copy(pair, 1, subpair, 0, subpair.Length);
					break;
				case 2:
					//could be t=... / n=... / f=..
					//check first token
					firsttoken = pair1[0].ToLower();
					break;
				default:
					D.error("First token has problem:" + firsttoken);
					continue;
			}
			Tag tag = null;
			switch (firsttoken)
			{
				case "n":
					tag = new NameTag(pair);
					break;
				case "t":
					tag = new Tag(subpair);
					break;
				case "f":
					tag = new DynamicEvntTag(subpair);
					break;
			}

			string text = string.Empty;
			if (tag != null && !string.IsNullOrEmpty(tag.Text))
			{
				text = tag.Text;
			}
			else
			{
				text = GColor.FormatHtmlColor(GColor.LightRed, item.Value);
			}
			// Replaces every copy of this tag text at once, so a repeated tag is handled by its
			// first match.
			tempstring.Replace(item.Value, text);
		}
		return tempstring.ToString();
	}

	private class Tag
	{
		protected int mColorIdx;
		protected static readonly Color[] Color_Ay =
		{
			GColor.White, GColor.LightRed,GColor.PureBlue,GColor.PureGreen,GColor.PeachPink,GColor.ParserGray,
			GColor.ParserOrange,GColor.ParserGreen,GColor.ParserBlue,GColor.ParserGold,GColor.ParserPurple
		};
		
		protected static readonly int COLOR_AY_LENGTH = Color_Ay.Length;

		protected string mText = string.Empty;

		public Tag(string[] tokens)
		{		
			for (int i = 0; i < tokens.Length; ++i)
			{
				string token = tokens[i];
				string[] pair = token.Split('=');
				switch (pair[0])
				{
					case "t":
						mText = pair[1];
						break;
					case "c":
						// Indexes outside 0 to 10 (the colour list length is 11) are reset to 0
						// with an error log.
						if (!int.TryParse(pair[1], out mColorIdx))
						{
							D.error("Error Color Index=" + mColorIdx);
							mColorIdx = 0;
						}
						if (mColorIdx < 0 || mColorIdx >= COLOR_AY_LENGTH)
						{
						
							D.error("Error Color Index=" + mColorIdx);
							mColorIdx = 0;
						}
						break;
				}
			}
		}
		
		
		public virtual void OnClick()
		{
		}
		
		public virtual void OnTooltip(bool show)
		{
		}
		
		public string Text
		{
			get
			{
				// Index 0 and empty text both return the text uncoloured.
				if (string.IsNullOrEmpty(mText) || mColorIdx == 0)
				{
					return mText;
				}
				return GColor.FormatHtmlColor(Color_Ay[mColorIdx], mText);
			}
		}
	}
	
	private class NameTag : Tag
	{
		public NameTag(string[] tokens) : base(tokens)
		{
			// Runs after the base constructor, so the player's name overrides any t= text.
			mText = GPlayerData.Inst.GetName();
		}
	}
	
	private class DynamicEvntTag : Tag
	{
		public DynamicEvntTag(string[] tokens) : base(tokens)
		{
		}
	}


}
