// Stand-in for Easy Mobile's InAppPurchasing (EasyMobile): no store and no payment. The product catalogue (what
// Easy Mobile's settings would list) is filled by the Host; initialization succeeds only when it holds products,
// as Unity IAP's does. Every purchase answers unpaid (PurchaseFailed); only a test's own call completes one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EasyMobile
{
    public class IAPProduct
    {
        public string Id { get; }
        public string Name { get; }
        /// <summary>Price text as the settings hold it, e.g. "4.99$".</summary>
        public string Price { get; }

        public IAPProduct(string id, string name, string price)
        {
            Id = id; Name = name; Price = price;
        }
    }

    public static class InAppPurchasing
    {
        /// <summary>Host-filled catalogue (Easy Mobile's product settings).</summary>
        public static readonly List<IAPProduct> Products = new List<IAPProduct>();

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;

        static InAppPurchasing() { EngineHost.OnReset += () => PurchaseCompleted = PurchaseFailed = null; } // a new launch has no buyers

        private static Store storeController;

        public static IStoreController StoreController => storeController;

        public static void InitializePurchasing()
        {
            if (Products.Count == 0)
            {
                Debug.Log("In-app purchasing failed to initialize: no products available.");
                return;
            }
            storeController = new Store();
        }

        public static bool IsInitialized() => storeController != null;

        private static IAPProduct GetIAPProductById(string id) => Products.FirstOrDefault(p => p.Id == id);

        /// <summary>There is no payment here: the purchase fails (unpaid) on the next frame.</summary>
        public static void PurchaseWithId(string productId)
        {
            var product = GetIAPProductById(productId) ?? new IAPProduct(productId, productId, "0$");
            Debug.Log("Purchase of " + productId + " failed: unpaid.");
            Post(() => PurchaseFailed?.Invoke(product));
        }

        /// <summary>Test-only: completes a purchase of productId (catalogue entry, or a "0$" product if unknown).</summary>
        public static void SimulatePurchaseCompletedForTest(string productId)
        {
            PurchaseCompleted?.Invoke(GetIAPProductById(productId) ?? new IAPProduct(productId, productId, "0$"));
        }

        private static void Post(Action action)
        {
            var context = SynchronizationContext.Current;
            if (context != null) context.Post(_ => action(), null);
            else action();
        }

        private class Store : IStoreController
        {
            public ProductCollection products => new ProductCollection(Products.Select(p => new Product(
                new ProductDefinition(p.Id, ProductType.Consumable),
                new ProductMetadata(p.Price, p.Name, "", "USD", ParsePrice(p.Price)))));

            private static decimal ParsePrice(string price)
            {
                var digits = new string((price ?? "").Where(c => char.IsDigit(c) || c == '.').ToArray());
                return decimal.TryParse(digits, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0m;
            }
        }
    }
}
