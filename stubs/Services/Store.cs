// Stand-in for the in-app purchase store (UnityEngine.Purchasing), written for this project's calls only.
// It answers unpaid: every purchase fails with PaymentDeclined unless a test's own code sets PaysForTests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

// Only the tests may make the store pay.
[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    /// <summary>
    /// The store after initialisation: its products (priced from the store's catalogue) and the
    /// purchase and restore calls.
    /// </summary>
    public class StoreStandIn
    {
        // The store's own catalogue (what a store console lists): title and price in USD by id.
        private static readonly Dictionary<string, KeyValuePair<string, decimal>> _catalogue =
            new Dictionary<string, KeyValuePair<string, decimal>>();

        private int _transactions;

        public ProductCollection products { get; private set; }

        /// <summary>
        /// Settable only by the tests' own code; false means every purchase is declined.
        /// </summary>
        public static bool PaysForTests { get; internal set; }

        /// <summary>
        /// Lists a product in the store's catalogue; products not listed are unavailable.
        /// </summary>
        public static void Offer(string id, string title, decimal price)
        {
            _catalogue[id] = new KeyValuePair<string, decimal>(title, price);
        }

        public StoreStandIn(IEnumerable<ProductDefinition> definitions)
        {
            List<Product> list = new List<Product>();

            foreach (ProductDefinition definition in definitions)
            {
                KeyValuePair<string, decimal> entry;
                bool listed = _catalogue.TryGetValue(definition.id, out entry);

                list.Add(new Product
                {
                    definition = definition,
                    availableToPurchase = listed,
                    metadata = new ProductMetadata
                    {
                        localizedTitle = listed ? entry.Key : definition.id,
                        localizedPrice = entry.Value,
                        localizedPriceString = listed ? "$" + entry.Value.ToString("0.00", CultureInfo.InvariantCulture) : "",
                        isoCurrencyCode = "USD"
                    }
                });
            }

            products = new ProductCollection { all = list.ToArray() };
            Console.WriteLine("[Store] ready: {0} product(s)", list.Count);
        }

        public void Purchase(Product product, Action<Product> completed, Action<Product, PurchaseFailureReason> failed)
        {
            PurchaseFailureReason reason = PurchaseFailureReason.PaymentDeclined;

            if (product == null || !product.availableToPurchase || Array.IndexOf(products.all, product) < 0)
            {
                reason = PurchaseFailureReason.ProductUnavailable;
            }
            else if (PaysForTests)
            {
                _transactions++;
                product.transactionID = "T" + _transactions.ToString(CultureInfo.InvariantCulture);
                product.hasReceipt = true;
                Console.WriteLine("[Store] purchased {0} for {1} ({2})", product.definition.id, product.metadata.localizedPriceString, product.transactionID);
                completed(product);
                return;
            }

            Console.WriteLine("[Store] purchase failed: {0} ({1})", product != null ? product.definition.id : "none", reason);
            failed(product, reason);
        }

        /// <summary>
        /// Restores the non-consumables this account has paid for (none while it does not pay).
        /// </summary>
        public void Restore(Action<bool> done)
        {
            int restored = products.all.Count(p => p.definition.type == ProductType.NonConsumable && p.hasReceipt);
            Console.WriteLine("[Store] restored {0} item(s)", restored);
            done(true);
        }
    }
}
