/*
 * Checks WebSocketConnection over a real loopback TCP pair, wrapped as WebSockets with no HTTP
 * handshake. ReceiveAsync runs on the server end while the client sends two text messages and then
 * a close. The test checks the order in which the handlers fire and that the close handshake
 * completes on the client.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WSServer;
using Xunit;

namespace Backend.Tests
{
    public class WebSocketConnectionTests
    {
        [Fact]
        public async Task HandlersHearConnectEachTextAndClose()
        {
            // Port 0 lets the system pick a free port, and the listener stops after its one
            // accept.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using var client = new TcpClient();
            await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            using var server = await listener.AcceptTcpClientAsync();
            listener.Stop();
            // The true argument makes this end the server side, and the infinite keep-alive sends
            // no pings.
            using var near = WebSocket.CreateFromStream(server.GetStream(), true, null, Timeout.InfiniteTimeSpan);
            using var far = WebSocket.CreateFromStream(client.GetStream(), false, null, Timeout.InfiniteTimeSpan);

            // The ten-second token makes a stalled receive end the test instead of hanging it.
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var heard = new List<string>();
            var connection = new WebSocketConnection(near);
            connection.Connected += (sender, args) => heard.Add(sender == connection ? "connected" : "?");
            connection.DataReceived += (sender, args) => heard.Add(args.Data);
            connection.Disconnected += (sender, args) => heard.Add("disconnected");
            // ReceiveAsync raises Connected before its first await, so "connected" is recorded
            // before anything is sent.
            var receiving = connection.ReceiveAsync(timeout.Token);

            foreach (var text in new[] { "first", "second" })
                await far.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, timeout.Token);
            // CloseAsync completes only after the peer answers the close, which ReceiveAsync does;
            // this is why far ends in the Closed state.
            await far.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", timeout.Token);
            await receiving;

            Assert.Equal(new[] { "connected", "first", "second", "disconnected" }, heard);
            Assert.Equal(WebSocketState.Closed, far.State);
        }
    }
}
