/*
 * Reader kinds stored as long, with values 1 to 4 and many aliases per value. Aliased members are
 * equal, so a switch can list only one name per value, and Video is indistinguishable from
 * RealTime.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum DecoderReaderType:long
    {
        TransponderNumber = 1,
        VideoFrequency = 2,
        /// <summary>
        /// Has no explicit value, so it takes the previous member plus one: VideoFrequency 2 gives
        /// LaneNumber 3.
        /// </summary>
        LaneNumber,
        IGRP = 4,
        Transponder = TransponderNumber,
        Passing = TransponderNumber,
        PassingReader = TransponderNumber,
        CrossingReader = TransponderNumber,
        Active = TransponderNumber,
        Automatic = TransponderNumber,
        Timeline = TransponderNumber,
        Timeline1 = TransponderNumber,
        TEST_SYNCHRONOUS_READER = TransponderNumber,
        Video = VideoFrequency,
        RealTime = VideoFrequency,
        ChorusRFLaptimer = VideoFrequency,
        Full = VideoFrequency,
        Read_And_Write = VideoFrequency,
        Internal = LaneNumber,
        Software = LaneNumber
    }
}
