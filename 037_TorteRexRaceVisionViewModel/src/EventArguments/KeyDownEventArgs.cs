/*
 * Holds a key-down snapshot as independent settable flags and has no logic of its own. Every flag
 * starts false, so a key the producer never sets reads as not pressed. Any number of flags may be
 * true together, which lets a handler test a combination such as a Ctrl key with a letter.
 */
using System;

namespace TorteRex.RaceVision.ViewModel.EventArguments;

/// <summary>
/// Which keys were held when a key went down; one flag a key, filled by the view.
/// </summary>
public class KeyDownEventArgs : EventArgs
{
    public bool F1 { get; set; }
    public bool F2 { get; set; }
    public bool F3 { get; set; }
    public bool F4 { get; set; }
    public bool F5 { get; set; }
    public bool F6 { get; set; }
    public bool F7 { get; set; }
    public bool F8 { get; set; }
    public bool F9 { get; set; }
    public bool F10 { get; set; }
    public bool F11 { get; set; }
    public bool F12 { get; set; }
    /// <summary>
    /// The digit flags D0 to D9 are a set of their own; the single letter D further down is a
    /// separate flag and not part of this set.
    /// </summary>
    public bool D0 { get; set; }
    public bool D1 { get; set; }
    public bool D2 { get; set; }
    public bool D3 { get; set; }
    public bool D4 { get; set; }
    public bool D5 { get; set; }
    public bool D6 { get; set; }
    public bool D7 { get; set; }
    public bool D8 { get; set; }
    public bool D9 { get; set; }
    public bool A { get; set; }
    public bool B { get; set; }
    public bool C { get; set; }
    public bool D { get; set; }
    public bool E { get; set; }
    public bool F { get; set; }
    public bool G { get; set; }
    public bool H { get; set; }
    public bool I { get; set; }
    public bool J { get; set; }
    public bool K { get; set; }
    public bool L { get; set; }
    public bool M { get; set; }
    public bool N { get; set; }
    public bool O { get; set; }
    public bool P { get; set; }
    public bool Q { get; set; }
    public bool R { get; set; }
    public bool S { get; set; }
    public bool T { get; set; }
    public bool U { get; set; }
    public bool V { get; set; }
    public bool W { get; set; }
    public bool X { get; set; }
    public bool Y { get; set; }
    public bool Z { get; set; }
    /// <summary>
    /// Keypad digits are kept apart from D0 to D9, so a handler that accepts a digit from either
    /// place must check both flags.
    /// </summary>
    public bool NumPad0 { get; set; }
    public bool NumPad1 { get; set; }
    public bool NumPad2 { get; set; }
    public bool NumPad3 { get; set; }
    public bool NumPad4 { get; set; }
    public bool NumPad5 { get; set; }
    public bool NumPad6 { get; set; }
    public bool NumPad7 { get; set; }
    public bool NumPad8 { get; set; }
    public bool NumPad9 { get; set; }
    public bool NumPadAdd { get; set; }
    public bool NumPadSubtract { get; set; }
    public bool NumPadMultiply { get; set; }
    public bool NumPadDivide { get; set; }
    /// <summary>
    /// Plus and Minus are likewise separate from NumPadAdd and NumPadSubtract.
    /// </summary>
    public bool Plus { get; set; }
    public bool Minus { get; set; }
    public bool Escape { get; set; }
    /// <summary>
    /// Left and right modifiers have their own flags, so testing for any Ctrl or Alt means checking
    /// both sides.
    /// </summary>
    public bool LeftCtrl { get; set; }
    public bool LeftAlt { get; set; }
    public bool RightCtrl { get; set; }
    public bool RightAlt { get; set; }
    public bool Enter { get; set; }
}
