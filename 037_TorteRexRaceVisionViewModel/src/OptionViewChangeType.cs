/*
 * Lists the option view choices Service, Settings and Help, numbered 0 to 2.
 */
namespace TorteRex.RaceVision.ViewModel;

public enum OptionViewChangeType
{
    Service = 0,
    Settings = 1,
    Help = 2,
}
