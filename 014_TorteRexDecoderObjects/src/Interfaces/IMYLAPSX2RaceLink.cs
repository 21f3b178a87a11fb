/*
 * A concrete class, not an interface, holding only a settable long ID.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public class IMYLAPSX2RaceLink
    {
        public long ID { get; set; }
    }
}
