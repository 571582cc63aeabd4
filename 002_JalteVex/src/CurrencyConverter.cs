/*
 * Replaces a currency symbol in a price string with a three-letter code and a space, so "€4,99"
 * becomes "EUR 4,99".
 */
using System.Collections.Generic;

public class CurrencyConverter
{

    Dictionary<string, string> currencySignMap;

    public CurrencyConverter()
    {
    }

    public void InitSignMap()
    {
        currencySignMap = new Dictionary<string, string>();

        currencySignMap.Add("$", "DOL");
        currencySignMap.Add("¥", "YEN");
        currencySignMap.Add("€", "EUR");
        currencySignMap.Add("£", "PND");
        currencySignMap.Add("₪", "ILS");
        currencySignMap.Add("₩", "KRW");
    }

    /// <summary>
    /// InitSignMap must run first, or the map is null here. Only the first matching symbol is
    /// replaced, at every place it occurs.
    /// </summary>
    public string ConvertPrice(string priceString)
    {
        foreach (var sign in currencySignMap)
        {
            string currencySymbol = sign.Key;
            if (priceString.Contains(currencySymbol))
            {
                string currencyCode = currencySignMap[currencySymbol];
                priceString = priceString.Replace(currencySymbol, currencyCode + " ");
                break;
            }
        }

        return priceString;
    }
}
