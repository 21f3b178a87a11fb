// Stand-in for SocketIO4Net.Client's SocketIOClient.Client (package not served on NuGet): only the
// members 017 BroadcastWorker calls, handing the work on to the served SocketIOClient.SocketIO
// (WebSocket transport, Engine.IO 4). Connect, Emit and Close block like the original API.
using System;
using System.Collections.Specialized;
using System.Web;
using SocketIOClient.Common;

namespace SocketIOClient
{
    public class MessageEventArgs : EventArgs
    {
        public string Event { get; set; }
        public string RawText { get; set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }

    public class Client : IDisposable
    {
        private readonly SocketIO _socketIO;
        private WebSocket4Net.WebSocketState _readyState = WebSocket4Net.WebSocketState.None;

        public Client(string url)
        {
            Uri uri = new Uri(url);
            SocketIOOptions options = new SocketIOOptions();
            options.Transport = TransportProtocol.WebSocket;
            options.EIO = EngineIO.V4;
            options.Reconnection = false;
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
            if (query.Count > 0)
            {
                options.Query = query;
            }

            _socketIO = new SocketIO(new Uri(uri.GetLeftPart(UriPartial.Path)), options);
            _socketIO.OnConnected += (sender, e) =>
            {
                _readyState = WebSocket4Net.WebSocketState.Open;
                Opened?.Invoke(this, EventArgs.Empty);
            };
            _socketIO.OnDisconnected += (sender, reason) =>
            {
                _readyState = WebSocket4Net.WebSocketState.Closed;
                SocketConnectionClosed?.Invoke(this, EventArgs.Empty);
            };
            _socketIO.OnError += (sender, message) => OnError(message, null);
            _socketIO.OnAny((eventName, context) =>
            {
                Message?.Invoke(this, new MessageEventArgs() { Event = eventName, RawText = context.RawText });
                return System.Threading.Tasks.Task.CompletedTask;
            });
        }

        public int RetryConnectionAttempts
        {
            get { return _socketIO.Options.ReconnectionAttempts; }
            set
            {
                _socketIO.Options.ReconnectionAttempts = value;
                _socketIO.Options.Reconnection = value > 0;
            }
        }

        public bool IsConnected { get { return _socketIO.Connected; } }
        public WebSocket4Net.WebSocketState ReadyState { get { return _readyState; } }
        public string LastErrorMessage { get; set; }

        public event EventHandler Opened;
        public event EventHandler<MessageEventArgs> Message;
        public event EventHandler SocketConnectionClosed;
        public event EventHandler<ErrorEventArgs> Error;

        public void Connect()
        {
            _readyState = WebSocket4Net.WebSocketState.Connecting;
            try
            {
                _socketIO.ConnectAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                _readyState = WebSocket4Net.WebSocketState.Closed;
                OnError(e.Message, e);
            }
        }

        public void Emit(string eventName, object payload)
        {
            _socketIO.EmitAsync(eventName, new object[] { payload }).GetAwaiter().GetResult();
        }

        public void Close()
        {
            _readyState = WebSocket4Net.WebSocketState.Closing;
            _socketIO.DisconnectAsync().GetAwaiter().GetResult();
            _readyState = WebSocket4Net.WebSocketState.Closed;
        }

        public void Dispose()
        {
            _socketIO.Dispose();
        }

        private void OnError(string message, Exception exception)
        {
            LastErrorMessage = message;
            Error?.Invoke(this, new ErrorEventArgs() { Message = message, Exception = exception });
        }
    }
}
