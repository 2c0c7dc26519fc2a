using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WSServer
{
    /// <summary>
    /// Wraps a connected WebSocket; while it receives it tells its handlers of the connect, of each
    /// text message and of the peer's close.
    /// </summary>
    public class WebSocketConnection
    {
        private readonly WebSocket socket;

        public event ClientConnectedHandler Connected;
        public event DataReceivedEventHandler DataReceived;
        public event ClientDisconnectedEventHandler Disconnected;

        public WebSocketConnection(WebSocket socket)
        {
            this.socket = socket;
        }

        /// <summary>
        /// Receives until the peer closes, then answers the close and returns.
        /// </summary>
        public async Task ReceiveAsync(CancellationToken token = default)
        {
            this.Connected?.Invoke(this, EventArgs.Empty);
            var buffer = new byte[4096];
            var message = new MemoryStream();
            while (true)
            {
                var result = await this.socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await this.socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, token);
                    this.Disconnected?.Invoke(this, EventArgs.Empty);
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    if (result.MessageType == WebSocketMessageType.Text)
                        this.DataReceived?.Invoke(this, new DataReceivedEventArgs(Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length)));
                    message.SetLength(0);
                }
            }
        }
    }

    /// <summary>
    /// The text of one received message.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(string data)
        {
            this.Data = data;
        }

        public string Data { get; }
    }
}
