using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ValtaRa.GeoLocation
{
    /// <summary>
    /// Asks a geo-IP service (a JSON answer with country and countryCode fields) where the device is.
    /// ServiceUrl is a setting and is empty by default, so no lookup is made until one is set.
    /// </summary>
    public static class GeoLocationService
    {
        public static string ServiceUrl = string.Empty;
        private const int TimeoutSeconds = 10;

        /// <summary>null when no address is set, the request fails or the answer has no country code.</summary>
        public static async Task<GeoData> GetGeoLocation()
        {
            if (string.IsNullOrEmpty(ServiceUrl))
                return null;
            try
            {
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) })
                {
                    GeoData data = JsonConvert.DeserializeObject<GeoData>(await client.GetStringAsync(ServiceUrl));
                    return string.IsNullOrEmpty(data?.CountryCode) ? null : data;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException)
            {
                UnityEngine.Debug.Log($"Geo location failed: {e.Message}");
                return null;
            }
        }
    }
}
