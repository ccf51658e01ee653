// Stand-in for the app-store in-app billing service (Google Play / App Store / MyCard) behind the
// game's StoreFacade: it lists the products a test has listed (none otherwise) and takes no
// payment; a purchase succeeds only for a product that a test has marked paid.
using System;
using System.Collections.Generic;

public static class StoreBilling
{
    /// <summary>A product as the store lists it.</summary>
    public class Product
    {
        public string Id;
        public string Title;
        public string Price;
        public Product(string id, string title, string price) { Id = id; Title = title; Price = price; }
    }

    static readonly List<Product> products = new List<Product>();
    static readonly HashSet<string> paid = new HashSet<string>();

    /// <summary>Asks the store for the app's products; the answer comes through onDone.</summary>
    public static void QueryProducts(Action<List<Product>> onDone)
    {
        onDone?.Invoke(new List<Product>(products));
    }

    /// <summary>Buys a product for the given buyer; onDone gets (paid, receipt or error text).</summary>
    public static void Purchase(string productId, string buyer, Action<bool, string> onDone)
    {
        bool ok = productId != null && paid.Contains(productId);
        onDone?.Invoke(ok, ok ? "receipt:" + productId + ":" + buyer : "payment not completed");
    }

    /// <summary>Test hook: the products the store lists from now on.</summary>
    public static void SetProductsForTest(params Product[] list)
    {
        products.Clear();
        if (list != null) products.AddRange(list);
    }

    /// <summary>Test hook: whether a purchase of the product is paid.</summary>
    public static void SetPaidForTest(string productId, bool isPaid)
    {
        if (isPaid) paid.Add(productId); else paid.Remove(productId);
    }
}
