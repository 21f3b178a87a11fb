/*
 * Main round result modes numbered 1 to 6; Summary is 6 and 0 has no name.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum MainRoundResultGenerateType
    {
        AllMains = 1,
        OnlyTopMains = 2,
        CreateAllRoundResults = 3,
        OnlyFinalMain,
        Raw,
        Summary
    }
}
