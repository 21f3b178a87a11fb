namespace TorteRex.Decoder.FlagtronicsTrackDirector.Protocol
{
    public enum FlagtronicsCommand
    {
        //Outbound Commands
        CommandTimeout = 84, //T
        /// <summary>
        /// FullSerialBuffer and DeviceStatus share the value 0x46, so the parser's FullSerialBuffer
        /// case also catches any frame carrying DeviceStatus and marks the server online.
        /// </summary>
        FullSerialBuffer = 70, //F
        CommandNullFlag = 0x0,
        CommandBlankFlag = 0x42, //B
        CodePurpleFlag = 0x43, //C
        BlackFlag = 0x44, //D
        CommandGreenFlag = 0x47, //G
        CommandCheckeredFlag = 0x48, //H
        CommandRedFlag = 0x52, //R
        CommandYellowFlag = 0x5B, //[
        CommandYellowFlag2 = 0x59, //Y
        CommandLocalFlag = 0x41, //A
        IndividualFlag = 0x51, //Q
        SpecialDebugZ = 0x58, //X
        UniCastMessage = 0x55, //U
        ChannelUtilization = 0x2B, //+
        ChangeChannels = 0x4D, //M
        FreezeTheField = 0x4E, //N
        OrganizationalSettings = 0x57, //W
        TrackStatus = 0x4C, //L
        DeviceStatus = 0x46, //F
        DriverIDList = 0x5C, //\
        DeviceLocations = 0x53, //S
        FT200Locations = 0x4A, //J
        DeviceVersions = 0x56, //V
        LapTimes = 0x50, //P
        PitTimes = 0x45, //E
        IssuingDevice = 0x4F, //O
        FullDeviceInfo = 0x3E, //>
        SimpleDeviceInfo = 0x3F, //?
        EnterBootloader = 0x72, //r
    }
}
