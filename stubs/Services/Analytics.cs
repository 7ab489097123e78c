// Stand-in for the Unity Analytics API (UnityEngine.Analytics), written for this project's calls only; it prints "[Analytics] ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, InvalidData }

    public static class Analytics
    {
        /// <summary>Prints the event's name and its data as key=value pairs.</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            IEnumerable<string> data = (eventData ?? new Dictionary<string, object>()).Select(p => " " + p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Console.WriteLine("[Analytics] " + customEventName + string.Concat(data));
            return AnalyticsResult.Ok;
        }

        /// <summary>Prints the purchase's product, amount and currency (not the receipt).</summary>
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            if (string.IsNullOrEmpty(productId)) return AnalyticsResult.InvalidData;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[Analytics] Transaction {0} {1} {2}", productId, amount, currency));
            return AnalyticsResult.Ok;
        }
    }
}
