using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValtaRa.GeoLocation
{
    /// <summary>
    /// Asset grouping ISO country codes by continent; the continent names are the keys of the loading
    /// screen's production URL table.
    /// </summary>
    public class CountryCodeCategory : ScriptableObject
    {
        [Serializable]
        public class Continent
        {
            public string Name;
            public List<string> CountryCodes = new List<string>();
        }

        [SerializeField] private List<Continent> continents = new List<Continent>();

        /// <summary>The continent listing countryCode (case-insensitive), else an empty string.</summary>
        public string GetContinentOfCountryCode(string countryCode)
        {
            foreach (Continent continent in continents)
            {
                if (continent.CountryCodes.Exists(c => string.Equals(c, countryCode, StringComparison.OrdinalIgnoreCase)))
                    return continent.Name;
            }
            return string.Empty;
        }
    }
}
