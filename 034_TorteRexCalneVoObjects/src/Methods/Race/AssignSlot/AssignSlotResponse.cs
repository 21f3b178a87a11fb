/*
 * Reply to a slot assignment: a status flag and description, plus data in which score and
 * frequency may each be null.
 */
namespace TorteRex.CalneVo.Objects.Methods.Race.AssignSlot
{
    public class AssignSlotResponse
    {
        public AssignSlotResponseData data { get; set; }
        public bool status { get; set; }
        public string statusDescription { get; set; }
    }
    public class AssignSlotResponseData
    {
        public int? score { get; set; }
        public int? frequency { get; set; }
    }
}
