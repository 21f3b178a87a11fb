using TorteRex.ScoringEngine.Model;
using System;
using System.Linq;
namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Provides static methods for retrieving country flag images based on country information.
    /// </summary>
    public static class CountryFlagHelper
    {
        /// <summary>
        /// Retrieves the image bytes of the country flag for the specified country.
        /// </summary>
        /// <param name="country">The country for which to retrieve the flag image. If null, null is returned.</param>
        /// <returns>A byte array containing the image data of the country's flag if available; otherwise, <see langword="null"/> if
        /// no matching flag is found.</returns>
        [STAThread()]
        public static byte[] CountryFlagImageForReport(Country country)
        {
            if (country == null)
                return null;

            // Flags are matched by exact, case-sensitive name; when several share a name the first
            // in the global list wins.
            var countryFlag = ScoringEngineGlobal.CountryFlags.Where(x => x.Name == country.Name).FirstOrDefault();
            if (countryFlag != null)
                return countryFlag.ImageBytes;

            // A country with no matching flag gives null, the same result as a null country, so
            // callers cannot tell the two apart.
            return null;
        }
    }
}
