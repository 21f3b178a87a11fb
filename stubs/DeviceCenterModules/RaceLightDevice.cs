// Stand-in for the start/finish race-light controller on the 030 RaceLight module's serial line
// (115200 8N1). It reads the ASCII commands the module writes, one a line (SET_STATUS=n,
// SET_START_TO=ms, SET_FINISH_TO=ms), and keeps the light state they set.
using System.Text;

namespace TorteRex.Stubs.DeviceCenterModules
{
    public class RaceLightDevice : SerialPeer
    {
        #region Variables
        private readonly StringBuilder _line = new StringBuilder();
        #endregion

        #region Properties
        /// <summary>
        /// Every non-empty command line received, in order.
        /// </summary>
        public List<string> Commands { get; } = new List<string>();

        public int? Status { get; private set; }

        public long? StartMilliseconds { get; private set; }

        public long? FinishMilliseconds { get; private set; }
        #endregion

        #region Protected
        protected override void OnText(string text)
        {
            foreach (char character in text)
            {
                if (character != '\r' && character != '\n')
                {
                    this._line.Append(character);
                    continue;
                }

                if (this._line.Length > 0)
                {
                    this.Execute(this._line.ToString());
                    this._line.Clear();
                }
            }
        }
        #endregion

        #region Private
        private void Execute(string command)
        {
            this.Commands.Add(command);
            string[] parts = command.Split('=', 2);
            if (parts.Length != 2 || !long.TryParse(parts[1], out long value))
            {
                return;
            }

            switch (parts[0])
            {
                case "SET_STATUS":
                    this.Status = (int)value;
                    break;
                case "SET_START_TO":
                    this.StartMilliseconds = value;
                    break;
                case "SET_FINISH_TO":
                    this.FinishMilliseconds = value;
                    break;
            }
        }
        #endregion
    }
}
