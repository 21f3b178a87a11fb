/*
 * Final results views numbered from 1. FinalResults, ContactInformation and Summary are aliases of
 * 1 to 3, and Points follows TopQualifiers as 5; a default of 0 matches no name.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum FinalResultsFilterType
    {
        ShowingResultDetails = 1,
        ShowingContactInformationDetails = 2,
        HidingDetails = 3,
        FinalResults = ShowingResultDetails,
        ContactInformation = ShowingContactInformationDetails,
        Summary = HidingDetails,
        TopQualifiers = 4,
        Points
    }
}
