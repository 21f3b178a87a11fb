namespace TorteRex.DeviceCenter.Objects.Enums
{
    /// <summary>
    /// Each value is the byte of a single character. Declaration order does not follow value order,
    /// so never compare plans by size.
    /// </summary>
    public enum PlanType : byte
    {
        RCExpired = (byte)'0',
        RCBasic = (byte)'5',
        RCStandard = (byte)'1',
        RCPremium = (byte)'2',
        FPVExpired = (byte)'C',
        FPVBasic = (byte)'B',
        FPVStandard = (byte)'3',
        FPVPremium = (byte)'4',
        FPVBroadcast = (byte)'9',
        FPVBroadcastNoDeviceCenter = (byte)'H',
        MXExpired = (byte)'G',
        MXStandard = (byte)'M',
        MXPremium = (byte)'A',
        KARTExpired = (byte)'E',
        KARTStandard = (byte)'L',
        KARTPremium = (byte)'F',
        MSExpired = (byte)'D',
        MSBasic = (byte)'8',
        MSStandard = (byte)'7',
        MSPremium = (byte)'6',
        SCALEDRAGExpired = (byte)'I',
        SCALEDRAGStandard = (byte)'J',
        SCALEDRAGPremium = (byte)'K',
        DRAGExpired = (byte)'N',
        DRAGStandard = (byte)'O',
        DRAGPremium = (byte)'P'
    }
}
