/*
 * Takes a snapshot of which keys are held down at the moment of the call and copies them into a
 * flag object from the view-model layer. View-model code can then react to key combinations
 * without touching WPF input types. The snapshot covers a fixed set: the function keys, both digit
 * rows, letters, the numeric keypad operators, the main-row plus and minus, Escape, Enter, and
 * left and right Ctrl and Alt.
 */
using TorteRex.RaceVision.ViewModel.EventArguments;
using System.Windows.Input;

namespace TorteRex.RaceVision.View.Helpers
{
    /// <summary>
    /// Stateless, so it can be called from any input handler on the UI thread as often as needed.
    /// </summary>
    public static class KeyboardHelper
    {
        /// <summary>
        /// The values come from Keyboard.IsKeyDown polling at call time, not from any event
        /// argument. The result shows every key down at that instant, including ones pressed before
        /// the current event.
        /// </summary>
        public static KeyDownEventArgs GenerateKeyDownEventArgs()
        {
            // Several flags can be true at once, so a Ctrl+F5 chord sets LeftCtrl or RightCtrl
            // together with F5. D0–D9 read the top digit row and NumPad0–NumPad9 read the keypad,
            // so a caller must check both sets to accept either. The NumPad operator flags read
            // Key.Add, Subtract, Multiply and Divide, while Plus and Minus read the main-row
            // OemPlus and OemMinus keys. Shift and Windows keys are not captured at all.
            var keyDownEventArgs = new KeyDownEventArgs()
            {
                F1 = Keyboard.IsKeyDown(Key.F1),
                F2 = Keyboard.IsKeyDown(Key.F2),
                F3 = Keyboard.IsKeyDown(Key.F3),
                F4 = Keyboard.IsKeyDown(Key.F4),
                F5 = Keyboard.IsKeyDown(Key.F5),
                F6 = Keyboard.IsKeyDown(Key.F6),
                F7 = Keyboard.IsKeyDown(Key.F7),
                F8 = Keyboard.IsKeyDown(Key.F8),
                F9 = Keyboard.IsKeyDown(Key.F9),
                F10 = Keyboard.IsKeyDown(Key.F10),
                F11 = Keyboard.IsKeyDown(Key.F11),
                F12 = Keyboard.IsKeyDown(Key.F12),

                D0 = Keyboard.IsKeyDown(Key.D0),
                D1 = Keyboard.IsKeyDown(Key.D1),
                D2 = Keyboard.IsKeyDown(Key.D2),
                D3 = Keyboard.IsKeyDown(Key.D3),
                D4 = Keyboard.IsKeyDown(Key.D4),
                D5 = Keyboard.IsKeyDown(Key.D5),
                D6 = Keyboard.IsKeyDown(Key.D6),
                D7 = Keyboard.IsKeyDown(Key.D7),
                D8 = Keyboard.IsKeyDown(Key.D8),
                D9 = Keyboard.IsKeyDown(Key.D9),
                A = Keyboard.IsKeyDown(Key.A),
                B = Keyboard.IsKeyDown(Key.B),
                C = Keyboard.IsKeyDown(Key.C),
                D = Keyboard.IsKeyDown(Key.D),
                E = Keyboard.IsKeyDown(Key.E),
                F = Keyboard.IsKeyDown(Key.F),
                G = Keyboard.IsKeyDown(Key.G),
                H = Keyboard.IsKeyDown(Key.H),
                I = Keyboard.IsKeyDown(Key.I),
                J = Keyboard.IsKeyDown(Key.J),
                K = Keyboard.IsKeyDown(Key.K),
                L = Keyboard.IsKeyDown(Key.L),
                M = Keyboard.IsKeyDown(Key.M),
                N = Keyboard.IsKeyDown(Key.N),
                O = Keyboard.IsKeyDown(Key.O),
                P = Keyboard.IsKeyDown(Key.P),
                Q = Keyboard.IsKeyDown(Key.Q),
                R = Keyboard.IsKeyDown(Key.R),
                S = Keyboard.IsKeyDown(Key.S),
                T = Keyboard.IsKeyDown(Key.T),
                U = Keyboard.IsKeyDown(Key.U),
                V = Keyboard.IsKeyDown(Key.V),
                W = Keyboard.IsKeyDown(Key.W),
                X = Keyboard.IsKeyDown(Key.X),
                Y = Keyboard.IsKeyDown(Key.Y),
                Z = Keyboard.IsKeyDown(Key.Z),

                NumPad0 = Keyboard.IsKeyDown(Key.NumPad0),
                NumPad1 = Keyboard.IsKeyDown(Key.NumPad1),
                NumPad2 = Keyboard.IsKeyDown(Key.NumPad2),
                NumPad3 = Keyboard.IsKeyDown(Key.NumPad3),
                NumPad4 = Keyboard.IsKeyDown(Key.NumPad4),
                NumPad5 = Keyboard.IsKeyDown(Key.NumPad5),
                NumPad6 = Keyboard.IsKeyDown(Key.NumPad6),
                NumPad7 = Keyboard.IsKeyDown(Key.NumPad7),
                NumPad8 = Keyboard.IsKeyDown(Key.NumPad8),
                NumPad9 = Keyboard.IsKeyDown(Key.NumPad9),
                NumPadAdd = Keyboard.IsKeyDown(Key.Add),
                NumPadSubtract = Keyboard.IsKeyDown(Key.Subtract),
                NumPadMultiply = Keyboard.IsKeyDown(Key.Multiply),
                NumPadDivide = Keyboard.IsKeyDown(Key.Divide),

                Plus = Keyboard.IsKeyDown(Key.OemPlus),
                Minus = Keyboard.IsKeyDown(Key.OemMinus),
                
                Escape = Keyboard.IsKeyDown(Key.Escape),
                LeftCtrl = Keyboard.IsKeyDown(Key.LeftCtrl),
                LeftAlt = Keyboard.IsKeyDown(Key.LeftAlt),
                RightCtrl = Keyboard.IsKeyDown(Key.RightCtrl),
                RightAlt = Keyboard.IsKeyDown(Key.RightAlt),
                Enter = Keyboard.IsKeyDown(Key.Enter)
            };

            // A new object is built on each call, so a caller can keep or change it without
            // affecting later snapshots.
            return keyDownEventArgs;
        }
    }
}
