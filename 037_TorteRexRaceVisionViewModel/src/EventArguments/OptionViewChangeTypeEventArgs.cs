using System;

namespace TorteRex.RaceVision.ViewModel.EventArguments;

/// <summary>
/// Event payload carrying a single OptionViewChangeType value for handlers.
/// </summary>
public class OptionViewChangeTypeEventArgs : EventArgs
{
    public OptionViewChangeType OptionViewChangeType { get; set; }
}
