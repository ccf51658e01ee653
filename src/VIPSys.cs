/*
 * Builds and keeps one VipInfo per VIP level, pairing that level's welfare text with the store
 * item gated at the level, and sends VIP page opening and experience changes to a cached UI102_VIP
 * window. InitData and AddVIPInfo both set the shared mIsInitWelfareData flag. ClearAllSetting
 * resets that flag along with the list, so the next InitData runs store initialisation again.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPSys : WelbeTec.DesignPattern.Singleton<VIPSys>
{
    public class VipInfo
    {
        public byte VipLv;
        public uint[] TextIDAy;
        public sStoreType StoreData;
        public sItemType ItemData;
        public VipInfo(bool flag)
        {
            this.VipLv = 0;
            this.TextIDAy = new uint[10];
            this.StoreData = new sStoreType(true);
            this.ItemData = new sItemType(true);
        }
    }

    private const int MAX_VIP_SLIDER = 544;
    private List<VipInfo> mVIPInfoList = new List<VipInfo>();
    private UI102_VIP mVIPUI;
    private bool mIsInitWelfareData = false;

    public List<VIPSys.VipInfo> VIPInfoList { get { return mVIPInfoList; } }

    public void ClearAllSetting()
    {
        mIsInitWelfareData = false;
        mVIPInfoList.Clear();
    }

    public void InitData()
    {
        if (mIsInitWelfareData) return;
        StoreSys.Inst.InitData();
        mIsInitWelfareData = true;
    }

    /// <summary>
    /// Appends one VipInfo for each level from 1 to GetVIPMaxLv without clearing first, so repeat
    /// calls add repeat entries until ClearAllSetting runs. Each entry takes the first store item
    /// whose LimitLv equals its level. A level with no match keeps the default store and item data,
    /// and a level whose welfare Lv is 0 keeps VipLv 0.
    /// </summary>
    public void AddVIPInfo(List<StoreSys.StoreInfo> templist)
    {
        for (byte i = 1; i <= GData.Inst.GetVIPMaxLv(); i++)
        {
            VipInfo info = new VipInfo(true);
            sVIPWelfare vipwelfare = GData.Inst.GetVIPWelfare(i);
            if (vipwelfare.Lv > 0)
            {
                info.VipLv = vipwelfare.Lv;
                info.TextIDAy = vipwelfare.TextIDAy;
            }
            int idx = templist.FindIndex(delegate(StoreSys.StoreInfo t)
            {
                return t.StoreData.LimitLv == i;
            });
            if (idx > -1)
            {
                info.StoreData = templist[idx].StoreData;
                info.ItemData = templist[idx].ItemData;
            }
            mVIPInfoList.Add(info);
        }
        mIsInitWelfareData = true;
    }

    /// <summary>
    /// Experience still needed for the next level is that level's EXP threshold minus current
    /// experience. For example, a threshold of 500 with 300 held gives 200.
    /// </summary>
    public int GetSaveMoneyInfo()
    {
        return (int)(GData.Inst.GetVIPDataType((byte)(GPlayerData.Inst.GetVIPLv() + 1)).EXP - GPlayerData.Inst.GetVIPExp());
    }

    public UI102_VIP GetVIPUI()
    {
        if (mVIPUI == null)
            mVIPUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eWindowType.UI102_VIP) as UI102_VIP;
        return mVIPUI;
    }

    public void OpenVIP()
    {
        GetVIPUI().OpenVIP();
        MonoSingleton<UIManager>.Inst.NextPage((int)eWindowType.UI102_VIP);
    }

    public void OpenSavePoint()
    {
        GetVIPUI().OpenSavePoint();
        MonoSingleton<UIManager>.Inst.NextPage((int)eWindowType.UI102_VIP);
    }

    /// <summary>
    /// InitData runs first so the list can be filled. Returns true at the first entry whose LimitLv
    /// the player's VIP level reaches and whose LimitFlag is not yet set.
    /// </summary>
    public bool CheckVIPBoxCanBuy()
    {
        InitData();

        bool flag = false;

        for (int i = 0; i < VIPInfoList.Count; i++)
        {
            if (GPlayerData.Inst.GetVIPLv() >= VIPInfoList[i].StoreData.LimitLv &&
                !GPlayerData.Inst.CheckFlagAy(VIPInfoList[i].StoreData.LimitFlag))
            {
                flag = true;
                break;
            }
        }

        return flag;
    }

    /// <summary>
    /// The value goes straight to SetVIPExp, and the page is redrawn only while the window is
    /// visible.
    /// </summary>
    public void AddVIPExp(uint v)
    {
        GPlayerData.Inst.SetVIPExp(v);
        if (GetVIPUI().Visible)
        {
            GetVIPUI().RenewPage();
        }
    }
}
