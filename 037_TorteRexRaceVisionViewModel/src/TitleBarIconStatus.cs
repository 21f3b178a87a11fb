/*
 * Lists title bar icon states from Off, the zero default, through Error.
 */
namespace TorteRex.RaceVision.ViewModel;

public enum TitleBarIconStatus
{
    Off = 0,
    On = 1,
    Warning = 2,
    Error = 3,
}
