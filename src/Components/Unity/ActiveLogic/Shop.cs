using System;
using Billing;
using Unity.Components.Events;
using Unity.Components.Logs;

namespace Components.Unity.ActiveLogic
{
    /// <summary>
    /// The game's shop over the app store's billing service; CurrentProduct keeps the last product
    /// asked for, so the answer can be matched to its tier.
    /// </summary>
    public class Shop : IShop
    {
        public bool IsProcessing { get; private set; }

        public string CurrentProduct { get; private set; }

        public void Buy(string product, Action<bool> callback)
        {
            IsProcessing = true;
            CurrentProduct = product;
            BillingService.Purchase(product, paid =>
            {
                IsProcessing = false;
                Log.Debug("shop: '{0}' {1}", product, paid ? "paid" : "not paid");
                EventHelper.Invoke(callback, paid);
            });
        }
    }
}
