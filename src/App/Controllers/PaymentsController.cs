/*
 * Keeps the player's purchased donation tier in PlayerPrefs and applies its rewards. OnInit
 * creates the shop, reads the saved tier and applies it. StartPaymentProcess begins a purchase
 * whose result arrives in OnPaymentDone, which records analytics, raises the tier on success and
 * then calls the caller's callback. Tier -1 means nothing bought; higher tiers select a texture
 * and add dialog overrides.
 */
using Unity.Components.Logs;
using Unity.Components.Events;
using UnityEngine;
using System.Collections.Generic;
using App.Data;
using Components.Unity.ActiveLogic;
using System.Linq;

namespace App.Controllers
{
    public class PaymentsController : ActiveComponent
    {
        [System.Serializable]
        public struct DialogOverride
        {
            public string OriginalID;
            public string ActuallID;
        }

        /// <summary>
        /// The index in this array is the tier number, so its length bounds the highest tier.
        /// </summary>
        string[] PAYMENT_IDS = new[] { "com.sydalor.inmind.donation1", "com.sydalor.inmind.donation2", "com.sydalor.inmind.donation3", "com.sydalor.inmind.donation4" };

        const string APP_PAYMENT_TIER = "R1_PAYMENT_TIER";
        /// <summary>
        /// -1 stands for no purchase and is also the default passed to PlayerPrefs when nothing is
        /// stored.
        /// </summary>
        int _paymentTier = -1;

        System.Action _currentCallback;

        public bool IsPremium { get { return _paymentTier > -1; } }
        public int Tier { get { return _paymentTier; } }

        public List<DialogOverride> DialogOverrides;

        public Renderer Object;
        public Texture2D[] TexturePerTier;

        IShop _shop;
        public IShop Shop { get { return _shop; } }

        protected override void OnInit()
        {
            _shop = new Shop();
            ReadPaymentTier();
            ApplyCurrentTier();
        }


        void ApplyCurrentTier()
        {
            if (IsPremium)
            {
                // Premium texture
                if (Object != null && TexturePerTier != null && TexturePerTier.Length > 0)
                {
                    // Tiers beyond the texture count reuse the last texture, e.g. tier 3 with two
                    // textures gives index 1.
                    int index = Mathf.Clamp(Tier, 0, TexturePerTier.Length - 1);
                    Object.material.mainTexture = TexturePerTier[index];
                    Log.Debug("premium texture applied with index={0}", index);
                }

                // Premium dialogs
                if (DialogOverrides != null && DialogOverrides.Count > 0)
                {
                    foreach (var dialogOverride in DialogOverrides)
                    {
                        // ApplyCurrentTier runs again after every successful purchase, so the same
                        // overrides pass here again; only those TryAdd accepts are logged.
                        if (_staticData.DialogsOverrides.TryAdd(dialogOverride.OriginalID, dialogOverride.ActuallID))
                        {
                            Log.Debug("premium dialog override added {0} -> {1}", dialogOverride.OriginalID, dialogOverride.ActuallID);
                        }
                    }
                }
            }
        }

        public int ReadPaymentTier()
        {
            this._paymentTier = PlayerPrefs.GetInt(APP_PAYMENT_TIER, this._paymentTier);
            return _paymentTier;
        }

        public void UpdatePaymentTier(int value)
        {
            // The tier never goes down: a stored 2 with value 1 keeps 2, and value 9 is clamped to
            // 3 with four IDs.
            this._paymentTier = Mathf.Max(
                            this._paymentTier,
                            Mathf.Clamp(value, -1, PAYMENT_IDS.Length - 1)
                        );

            PlayerPrefs.SetInt(APP_PAYMENT_TIER, this._paymentTier);

            ApplyCurrentTier();
        }

        public void StartPaymentProcess(int tier, System.Action callback)
        {
            // While a purchase is running, a new request is ignored and its callback is never
            // invoked.
            if (_shop.IsProcessing)
                return;

            this._currentCallback = callback;

            int index = Mathf.Clamp(tier, 0, PAYMENT_IDS.Length - 1);
            string paymentID = PAYMENT_IDS[index];

            Stats.Analytics.RegisterPaymentStart(index);

            _view.LoadingBar.PlayLoading(10f);

            _shop.Buy(paymentID, OnPaymentDone);
        }

        void OnPaymentDone(bool isSucceed)
        {
            _view.LoadingBar.StopLoading();

            // The tier comes from the product the shop reports, not from the requested tier; an
            // unknown product gives -1, which the clamp and Max in UpdatePaymentTier keep from
            // lowering the stored tier.
            int index = System.Array.IndexOf(PAYMENT_IDS, _shop.CurrentProduct);
            
            if (isSucceed)
            {
                Stats.Analytics.RegisterPaymentDone(index);
                this.UpdatePaymentTier(index);
            }
            else
            {
                Stats.Analytics.RegisterPaymentFail(index);
            }

            EventHelper.Invoke(_currentCallback);
            // Cleared after the call, so the next purchase starts without a leftover callback.
            _currentCallback = null;
        }
    }
}
