using System;

namespace ValtaRa.GeoLocation
{
    /// <summary>
    /// What a geo-IP lookup answers about the device's address.
    /// </summary>
    [Serializable]
    public class GeoData
    {
        public string Country;
        public string CountryCode;
    }
}
