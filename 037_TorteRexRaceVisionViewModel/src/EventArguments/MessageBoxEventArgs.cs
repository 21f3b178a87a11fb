/*
 * Event payload with a title and message, plus a settable Result that handlers can set and the
 * raiser can read afterward.
 */
using System;

namespace TorteRex.RaceVision.ViewModel.EventArguments;

public class MessageBoxEventArgs : EventArgs
{
    public string Title { get; set; }

    public string Message { get; set; }

    public bool Result { get; set; }
}
