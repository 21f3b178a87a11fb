/*
 * Byte-backed plan identifiers in prefix groups, most written as an offset from a shared base
 * number; all 27 members evaluate to distinct values, so a byte cast back maps to exactly one
 * name, and each value must stay within 0 to 255. A zero default matches no member, and NotDefined
 * is 82.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    // R 82, C 67, M 77, S 83, K 75, D 68, F 70, P 80, G 71, A 65, B 66, T 84
    // 0 - 9 is 48 - 57
    public enum PlanType : byte
    {
        RCExpired = 82 - 34,
        RCBasic = 82 - 29,
        RCStandard = 82 - 33,
        RCPremium = 82 - 32,

        FPVExpired = 67,
        FPVBasic = 67 - 1,
        FPVStandard = 67 - 16,
        FPVPremium = 67 - 15,
        FPVBroadcast = 67 - 10,
        FPVBroadcastNoDeviceCenter = 67 + 5,

        MXExpired = 77 - 6,
        MXStandard = 77,
        MXPremium = 77 - 12,

        KARTExpired = 75 - 6,
        KARTStandard = 75 + 1,
        KARTPremium = 75 - 5,

        MSExpired = 68,
        MSBasic = 68 - 12,
        MSStandard = 68 - 13,
        MSPremium = 68 - 14,

        SCALEDRAGExpired = 71 + 2,
        SCALEDRAGStandard = 71 + 3,
        SCALEDRAGPremium = 71 + 4,

        DRAGExpired = 65 + 13,
        DRAGStandard = 65 + 14,
        DRAGPremium = 65 + 15,
        NotDefined = 82,
    }
}
