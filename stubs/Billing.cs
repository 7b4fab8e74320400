// Stand-in for the app store's billing service: purchases answer unpaid unless a test sets answersPaid.
using System;
using System.Collections.Generic;

namespace StoreBilling
{
    public static class BillingClient
    {
        public static bool answersPaid;
        static readonly List<string> bought = new List<string>();
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "vip", "$4.99" }, { "no_ads", "$2.99" }
        };

        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = answersPaid;
            if (paid && !bought.Contains(productId)) bought.Add(productId);
            Console.WriteLine("[billing] purchase " + productId + ": " + (paid ? "paid" : "not paid"));
            onResult?.Invoke(paid);
        }

        public static void Restore(Action<List<string>> onResult)
        {
            Console.WriteLine("[billing] restore: " + (bought.Count == 0 ? "nothing" : string.Join(", ", bought)));
            onResult?.Invoke(new List<string>(bought));
        }

        public static string GetPrice(string productId)
        {
            return productId != null && prices.TryGetValue(productId, out string p) ? p : "$1.99";
        }

        // For tests: back to unpaid with nothing bought.
        public static void Reset()
        {
            answersPaid = false;
            bought.Clear();
        }
    }
}
