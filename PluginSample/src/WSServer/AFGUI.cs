/*
 * Declares the handler signatures for WebSocketConnection events: data received, client connected
 * and client disconnected.
 */
using System;

namespace WSServer
{
    public delegate void DataReceivedEventHandler(WebSocketConnection sender,DataReceivedEventArgs args);
    public delegate void ClientConnectedHandler(WebSocketConnection sender,EventArgs args);
    public delegate void ClientDisconnectedEventHandler(WebSocketConnection sender,EventArgs args);
}
