namespace TorteRex.Decoder.FlagtronicsTrackDirector.Protocol
{
    public enum FlagtronicsMessageType
    {
        //Outgoing
        Outgoing1BytesOfData = 0x43, //C, //67
        Outgoing2BytesOfData = 0x44, //D, //68
        Outgoing3BytesOfData = 0x45, //E,  //69
        Outgoing4BytesOfData = 0x46, //F, //70
        Outgoing5BytesOfData = 0x47, //G, //71
        Outgoing6BytesOfData = 0x48, //H, //72
        OutgoingVariableBytesOfData = 0x4F, //O, //79

        //Incoming
        Incoming1BytesOfData = 0x53, //S // 83
        Incoming2BytesOfData = 0x54, //T // 84
        Incoming3BytesOfData = 0x55, //U // 85
        Incoming4BytesOfData = 0x56, //V // 86
        Incoming5BytesOfData = 0x57, //W // 87
        Incoming6BytesOfData = 0x58, //X // 88
        IncomingVariableBytesOfData = 0x5F //_ // 95
    }
}
