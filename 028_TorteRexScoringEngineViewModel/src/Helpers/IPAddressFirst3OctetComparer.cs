using System;
using System.Collections.Generic;
using System.Net;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public class IPAddressFirst3OctetComparer : IEqualityComparer<IPAddress>
    {
        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// 
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        /// <param name="x">The first object to compare.</param><param name="y">The second object to compare.</param>
        public bool Equals(IPAddress x, IPAddress y)
        {
            // Only the first three address bytes are compared, so IPv6 addresses match on those
            // bytes alone; a null argument throws.
            return x.GetAddressBytes()[0] == y.GetAddressBytes()[0]
                && x.GetAddressBytes()[1] == y.GetAddressBytes()[1]
                && x.GetAddressBytes()[2] == y.GetAddressBytes()[2];
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// 
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        public int GetHashCode(IPAddress obj)
        {
            // XOR of the same three bytes keeps the hash consistent with Equals; the result always
            // lies in 0 to 255.
            return obj.GetAddressBytes()[0]
                ^ obj.GetAddressBytes()[1]
                ^ obj.GetAddressBytes()[2];
        }
    }
}
