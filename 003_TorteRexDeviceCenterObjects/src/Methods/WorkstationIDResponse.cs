/*
 * Returns the workstation ID as a long on top of MethodResponseBase.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class WorkstationIDResponse : MethodResponseBase
    {
        public long WorkstationID { get; set; }
    }
}
