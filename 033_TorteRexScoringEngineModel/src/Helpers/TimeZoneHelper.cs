/*
 * Picks time zones whose Windows IDs the TimeZoneConverter library can map to IANA names. The
 * local zone is used when it can be mapped. Otherwise a Windows ID is chosen from the machine's
 * two-letter region code through a fixed table, and UTC is the final fallback. A separate
 * converter maps one Windows ID to IANA and falls back to Etc/UTC on any failure.
 */
using System;
using System.Collections.Generic;

using TimeZoneConverter;

namespace TorteRex.ScoringEngine.Model.Helpers
{
    public static class TimeZoneHelper
    {
        public static List<TimeZoneInfo> GetTimeZonesInfosCompatibleWithIana()
        {
            var windowsTimeZones = TimeZoneInfo.GetSystemTimeZones();
            var tzInfosAlsoAvailableInIana = new List<TimeZoneInfo>();

            // Keeps system zones in system order, dropping any whose Id has no IANA mapping.
            foreach (var windowsTimeZone in windowsTimeZones)
            {
                var windowsTimeZoneId = windowsTimeZone.Id;
                if (TZConvert.TryWindowsToIana(windowsTimeZoneId, out var _))
                {
                    tzInfosAlsoAvailableInIana.Add(windowsTimeZone);
                }
            }

            return tzInfosAlsoAvailableInIana;
        }

        public static TimeZoneInfo GetLocalTimeZoneInfoCompatibleWithIana()
        {
            var local = TimeZoneInfo.Local;
            if (TZConvert.TryWindowsToIana(local.Id, out var _))
            {
                return local;
            }


            // A null region, a region missing from the table, or an unmappable table entry all
            // lead to UTC below.
            var region = GetRegionCode();
            if (region != null &&
                RegionalFallbacks.TryGetValue(region, out var fallback) &&
                TZConvert.TryWindowsToIana(fallback, out var _))
            {
                return TimeZoneInfo.FindSystemTimeZoneById(fallback);
            }

            return TimeZoneInfo.FindSystemTimeZoneById("UTC");
        }

        /// <summary>
        /// Keys are uppercase two-letter region codes, matched with the default case-sensitive
        /// comparer against the uppercase names from RegionInfo.
        /// </summary>
        private static readonly Dictionary<string, string> RegionalFallbacks =
            new()
            {
                { "US", "Eastern Standard Time" },
                { "CA", "Eastern Standard Time" },
                { "GB", "GMT Standard Time" },
                { "AU", "AUS Eastern Standard Time" },
                { "NZ", "New Zealand Standard Time" },
                { "JP", "Tokyo Standard Time" },
                { "CN", "China Standard Time" },
                { "IN", "India Standard Time" },
                { "BR", "E. South America Standard Time" },
                { "MX", "Central Standard Time (Mexico)" },
                { "DE", "W. Europe Standard Time" },
                { "FR", "Romance Standard Time" },
                { "ZA", "South Africa Standard Time" },
            };

        public static string ConvertWindowsTimeZoneIdToIanaTimeZoneId(string windowsTimeZoneId)
        {
            try
            {
                return TZConvert.WindowsToIana(windowsTimeZoneId);
            }
            catch
            {
                // Any exception, including an unknown ID, yields Etc/UTC, so callers never see an
                // error but cannot tell a failed lookup from real UTC.
                return "Etc/UTC";
            }
        }

        static private string GetRegionCode()
        {
            try
            {
                // Good for .NET 5+, includes .NET Core 3.1+
                return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            catch
            {
                return null;
            }
        }
    }
}
