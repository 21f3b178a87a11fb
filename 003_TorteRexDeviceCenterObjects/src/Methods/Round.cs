/*
 * Describes one round with its LID, name, abbreviation, ordering numbers and completion flag; Type
 * is a nullable RoundType, so a round may carry no type at all.
 */
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class Round
    {
        public long LID { get; set; }
        
        public string Name { get; set; }

        public RoundType? Type { get; set; }

        public string Abbreviation { get; set; }

        public long OrderNumber { get; set; }

        public long TypeOrderNumber { get; set; }
        
        public bool IsComplete { get; set; }
    }
}
