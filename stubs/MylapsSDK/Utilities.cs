// Stands in for the MYLAPS SDK's helper functions (MylapsSDK.Utilities) that 021 calls.
namespace MylapsSDK.Utilities
{
    public static class SDKHelperFunctions
    {
        /// <summary>
        /// An IPv4 address held as a number, lowest byte first (as the SDK stores it).
        /// </summary>
        public static string IPToString(long ipAddress)
        {
            return $"{ipAddress & 0xFF}.{(ipAddress >> 8) & 0xFF}.{(ipAddress >> 16) & 0xFF}.{(ipAddress >> 24) & 0xFF}";
        }

        /// <summary>
        /// A version packed as major.minor.build in the high, middle and low bytes.
        /// </summary>
        public static string VersionToString(uint version, bool withBuild)
        {
            string text = $"{(version >> 16) & 0xFF}.{(version >> 8) & 0xFF}";
            return withBuild ? $"{text}.{version & 0xFF}" : text;
        }
    }
}
