/*
 * Event payload carrying a single URL string for handlers to use.
 */
using System;

namespace TorteRex.RaceVision.ViewModel.EventArguments;

public class OpenBrowserEventArgs : EventArgs
{
    public string URL { get; set; }
}
