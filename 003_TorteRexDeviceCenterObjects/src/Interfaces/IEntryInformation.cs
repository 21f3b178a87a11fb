/*
 * Holds one competitor entry's identifiers, driver name, start position and a list of extra string
 * fields, all settable.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System.Collections.Generic;

    public interface IEntryInformation
    {
        long ResultID { get; set; }

        string CompetitorNumber { get; set; }

        long UniqueIdentifier { get; set; }

        string DriverName { get; set; }

        long StartPosition { get; set; }

        List<string> Fields { get; set; }
    }
}
