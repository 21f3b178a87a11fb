/*
 * Names the numeric codes of the P3 protocol as enums: P3TypeOfRecord lists record types, each
 * enum ending in TypeOfField lists field codes for one kind of record, and the others give values
 * for error codes, decoder mode and decoder type. Casting a number to any of these enums never
 * checks it against the listed members.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.MYLAPSDrone.Protocol
{
    public enum P3ChallengeTypeOfField
    {
        RC4Challenge = 1,
        RC4Response = 2,
        RC4Vendor = 3
    }

    /// <summary>
    /// No member is 0, so default(P3ErrorCode) has no name.
    /// </summary>
    public enum P3ErrorCode
    {
        CRCError = 1,
        SORMissing = 2,
        HeaderCorrupt = 3,
        TORUnknown = 4,
        ParametersMissing = 5,
        LengthOfRecordTooLong = 6
    }

    public enum P3ErrorTypeOfField
    {
        Code = 1,
        Description = 2
    }

    /// <summary>
    /// Drone is 1 and RC is 0, which is also default(P3GeneralSettingsDecoderMode).
    /// </summary>
    public enum P3GeneralSettingsDecoderMode
    {
        RC = 0,
        Drone = 1
    }

    /// <summary>
    /// Codes are sparse: 2, 4 to 6, 8 and 9 have no member.
    /// </summary>
    public enum P3GeneralSettingsTypeOfField
    {
        StatusInterval = 1,
        RealTimeClock = 3,
        FirstContact = 7,
        DecoderMode = 10
    }

    /// <summary>
    /// Members are not in numeric order (RTCID 19 comes before RTCTime 4), so only the values
    /// matter.
    /// </summary>
    public enum P3PassingTypeOfField
    {
        PassingNumber = 1,
        Transponder = 3,
        RTCID = 19,
        RTCTime = 4,
        UTCTime = 16,
        Strength = 5,
        Hits = 6,
        Flags = 8,
        TranCode = 10,
        UserFlags = 14,
        DriverID = 15,
        Sport = 20,
        Voltage = 48,
        Temperature = 49,
        CarID = 64
    }

    public enum P3StatusTypeOfField
    {
        Noise = 1,
        GPS = 6,
        Temperature = 7,
        SatInUse = 10,
        LoopTriggers = 11,
        InputVoltage = 12
    }

    public enum P3TimeTypeOfField
    {
        RTCTime = 1,
        Flags = 4,
        UTCTime = 5
    }

    public enum P3TimelineTypeOfField
    {
        Name = 1,
        ID = 2,
        Sports = 3,
        Squelch = 4,
        GateTime = 5,
        Looptrigger = 6,
        MinOutField = 8
    }

    public enum P3TypeOfRecord
    {
        Reset = 0,
        Passing = 1,
        Status = 2,
        Version = 3,
        ResendPassings = 4,
        ClearPassings = 5,
        AuxiliarySettings = 18,
        ServerSettings = 19,
        Session = 21,
        NetworkSettings = 22,
        ConnectionWatchdog = 24,
        FunctionUnlock = 28,
        Ping = 32,
        Time = 36,
        GeneralSettings = 40,
        Signals = 45,
        LoopTrigger = 47,
        GPS = 48,
        FirstContact = 69,
        Timeline = 74,
        /// <summary>
        /// 0xFFFF is 65535, the largest unsigned 16-bit value, far above the other record codes.
        /// </summary>
        Error = (int)0xFFFF
    }

    public enum P3VersionDecoderType
    {
        AMBrc = 16,
        AMBMX = 17,
        TranX = 18,
        TranXPro = 19,
        ChipX = 20
    }

    public enum P3VersionTypeOfField
    {
        DecoderType = 1,
        Description = 2,
        Version = 3,
        Release = 4,
        Registration = 8,
        BuildNumber = 10,
        Options = 12,
        /// <summary>
        /// These three codes exceed 127, unlike the rest of this enum.
        /// </summary>
        DecoderID = 129,
        ControllerID = 131,
        RequestID = 133
    }
}
