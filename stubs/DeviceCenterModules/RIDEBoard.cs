// Stand-in for the RIDE track display board on the 035 RIDE module's serial line (9600 8N1). It
// reads the frames the module writes, [round:heat:mm:ss:top10:laps:improved:88888], and keeps what
// the board shows: the last complete frame, split into its fields.
using System.Text;

namespace TorteRex.Stubs.DeviceCenterModules
{
    public class RIDEBoard : SerialPeer
    {
        #region Variables
        private readonly StringBuilder _frame = new StringBuilder();
        private bool _isInFrame;
        #endregion

        #region Properties
        /// <summary>
        /// Every complete frame received, with its brackets, in order.
        /// </summary>
        public List<string> Frames { get; } = new List<string>();

        /// <summary>
        /// The fields of the last frame shown (round, heat, minutes, seconds, cars, laps, improved cars).
        /// </summary>
        public string[] Display { get; private set; }
        #endregion

        #region Protected
        protected override void OnText(string text)
        {
            foreach (char character in text)
            {
                if (character == '[')
                {
                    this._frame.Clear();
                    this._isInFrame = true;
                }
                else if (character == ']' && this._isInFrame)
                {
                    this._isInFrame = false;
                    this.Show(this._frame.ToString());
                }
                else if (this._isInFrame)
                {
                    this._frame.Append(character);
                }
            }
        }
        #endregion

        #region Private
        private void Show(string frame)
        {
            this.Frames.Add("[" + frame + "]");
            string[] fields = frame.Split(':');
            // The last field is the board's fixed end marker; a frame without it is not shown.
            if (fields.Length == 8 && fields[7] == "88888")
            {
                this.Display = fields.Take(7).ToArray();
            }
        }
        #endregion
    }
}
