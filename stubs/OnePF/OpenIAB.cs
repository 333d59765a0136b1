// Stand-in for the OpenIAB in-app billing plugin (OnePF): a plain billing stand-in, no store, nothing paid.
// The inventory is empty and every purchase fails (code 6, never 7 "already owned").
// Only a test can make purchases succeed, by setting OpenIAB.StandInPaid = true in its own code.
// Events are raised at once, on the caller's thread.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }
    public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

    public class Options
    {
        public bool checkInventory = true;
        public string[] prefferedStoreNames = new string[0];
        public SearchStrategy storeSearchStrategy;
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; set; }
        public string OrderId { get; set; }
        public string Token { get; set; }
        public long PurchaseTime { get; set; }
    }

    public class Inventory
    {
        readonly List<Purchase> purchases = new List<Purchase>();
        public List<Purchase> GetAllPurchases() => new List<Purchase>(purchases);
    }

    public static class OpenIABEventManager
    {
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void InventoryReady(Inventory inv) => queryInventorySucceededEvent?.Invoke(inv);
        internal static void Purchased(Purchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(int code, string message) => purchaseFailedEvent?.Invoke(code, message);
    }

    public static class OpenIAB
    {
        /// <summary>Test-facing switch: true makes purchases and consumes succeed. Nothing but a test's own code sets it.</summary>
        public static bool StandInPaid = false;

        static int orders;

        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options) { }

        public static void queryInventory() => OpenIABEventManager.InventoryReady(new Inventory());

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (!StandInPaid)
            {
                OpenIABEventManager.PurchaseFailed(6, "Stand-in billing: no payment is made here");
                return;
            }
            int n = ++orders;
            OpenIABEventManager.Purchased(new Purchase
            {
                Sku = sku,
                OrderId = "STANDIN.ORDER." + n,
                Token = "standin-token-" + Guid.NewGuid().ToString("N"),
                PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            });
        }

        public static void consumeProduct(Purchase purchase) { }
    }
}
