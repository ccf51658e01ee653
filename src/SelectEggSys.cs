/*
 * Builds the list of selectable eggs for the egg selection UI. InitEggData clears the list and
 * turns each entry of GData's egg list into one sSelectEggData row. Each row combines the owned
 * count from ProtectSys with the name, price, day text and sprite from the item and store tables.
 */
using System.Collections.Generic;
using WelbeTec;
using WelbeTec.DesignPattern;

public partial class SelectEggSys : Singleton<SelectEggSys>
{

    private bool mOpenSelectUIFlag = false;
    public bool OpenSelectUIFlag { get { return mOpenSelectUIFlag; } set { mOpenSelectUIFlag = value; } }

    public struct sSelectEggData
    {
        public int BagRealIdx;          //自己背包相對位置
        public uint OwnNum;             //自己背包的個數
        public byte EggType;            //蛋種類
        public byte Sprite;             //圖片編號
        public ushort EggNo;            //蛋編號
        public ushort Money;            //錢
        public string Name;             //蛋的名字
        public string OwnString;        //蛋數量的字串顯示
        public string DayCount;         //天數
        /// <summary>
        /// The flag is not read. The constructor sets every field, strings included, to zero or
        /// empty, so the strings start empty rather than null.
        /// </summary>
        public sSelectEggData(bool flag)
        {
            Sprite = 0;
            BagRealIdx = 0;
            OwnNum = 0;
            EggType = 0;
            EggNo = 0;
            Money = 0;
            Name = string.Empty;
            OwnString = string.Empty;
            DayCount = string.Empty;
        }
    }

    List<sSelectEggData> mSelectEggData = new List<sSelectEggData>();

    /// <summary>
    /// Returns the live list, which InitEggData clears and refills.
    /// </summary>
    public List<sSelectEggData> SelectEggData
    {
        get
        {
            return mSelectEggData;
        }
    }

    void SetData(ushort eggid, byte type, ushort eggno, byte eggpic)
    {
        sSelectEggData data = new sSelectEggData(true);
        BagSys.BagData bag_data = new BagSys.BagData(true);
        sItemType item_type = new sItemType(true);

        bag_data = Singleton<ProtectSys>.Inst.GetEggDataByID(eggid);
        item_type = Singleton<GData>.Inst.GetItemData(eggid);

        // Type 0 always shows count 0 with text 26425 in the owned text. Types 1 and 2 take the
        // count and bag position from the bag entry, and with no bag entry the count is 0. A bag
        // entry with any other type leaves OwnNum 0 and OwnString empty.
        if (type == 0) //trade
        {
            data.OwnNum = 0;
            data.OwnString = string.Format(Singleton<GTextConst>.Inst[26421], Singleton<GTextConst>.Inst[26425]);

        }
        else if(type == 1 && bag_data != null) //bag
        {
            data.OwnNum = bag_data.StackNum;
            data.OwnString = string.Format(Singleton<GTextConst>.Inst[26421], bag_data.StackNum);

            data.BagRealIdx = bag_data.RealIndex;
        }
        else if (type == 2 && bag_data != null)//bag
        {
            data.OwnNum = bag_data.StackNum;
            data.OwnString = string.Format(Singleton<GTextConst>.Inst[26421], bag_data.StackNum);

            data.BagRealIdx = bag_data.RealIndex;
        }
        else if (bag_data == null)
        {
            data.OwnNum = 0;
            data.OwnString = string.Format(Singleton<GTextConst>.Inst[26421], "0");
        }

        // These fields are set for every type, including eggs the player does not own.
        data.EggType = type;
        data.EggNo = eggno;
        data.Money = Singleton<GData>.Inst.GetStoreItemPirce(eggid);
        data.Name = Singleton<GTextConst>.Inst[item_type.NameNo];
        data.DayCount = string.Format(Singleton<GTextConst>.Inst[26422], item_type.BaseKind);
        data.Sprite = eggpic;

        mSelectEggData.Add(data);
    }

    public void InitEggData()
    {
        mSelectEggData.Clear();

        sEggListData[] eggListData = Singleton<GData>.Inst.GetEggListData();

        for (int i = 0; i < eggListData.Length; i++)
        {
            SetData(eggListData[i].EggItemID, eggListData[i].EggType, eggListData[i].EggNo, eggListData[i].EggSpriteID);
        }
    }
}
