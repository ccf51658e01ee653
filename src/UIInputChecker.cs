/*
 * Filters and limits text in the UIInput on the same object, which Start caches. Characters
 * outside the pattern chosen by SetCheckRegex (ENG_NUM by default) are removed. The length limit
 * from SetInputLength counts characters in the CHINESE ranges as two units and other characters as
 * one. CheckStrLen tests a string against that limit, and IOSCheck reports characters outside
 * ENG_NUM_CHINESE.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Text;
/// <summary>
/// UI输入框检测
/// 输入数据的检查，必须在UIInput组件的setLabel之后
/// </summary>
public class UIInputChecker : MonoBehaviour
{

    private UIInput mInputName;

    private Regex mRegex;

    /// <summary>
    /// Fragments placed inside a regex character class; \r and \n are always allowed, and the \b
    /// each check appends means backspace inside brackets.
    /// </summary>
    public readonly string ENG_NUM_CHINESE = @"a-zA-Z0-9\r\n\u4E00-\u9fa5\u3040-\u309F\u30A0-\u30FF\u31F0-\u31FF\u1100-\u11FF\uAC00-\uD7AF\u3130-\u318F";
    public readonly string CHINESE = @"\r\n\u4E00-\u9fa5\u3040-\u309F\u30A0-\u30FF\u31F0-\u31FF\u1100-\u11FF\uAC00-\uD7AF\u3130-\u318F";
    public readonly string ENG_NUM = @"a-zA-Z0-9\r\n";
    public readonly string ENG_NUM2 = @"a-zA-Z0-9@.\r\n";
    public readonly string ENG = @"a-zA-Z\r\n";
    public readonly string NUM = @"0-9\r\n";

    private string mCheckRegex = string.Empty;

    private int mInputLength = -1;

    private int inputStrLength;	//字符长度

    void Start()
    {
        mInputName = gameObject.GetComponent<UIInput>() as UIInput;
    }
    /// <summary>
    /// 只能输入指定个数的英文、数字（不包含2个空格，回车等），
    /// 但是每个汉字、日文、韩文代表2个字符，
    /// 全角英文、数字代表2个字符
    /// </summary> 
    void CheckInput(string s)
    {
        char[] mChar = s.ToCharArray();
        int length = 0;
        int countRegex = 0;
        int rigthLength = 0;

        // Encoding.Unicode uses two bytes per UTF-16 unit, so this equals s.Length; for example,
        // "ab" gives 4 - 2 = 2.
        int SysLength = Encoding.Unicode.GetBytes(s).Length - mChar.Length;

        mChar = mInputName.value.ToCharArray();
        for (int i = 0; i < mChar.Length; i++)
        {
            char c = mChar[i];
            Regex rCH = new Regex(@"^([" + CHINESE + @"\b])", RegexOptions.IgnoreCase);
            if (rCH.IsMatch(c.ToString()))
            {
                // A single char encodes to 2 bytes, so this adds 1, the same as the else branch;
                // length ends up as the value's character count.
                length += Encoding.Unicode.GetBytes(c.ToString()).Length - 1;
                countRegex++;
            }
            else
            {
                length++;
            }

            if (!Check_ENC(c.ToString()) && mInputName.value.Length > 0)
            {
                // Removes every occurrence of the rejected character, while the loop keeps walking
                // the array copied before removal.
                mInputName.value = mInputName.value.Replace(c.ToString(), string.Empty);
            }
        }

        rigthLength = mInputLength - countRegex;

        // Trims when length exceeds 2 * mInputLength - countRegex. For example, with a limit of 8
        // and 18 letters, 18 > 16 and 36 bytes > 16, so an s longer than one character cuts the
        // value to its first 8 characters.
        if (mInputLength > 0 && length > mInputLength + rigthLength)
        {
            int tempaa = Encoding.Unicode.GetBytes(mInputName.value).Length;
            if (tempaa > (mInputLength * 2) && SysLength > 1)
            {
                mInputName.value = mInputName.value.Substring(0, length - (length - mInputLength));
            }
            else
            {
                mInputName.value = mInputName.value.Substring(0, length - SysLength);
            }
        }
    }
    public bool CheckStrLen(string s)
    {
        int countRegex = 0;
        int eigthLength = 0;
        foreach (char c in s.ToCharArray())
        {
            Regex rCH = new Regex(@"^([" + CHINESE + @"\b])", RegexOptions.IgnoreCase);
            if (rCH.IsMatch(c.ToString()))
            {
                countRegex++;
            }
            else
            {
                eigthLength++;
            }
        }
        // The budget is mInputLength * 2 units. A limit of 4 allows two letters plus three CHINESE
        // characters (2 + 6 = 8) but not four CHINESE characters plus one letter (9); the default
        // of -1 allows anything.
        return mInputLength < 0 || ((mInputLength * 2) - (countRegex * 2) - eigthLength) >= 0;
    }

    private bool Check_ENC(string s)
    {
        if (string.IsNullOrEmpty(mCheckRegex))
        {
            mCheckRegex = ENG_NUM;
        }
        mRegex = new Regex(@"^([" + mCheckRegex + @"\b])", RegexOptions.IgnoreCase);
        return mRegex.IsMatch(s);
    }

    /// <summary>
    /// IOS检测
    /// </summary>
    public bool IOSCheck(string s)
    {
        bool flag = false;
        char[] mChar = s.ToCharArray();
        // Checks against the wide ranges without changing the chosen pattern.
        string checkRegex = ENG_NUM_CHINESE;
        for (int i = 0; i < mChar.Length; i++)
        {
            mRegex = new Regex(@"^([" + checkRegex + @"\b])", RegexOptions.IgnoreCase);
            if (!mRegex.IsMatch(mChar[i].ToString()))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    public void SetCheckRegex(string sp)
    {
        // Only exact matches of these five constants are accepted, so CHINESE alone or any other
        // string is ignored and the previous choice stays.
        if (sp.Equals(ENG_NUM_CHINESE) || sp.Equals(ENG_NUM) || sp.Equals(ENG) || sp.Equals(NUM) || sp.Equals(ENG_NUM2))
        {
            mCheckRegex = sp;
        }
    }

    public int InputStrLength
    {
        get
        {
            return inputStrLength;
        }
    }

    public void SetInputLength(int l)
    {
        // Values of 1 or less are ignored, leaving the previous limit.
        if (l > 1)
            mInputLength = l;
    }


}
