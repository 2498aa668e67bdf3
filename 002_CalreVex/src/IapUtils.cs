/*
 * Reads price and currency from the store once EasyMobile's in-app purchasing is initialized;
 * otherwise it falls back to a caller-given price, zero or an empty code.
 */
using UnityEngine.Purchasing;

public class IapUtils
{
    public static string GetPriceValue(string packageId, string oldPrice)
    {
        if (EasyMobile.InAppPurchasing.IsInitialized())
        {
            ProductMetadata metadata = EasyMobile.InAppPurchasing.StoreController.products.WithID(packageId).metadata;
            // The N format adds group separators and two decimals in the current culture; 1234
            // becomes "1,234.00" under en-US, and then "1,234 USD" after trimming.
            string priceStr = $"{metadata.localizedPrice:N}";
            return $"{IapUtils.TrimEnd(priceStr, ".00")} {metadata.isoCurrencyCode}";
        }
        else
        {
            // The fallback prefixes a dollar sign to the given price text.
            return $"${oldPrice}"; 
        }
    }
    
    public static decimal GetPrice(string packageId)
    {
        if (EasyMobile.InAppPurchasing.IsInitialized())
        {
            ProductMetadata metadata = EasyMobile.InAppPurchasing.StoreController.products.WithID(packageId).metadata;
            return metadata.localizedPrice;
        }
        else
        {
            return decimal.Zero; 
        }
    }
    
    public static string GetCurrencyCode(string packageId)
    {
        if (EasyMobile.InAppPurchasing.IsInitialized())
        {
            ProductMetadata metadata = EasyMobile.InAppPurchasing.StoreController.products.WithID(packageId).metadata;
            return metadata.isoCurrencyCode;
        }
        else
        {
            return string.Empty; 
        }
    }

    public static string TrimEnd(string source, string value)
    {
        // Only a trailing occurrence is removed; for example, "4.00" becomes "4" while "4.50"
        // stays unchanged.
        if (!source.EndsWith(value))
        {
            return source;
        }

        return source.Remove(source.LastIndexOf(value));
    }
}
