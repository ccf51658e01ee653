/*
 * Runs a screen for picking one of three leaders. OnLoadComplete binds each leader's labels, icon,
 * portrait and highlight, then SetLeaderInfo fills them from warrior data for three fixed IDs and
 * requests portraits asynchronously. Buttons 69001–69003 go to OnSelect, which moves the highlight
 * and stores the chosen index. Button 69004 goes to OnOk, which sends that index to the server and
 * sets a tutorial lock so later presses return early.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI069_ChoseLeader : BaseUI
{
    private const int BTNBASENUMBER = 69000; //按钮起始编码
    private const int LEADERNUMBER = 3;      //共3位领袖
    /// <summary>
    /// Zero-based leader index; it starts at 0 to match the first highlight being shown on load.
    /// </summary>
    private byte mBtnNo;                                //当前选择对象按钮编号
    private sLeaderInfo[] mLeaderInfoAy;                //用于赋值的组件对象
    private sWarriorType[] mWarriorAy;                  //领袖武将数据
    private ushort[] mWarriorIDAy = new ushort[] { 11, 12, 13 }; //领袖 武将ID
    private GameObject[] mFocuseLight;                   //选择按钮光效
    
    private struct sLeaderInfo 
    {
        public UILabel  Name;
        public UILabel  Feature;
        public UISprite Property;
        public UITexture Pic;        
    }

#region 交互信息
    private void OnSelect()
    {
        // Subtracting 69001 maps buttons 69001–69003 to indices 0–2. The confirm button 69004
        // gives 3 and is rejected by the range check below. An index below 69001 wraps in the
        // unchecked byte cast (−1 becomes 255) and is also rejected.
        byte btn_no = (byte)(MonoSingleton<UIFuncMgr>.Inst.GetBtnIndex - BTNBASENUMBER - 1);
        if (btn_no == mBtnNo || btn_no > LEADERNUMBER-1)
            return;

        //修改按钮特效显示        
        mFocuseLight[mBtnNo].SetActive(false);
        mFocuseLight[btn_no].SetActive(true);
        mBtnNo = btn_no;
    }

    private void OnOk()
    {
        if (Singleton<NewHandToturialSys>.Inst.LockChoseLeaderBtn)
            return;

        Singleton<LoginManager>.Inst.IsLogin = true;
        Singleton<NewHandToturialSys>.Inst.LockChoseLeaderBtn = true;
        // The zero-based index is sent, not the warrior ID from mWarriorIDAy.
        TPacket.PushByte(mBtnNo);        
        GSocket.SendMsg(MsgID.MSG_CS_NEWGUY, NewGuyOptEnum.SetInitialLeader);
    }    
#endregion

    /// <summary>
    /// Turns a one-based button position into its index, so 2 becomes 69002; zero or negative input
    /// falls back to 69001.
    /// </summary>
    private int BtnNumber(int index)
    {
        if (index > 0)
            return BTNBASENUMBER + index;
        
        return BTNBASENUMBER + 1;
    }

    private void SetLeaderInfo()
    {
        //基本数据赋值
        mWarriorAy = new sWarriorType[LEADERNUMBER];
        for (int i = 0; i < LEADERNUMBER; i++ )
        {
            // Writes into mLeaderInfoAy, so it must run after OnLoadComplete has bound the
            // components.
            mWarriorAy[i] = Singleton<GData>.Inst.GetWarriorType(mWarriorIDAy[i]);            
            mLeaderInfoAy[i].Name.text = 
                string.Format("{0} {1}", Singleton<GTextConst>.Inst[mWarriorAy[i].Title], Singleton<GTextConst>.Inst[mWarriorAy[i].Name]);
            mLeaderInfoAy[i].Feature.text = GText.GetFeatureText(mWarriorAy[i].Feature);

            mLeaderInfoAy[i].Property.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
            mLeaderInfoAy[i].Property.spriteName = StringUtil.GetPropertySpriteName(mWarriorAy[i].Attribute);
            //人物头像
            Singleton<TxtCacheMgr>.Inst.Pick(StringUtil.GetBigHeadText(mWarriorAy[i].Module), this.ToString(),
                (oObj) =>
                {
                    SetLeaderPic(oObj as Texture2D);
                }
            );
        }            
    }

    /// <summary>
    /// Each loaded texture is matched to a slot by comparing its name with the path used for the
    /// request; every slot whose module gives that path receives it.
    /// </summary>
    private void SetLeaderPic(Texture2D obj)
    {
        //人物头像
        for (int i = 0; i < LEADERNUMBER; i++)
        {
            string path = StringUtil.GetBigHeadText(mWarriorAy[i].Module);
            if (obj.name == path)
                mLeaderInfoAy[i].Pic.mainTexture = obj;      
        }        
    }

    protected override void OnLoadComplete() 
    {
        mLeaderInfoAy = new sLeaderInfo[LEADERNUMBER];
        for (int i = 0; i < LEADERNUMBER; i++ )
        {
            mLeaderInfoAy[i].Name = GameObject.Find(ResName + string.Format("/G02/B069{0:000}/G01/L01", i+1)).GetComponent<UILabel>();
            mLeaderInfoAy[i].Feature = GameObject.Find(ResName + string.Format("/G02/B069{0:000}/G01/L02", i+1)).GetComponent<UILabel>();
            mLeaderInfoAy[i].Property = GameObject.Find(ResName + string.Format("/G02/B069{0:000}/G02/S02", i+1)).GetComponent<UISprite>();
            mLeaderInfoAy[i].Pic = GameObject.Find(ResName + string.Format("/G02/B069{0:000}/G03/T01", i + 1)).GetComponent<UITexture>();
        }
        //屏蔽按钮光效
        mFocuseLight = new GameObject[LEADERNUMBER];
        for (int i = 0; i < LEADERNUMBER; i++)
        {
            mFocuseLight[i] = GameObject.Find(ResName + string.Format("/G02/B069{0:000}/S05", i + 1));
            // All highlights are hidden first so only the first leader's is shown, in agreement
            // with mBtnNo = 0.
            mFocuseLight[i].SetActive(false);
        }            
        mFocuseLight[0].SetActive(true);

        SetLeaderInfo();
    }

    protected override void InitBtnFunc() 
    {        
        // Positions 1–3 are the leader buttons and position 4 is the confirm button.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(1), OnSelect); 
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(2), OnSelect);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(3), OnSelect);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(4), OnOk);                
    }

    public override string ResName
    {
        get { return "UI069"; }
    }    
}
