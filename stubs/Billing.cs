// Stand-in for the app store's billing service: purchases answer unpaid unless a test sets answersPaid.
using System;
using System.Collections.Generic;

namespace StoreBilling
{
    public static class BillingClient
    {
        public static bool answersPaid;
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "vip", "$4.99" }
        };

        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = answersPaid;
            Console.WriteLine("[billing] purchase " + productId + ": " + (paid ? "paid" : "not paid"));
            onResult?.Invoke(paid);
        }

        public static void Restore(Action<List<string>> onResult)
        {
            Console.WriteLine("[billing] restore: nothing");
            onResult?.Invoke(new List<string>());
        }

        public static string GetPrice(string productId)
        {
            return prices[productId];
        }

        // For tests: back to unpaid.
        public static void Reset()
        {
            answersPaid = false;
        }
    }
}
