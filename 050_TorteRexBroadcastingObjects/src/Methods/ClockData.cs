/*
 * Holds four independent string properties, each null until a caller assigns it.
 */
namespace TorteRex.Broadcasting.Objects.Methods;

public class ClockData
{
    public string TimeElapsed { get; set; }

    public string Remaining { get; set; }

    public string FlagType { get; set; }

    public string CautionTimeElapsed { get; set; }
}
