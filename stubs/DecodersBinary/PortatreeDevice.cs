// Stand-in for a Portatree drag-race timing system on a serial line (9600 baud, a pty pair from
// socat). It sends the ASCII records the 002 decoder reads: a 2-character record code (L0/R0
// reaction, L1/R1 60 ft, L3/R3 mid, L6/R6 elapsed time, L7/R7 speed, w- winner...), the value, then
// CR LF. The decoder sends nothing to the device.
using System.Globalization;
using System.Text;

namespace TorteRex.Stubs.DecodersBinary
{
    public class PortatreeDevice : DeviceLink
    {
        #region Constructors
        public PortatreeDevice() : base()
        {
        }
        #endregion

        #region Public
        public void SendRecord(string code, string value)
        {
            this.Send(Encoding.ASCII.GetBytes(code + value + "\r\n"));
        }

        /// <summary>
        /// Sends one lane's run: reaction, 60 ft, mid and elapsed times in seconds, then the speed
        /// in miles per hour. Lane "L" is left, "R" right.
        /// </summary>
        public void SendRun(string lane, decimal reaction, decimal sixtyFoot, decimal mid, decimal elapsed, decimal milesPerHour)
        {
            this.SendRecord(lane + "0", reaction.ToString("0.000", CultureInfo.InvariantCulture));
            this.SendRecord(lane + "1", sixtyFoot.ToString("0.000", CultureInfo.InvariantCulture));
            this.SendRecord(lane + "3", mid.ToString("0.000", CultureInfo.InvariantCulture));
            this.SendRecord(lane + "6", elapsed.ToString("0.000", CultureInfo.InvariantCulture));
            this.SendRecord(lane + "7", milesPerHour.ToString("0.00", CultureInfo.InvariantCulture));
        }
        #endregion

        #region Protected
        protected override void OnBytes(byte[] bytes)
        {
        }
        #endregion
    }
}
