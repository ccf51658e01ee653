/*
 * Reads an account and a password from the query string of Application.srcValue and returns them
 * in a sIxmeTorLoginInfo.
 */
using System;
using UnityEngine;

public class GLoginInfo
{
    private string mAccount = string.Empty;
    private string mPassword = string.Empty;
    public GLoginInfo()
    {
    }

    /// <summary>
    /// Takes the 2nd and 3rd parameters by position and ignores their names. Example:
    /// "p?a=1&amp;u=bob&amp;k=x" gives bob and x. With fewer than three parameters, both fields
    /// stay unchanged.
    /// </summary>
    void Init()
    {
        if (Application.srcValue == null)
            return;
        string src = Application.srcValue;
        string[] strAcc = src.Split('?');
        if (strAcc.Length < 2)
            return;
        string strParam = strAcc[1];
        strAcc = strParam.Split('&');
        if (strAcc.Length < 3)
            return;
        string[] strTemp = strAcc[1].Split('=');
        if (strTemp.Length > 1)
        {
            mAccount =  strTemp[1];
        }
        strTemp = strAcc[2].Split('=');
        if (strTemp.Length > 1)
        {
            mPassword = strTemp[1];
        }
    }

    public sIxmeTorLoginInfo GetIxmeTorInfo()
    {
        sIxmeTorLoginInfo info = new sIxmeTorLoginInfo(true) ;
        Init();

        // Marks the login as used only when both values are non-empty.
        if (!string.IsNullOrEmpty(mAccount) && !string.IsNullOrEmpty(mPassword))
        {
            info.isUseIxmeTor = true;
            info.Account = mAccount;
            info.Password = mPassword;
        }  
        
        return info;
    }
}
