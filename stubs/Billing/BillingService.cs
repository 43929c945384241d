/*
 * Stand-in for the app store's in-app billing service (Google Play Billing / App Store purchases).
 * Billing is not rebuilt: there is no store here, so every purchase and every restore answers UNPAID
 * and nothing is granted. BillingService.Current is the seam StoreService talks to.
 */
using System;

namespace Billing
{
    public interface IBillingService
    {
        /// <summary>Buys one product; onDone(true, the store's order id) only when the store reports it paid, else (false, null).</summary>
        void Purchase(string productId, Action<bool, string> onDone);

        /// <summary>Asks the store for the products the user owns: onDone(ok, productIds).</summary>
        void RestorePurchases(Action<bool, string[]> onDone);
    }

    public static class BillingService
    {
        public static IBillingService Current { get; set; } = new UnpaidBillingService();
    }

    public sealed class UnpaidBillingService : IBillingService
    {
        public void Purchase(string productId, Action<bool, string> onDone)
        {
            Console.WriteLine("[Billing] purchase " + productId + " : not paid (no store)");
            onDone(false, null);
        }

        public void RestorePurchases(Action<bool, string[]> onDone)
        {
            Console.WriteLine("[Billing] restore : nothing owned (no store)");
            onDone(false, new string[0]);
        }
    }
}
