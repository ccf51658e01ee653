using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's in-app purchase façade over the store's billing service: it fetches the product
/// list that UI102_VIP and MonthVIPSys show, and starts store and MyCard purchases.
/// </summary>
public class StoreFacade : MonoSingleton<StoreFacade>
{
    /// <summary>A product as shown in the point shop: title (with an optional "(...)" suffix) and
    /// price text.</summary>
    public class SkuInfo
    {
        public string id;
        public string title;
        public string price;
    }

    public override string ResName
    {
        get { return "StoreFacade"; }
    }

    private List<SkuInfo> mSkuInfoList = new List<SkuInfo>();
    /// <summary>The store's products, in the order the shop slots show them.</summary>
    public List<SkuInfo> SkuInfoList
    {
        get { return mSkuInfoList; }
    }

    /// <summary>True once the store has answered the product query.</summary>
    public bool IsGetPurchase { get; private set; }

    /// <summary>Which store the client buys through, sent to the server after login (1,86).
    /// The numbering of store kinds isn't in src; 0 is kept.</summary>
    public byte StoreKind { get; private set; }

    private string mBuyer = string.Empty;

    /// <summary>Asks the store for its products (called once at start, from Main).</summary>
    public void InitStoreSetting()
    {
        IsGetPurchase = false;
        StoreBilling.QueryProducts(list =>
        {
            mSkuInfoList = new List<SkuInfo>(list.Count);
            foreach (StoreBilling.Product p in list)
                mSkuInfoList.Add(new SkuInfo { id = p.Id, title = p.Title, price = p.Price });
            IsGetPurchase = true;
        });
    }

    /// <summary>Keeps the signed-in player's account and server id as the buyer of MyCard
    /// purchases (called when the role data arrives).</summary>
    public void SetMyCardInfo()
    {
        GPlayerData pd = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst;
        mBuyer = pd.GetPlayAccount() + "@" + pd.GetDBID();
    }

    /// <summary>Buys the product in shop slot idx.</summary>
    public void PurchaseProduct(int idx)
    {
        if (idx < 0 || idx >= mSkuInfoList.Count)
        {
            D.warn("StoreFacade: no product in slot " + idx);
            return;
        }
        StoreBilling.Purchase(mSkuInfoList[idx].id, mBuyer, OnPurchased);
    }

    /// <summary>Buys the given number of points through MyCard; label is the text shown for them.</summary>
    public void PurchaseMyCard(string points, string label)
    {
        StoreBilling.Purchase("mycard." + points, mBuyer, OnPurchased);
    }

    private void OnPurchased(bool paid, string receiptOrError)
    {
        // How a paid receipt is handed to the game server isn't in src; the points arrive with the
        // server's player-data messages.
        if (paid)
            D.log("StoreFacade: purchase paid, " + receiptOrError);
        else
            D.log("StoreFacade: purchase not completed, " + receiptOrError);
    }
}
