/*
 * Keeps a sprite and a label, fetched from UIManager by index, shown or hidden together.
 * InitBtnNum must run first; a zero or negative count hides both.
 */
using UnityEngine;

public struct BtnNum
{
	UISprite mSp;
	UILabel mlb;

	public void InitBtnNum(int spriteIndex, int labelIndex)
	{
		mSp = MonoSingleton<UIManager>.Inst.GetSprite(spriteIndex);
		mlb = MonoSingleton<UIManager>.Inst.GetLabel(labelIndex);
	}

	public void Visible(bool isShow)
	{
		// A missing sprite also skips the label, so the label is never toggled on its own.
		if (mSp == null)
		{
			return;
		}

		mSp.gameObject.SetActive(isShow);

		if (mlb == null)
		{
			return;
		}

		mlb.gameObject.SetActive(isShow);
	}

	public void SetNum(int index)
	{
		if (mlb == null)
		{
			return;
		}

		if (index <= 0)
		{
			Visible(false);
		}
		else
		{
			mlb.text = index.ToString();
			Visible(true);
		}
	}

	public void SetLab(string str)
	{
		Visible(true);

		if (mlb != null)
		{
			mlb.text = str;
		}
	}

	public void SetSprite(string sprName)
	{
		if (sprName == string.Empty)
		{
			Visible(false);
		}
		else
		{
			mSp.spriteName = sprName;
		}
	}
}
