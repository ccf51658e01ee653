/*
 * Serializable value structs whose bool constructors ignore the argument and set every field.
 * Strings therefore start empty instead of null.
 */
using System;

[Serializable]
public struct sLastSetting
{
    public string ServerID;
    public string SecondServerID;
    public string Account;
    public string PassWord;
    public bool DisableEffect;
    public bool MuteMusic;
    public bool MuteSound;
    public byte LoginKind;

    public sLastSetting(bool bol)
    {
        ServerID = string.Empty;
        SecondServerID = string.Empty;
        Account = string.Empty;
        PassWord = string.Empty;
        DisableEffect = false;
        MuteMusic = false;
        MuteSound = false;
        LoginKind = 0;
    }
}

[Serializable]
public struct TCompareItem
{
    public sSaveItem Item;
    public byte ItemIndex;

    /// <summary>
    /// Item starts as default(sSaveItem) and ItemIndex starts at 0.
    /// </summary>
    public TCompareItem(bool bol)
    {
        Item = default(sSaveItem);
        ItemIndex = 0;
    }
}
