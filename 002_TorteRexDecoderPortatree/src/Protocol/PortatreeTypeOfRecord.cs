/*
 * Lists the record types a Portatree message can carry, grouped as left-lane fields, right-lane
 * fields and race results, each tied to a fixed code that fits in two bytes.
 */
using TorteRex.Decoder.Shared;

namespace TorteRex.Decoder.Portatree.Protocol;

/// <summary>
/// Each code must stay distinct, or two members would share a value and become indistinguishable.
/// </summary>
public enum PortatreeTypeOfRecord
{
    // Left lane
    LeftLanePermanentNumber = 0x6331,
    LeftLaneClassName = 0x6231,
    LeftLaneQualifyingPosition = 0x7131,
    LeftLaneName = 0x6e31,
    LeftLaneReactionTime = 0x4c30,
    LeftLaneSixtyFootTime = 0x4c31,
    LeftLaneMidLineTime = 0x4c33,
    LeftLaneMPHTime = 0x4c37,
    LeftLaneElapsedTime = 0x4c36,

    // Right lane
    RightLanePermanentNumber = 0x6332,
    RightLaneClassName = 0x6232,
    RightLaneQualifyingPosition = 0x7132,
    RightLaneName = 0x6e32,
    RightLaneReactionTime = 0x5230,
    RightLaneSixtyFootTime = 0x5231,
    RightLaneMidLineTime = 0x5233,
    RightLaneMPHTime = 0x5237,
    RightLaneElapsedTime = 0x5236,

    // Results
    Winner = 0x772d,
    MarginOfVictory = 0x666c,
}
