/*
 * Keeps two hard-currency balances, an earned one and a bought one, and loads both from storage
 * when it is constructed. Instance points at the most recently constructed object. Each write adds
 * the absolute change to a running counter and publishes the new total on the event bus. Once the
 * counter passes 700 it starts a save of both balances, and SaveData flushes any smaller unsaved
 * change. PayPrice spends the earned balance first and takes any remainder from the bought
 * balance.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement
{
    using System;
    using System.Collections.Generic;

    using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
    using CoreScripts.DataManagement.SaveLoadManagement;
    using CoreScripts.DisplayManagement;
    using UnityEngine;

    public class HardCurrency
    {
        /// <summary>
        /// Sum of the absolute changes since the last save. SaveMoneyInFile resets it to zero, and
        /// it decides when a save is needed.
        /// </summary>
        private int _currentDelta;

        private const string HARD_CURRENCY_KEY = "HardCurrency";
        private const string HARD_CURRENCY_PURCHASE_KEY = "HardCurrencyPurchase";

        private readonly LockedInt _moneyAmount;

        private readonly LockedInt _purchaseMoneyAmount;

        /// <summary>
        /// The constructor reads both balances synchronously. Because it assigns Instance, creating
        /// a second object replaces the one that other code reaches through Instance.
        /// </summary>
        public HardCurrency()
        {
            Instance = this;
            _moneyAmount = new LockedInt();
            _moneyAmount.Value = GetMoneyAmountFromFile();
            _purchaseMoneyAmount = new LockedInt();
            _purchaseMoneyAmount.Value = GetPurchaseMoneyAmountFromFile();
            _currentDelta = 0;
        }

        public static HardCurrency Instance { get; private set; }

        /// <summary>
        /// The caller passes the new absolute balance. Only the magnitude of delta counts, so a
        /// spend and a gain of the same size both add to the save counter.
        /// </summary>
        public void WriteMoney(int newMoneyAmount, int delta)
        {
            _moneyAmount.Value = newMoneyAmount;
            _currentDelta += Mathf.Abs(delta);
            NotifyAndSaveIfNeeded();
        }

        public void WritePurchaseMoney(int newMoneyAmount, int delta)
        {
            _purchaseMoneyAmount.Value = newMoneyAmount;
            _currentDelta += Mathf.Abs(delta);
            NotifyAndSaveIfNeeded();
        }

        public int GetMoneyAmount()
        {
            return _moneyAmount.Value;
        }

        public int GetPurchaseMoneyAmount()
        {
            return _purchaseMoneyAmount.Value;
        }

        public int GetTotalMoneyAmount()
        {
            return _moneyAmount.Value + _purchaseMoneyAmount.Value;
        }

        /// <summary>
        /// Example with earned 50, bought 100 and price 80: normalCurrency becomes -30, so the
        /// bought balance drops to 70 (counter +30) and the earned balance drops to 0 (counter
        /// +50). A price of 0 succeeds, changes nothing and still publishes the money event. A
        /// negative price fails without showing the dialog.
        /// </summary>
        public bool PayPrice(int price, bool showDialog = true)
        {
            if (price < 0)
            {
                return false;
            }

            int normalCurrency = _moneyAmount.Value;
            int purchaseCurrency = _purchaseMoneyAmount.Value;

            if (price <= (normalCurrency + purchaseCurrency))
            {
                normalCurrency -= price;
                // A negative value here is the part of the price the earned balance could not
                // cover, and the bought balance pays it.
                if (normalCurrency < 0)
                {
                    purchaseCurrency += normalCurrency;
                    WritePurchaseMoney(purchaseCurrency, normalCurrency);
                    normalCurrency = 0;
                }

                WriteMoney(normalCurrency, _moneyAmount.Value - normalCurrency);
                return true;
            }
            else
            {
                // Shows the warning dialog only when the combined balance falls short and the
                // caller allows it.
                if (showDialog)
                {
                    Dictionary<string, object> arguments = new Dictionary<string, object>
                    {
                        {"text", "ui-not_enough_money"},
                        {"title", "ui-warning"},
                        {"depth", 5002},
                    };
                    DisplayManager.Instance.ShowDialogView("WarningDialogView", arguments);
                }
                    
                return false;
            }
        }

        /// <summary>
        /// Does nothing when no change is pending. sync only makes the save cancel any queued async
        /// work for both keys before starting new save jobs.
        /// </summary>
        public void SaveData(bool sync = false)
        {
            if (_currentDelta > 0)
            {
                SaveMoneyInFile(sync);
            }
        }

        private void NotifyAndSaveIfNeeded()
        {
            EventBus.Instance.Publish(Topic.MoneyEvents,
                new BaseEventBusMessage(Topic.MoneyEvents, "money_changed", GetTotalMoneyAmount()));
            
            // Small changes are batched, so a burst of writes totalling more than 700 triggers one
            // save, and smaller totals wait for SaveData.
            if (_currentDelta > 700)
            {
                SaveMoneyInFile(false);
            }
        }

        private void SaveMoneyInFile(bool sync)
        {
            // Cancelling first keeps an older queued save of either key from finishing after this
            // one.
            if (sync)
            {
                FileReadWriteSaveHelper.Instance.CancelAsyncWork(HARD_CURRENCY_KEY);
                FileReadWriteSaveHelper.Instance.CancelAsyncWork(HARD_CURRENCY_PURCHASE_KEY);

                FileReadWriteSaveHelper.Instance.StartSaveJob(
                    HARD_CURRENCY_KEY,
                    _moneyAmount.Value.ToString(),
                    "HARD_CURRENCY_SECRET_PLACEHOLDER");

                FileReadWriteSaveHelper.Instance.StartSaveJob(
                    HARD_CURRENCY_PURCHASE_KEY,
                    _purchaseMoneyAmount.Value.ToString(),
                    "PURCHASE_CURRENCY_SECRET_PLACEHOLDER");
            }
            else
            {
                FileReadWriteSaveHelper.Instance.StartSaveJob(
                    HARD_CURRENCY_KEY,
                    _moneyAmount.Value.ToString(),
                    "HARD_CURRENCY_SECRET_PLACEHOLDER");

                FileReadWriteSaveHelper.Instance.StartSaveJob(
                    HARD_CURRENCY_PURCHASE_KEY,
                    _purchaseMoneyAmount.Value.ToString(),
                    "PURCHASE_CURRENCY_SECRET_PLACEHOLDER");
            }

            _currentDelta = 0;
        }

        /// <summary>
        /// Returns 0 when nothing is stored. Stored text that is not an integer makes
        /// Convert.ToInt32 throw. Reading and saving each balance pass the same key and the same
        /// third argument.
        /// </summary>
        private int GetMoneyAmountFromFile()
        {
            string data = FileReadWriteSaveHelper.Instance.ReadSync(
                HARD_CURRENCY_KEY,
                "HARD_CURRENCY_SECRET_PLACEHOLDER");

            if (!string.IsNullOrEmpty(data))
            {
                return Convert.ToInt32(data);
            }

            return 0;
        }

        private int GetPurchaseMoneyAmountFromFile()
        {
            string data = FileReadWriteSaveHelper.Instance.ReadSync(
                HARD_CURRENCY_PURCHASE_KEY,
                "PURCHASE_CURRENCY_SECRET_PLACEHOLDER");

            if (!string.IsNullOrEmpty(data))
            {
                return Convert.ToInt32(data);
            }

            return 0;
        }
    }
}
