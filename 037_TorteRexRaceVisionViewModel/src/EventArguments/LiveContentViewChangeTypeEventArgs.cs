/*
 * Event payload carrying a single LiveContentViewChangeType value for handlers.
 */
using System;

namespace TorteRex.RaceVision.ViewModel.EventArguments;

public class LiveContentViewChangeTypeEventArgs : EventArgs
{
    public LiveContentViewChangeType LiveContentViewChangeType { get; set; }
}
