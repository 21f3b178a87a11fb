/*
 * Connects a TCP client to a local port and turns the bytes it receives into records, so that a
 * test can wait for one that matches a predicate. Bytes are decoded as Latin-1 and kept in
 * _pending until a CR LF ends a record. Finished records collect in _records and are never
 * removed, so a later wait can still match a record that an earlier wait read.
 */
using System.Net.Sockets;
using System.Text;

namespace TorteRex.Tests.DeviceCenterModules
{
    /// <summary>
    /// A scoreboard on 127.0.0.1: reads the CR LF records a TCP module sends (Latin-1, so MultiLoop's
    /// 0xA6 separator stays one character).
    /// </summary>
    internal sealed class ScoreboardClient : IDisposable
    {
        private readonly TcpClient _client = new TcpClient();
        /// <summary>
        /// Holds decoded text after the last CR LF, which is a partial record that a later read
        /// completes.
        /// </summary>
        private readonly StringBuilder _pending = new StringBuilder();
        /// <summary>
        /// Every finished record in arrival order, kept across calls to WaitForRecord.
        /// </summary>
        private readonly List<string> _records = new List<string>();

        public ScoreboardClient(int port)
        {
            this._client.Connect("127.0.0.1", port);
            // A 500 ms read timeout makes a quiet stream throw IOException instead of blocking, so
            // the loop gets to recheck the deadline.
            this._client.ReceiveTimeout = 500;
        }

        /// <summary>
        /// Reads records until one matches, within the timeout; null when none came.
        /// </summary>
        public string WaitForRecord(Func<string, bool> match)
        {
            DateTime deadline = DateTime.UtcNow + DeviceCenterHost.Timeout;
            byte[] buffer = new byte[8192];
            while (true)
            {
                // Stored records are checked before reading, so a record that has already arrived
                // matches at once, and the earliest match wins.
                string found = this._records.FirstOrDefault(match);
                if (found != null || DateTime.UtcNow > deadline)
                {
                    return found;
                }

                try
                {
                    int count = this._client.GetStream().Read(buffer, 0, buffer.Length);
                    // A zero-byte read means the peer closed the connection, so no further record
                    // can come.
                    if (count == 0)
                    {
                        return null;
                    }

                    this._pending.Append(Encoding.Latin1.GetString(buffer, 0, count));
                }
                catch (IOException)
                {
                    continue;
                }

                string text = this._pending.ToString();
                int end;
                // Example: pending "A\r\nB\r\nC" adds records "A" and "B" and leaves "C" pending.
                while ((end = text.IndexOf("\r\n", StringComparison.Ordinal)) >= 0)
                {
                    this._records.Add(text.Substring(0, end));
                    text = text.Substring(end + 2);
                }

                this._pending.Clear().Append(text);
            }
        }

        public void Dispose()
        {
            this._client.Dispose();
        }
    }
}
