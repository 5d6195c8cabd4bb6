// Stand-in for the Google Analytics plug-in (not the plug-in): hits are printed and kept in order as '|'-joined strings instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoogleAnalytics
{
    static GoogleAnalytics client;

    public static GoogleAnalytics Client {
        get {
            if (client == null) {
                client = new GoogleAnalytics();
            }
            return client;
        }
    }

    // One string per hit: the hit type, then the fields, joined with '|'.
    public List<string> Hits { get; } = new List<string>();

    // "event|category|action|label|" (the value field is empty).
    public void SendEventHit(string eventCategory, string eventAction, string eventLabel) {
        Send("event", eventCategory, eventAction, eventLabel, "");
    }

    // "event|category|action|label|value".
    public void SendEventHit(string eventCategory, string eventAction, string eventLabel, long eventValue) {
        Send("event", eventCategory, eventAction, eventLabel, eventValue.ToString(CultureInfo.InvariantCulture));
    }

    // "transaction|transactionId|affiliation|currencyCode|revenue|tax|shipping".
    public void SendTransactionHit(string transactionId, string affiliation, string currencyCode, double revenue, double tax, double shipping) {
        Send("transaction", transactionId, affiliation, currencyCode, Number(revenue), Number(tax), Number(shipping));
    }

    // "item|transactionId|name|sku|price|quantity|category|currencyCode".
    public void SendItemHit(string transactionId, string name, string sku, double price, long quantity, string category, string currencyCode) {
        Send("item", transactionId, name, sku, Number(price), quantity.ToString(CultureInfo.InvariantCulture), category, currencyCode);
    }

    void Send(params string[] fields) {
        string hit = string.Join("|", fields);
        Hits.Add(hit);
        Debug.Log("GoogleAnalytics: " + hit);
    }

    // Invariant culture, at most 6 decimals (so a float price such as 0.99f prints "0.99").
    static string Number(double value) {
        return value.ToString("0.######", CultureInfo.InvariantCulture);
    }
}
