/*
 * Returns a report as a raw byte array on top of MethodResponseBase.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ReportPDFResponse : MethodResponseBase
    {
        public byte[] ReportPDF { get; set; }
    }
}
