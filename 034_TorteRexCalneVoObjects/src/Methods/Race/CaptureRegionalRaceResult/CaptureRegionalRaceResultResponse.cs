/*
 * Result of submitting race results: a success flag and description text.
 */
namespace TorteRex.CalneVo.Objects.Methods.Race.CaptureRegionalRaceResult
{
    public class CaptureRegionalRaceResultResponse
    {
        public bool status { get; set; }
        public string statusDescription { get; set; }
    }
}
