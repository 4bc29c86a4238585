/*
 * Drives the WebSocketClient script against a local WebSocket server and checks its registration,
 * pings, logging, closing, reconnecting and giving up. It checks these through what the server
 * receives and what the script prints. The static constructor sends console output into one
 * StringWriter, so a test notes the log length first and reads only what follows; tests run one at
 * a time because they share that writer.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WebSocketClientTests
{
    private static readonly StringWriter console = new StringWriter();

    static WebSocketClientTests()
    {
        Console.SetOut(console);
    }

    // The relay's stand-in: a WebSocket server on 127.0.0.1 that hands on each connection it accepts.
    private class Relay
    {
        public readonly string url;
        public readonly BlockingCollection<WebSocket> connections = new BlockingCollection<WebSocket>();
        private readonly HttpListener listener = new HttpListener();

        public Relay()
        {
            url = $"ws://127.0.0.1:{FreePort()}/";
            // HttpListener takes only http prefixes; the client still connects to the ws form of
            // the same address.
            listener.Prefixes.Add(url.Replace("ws:", "http:"));
            listener.Start();
            // The accept loop runs in the background for the test's life; each upgraded socket is
            // queued for Next.
            _ = Accept();
        }

        private async Task Accept()
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                connections.Add((await context.AcceptWebSocketAsync(null)).WebSocket);
            }
        }

        public WebSocket Next()
        {
            Assert.True(connections.TryTake(out WebSocket socket, 10000), "no connection");
            return socket;
        }
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free port, released at once so a Relay can take it, or,
        // left unused, gives an address with no listener.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The next text message, or the close that the client sent, answered and given as "close 1000 reason".
    private static async Task<string> Receive(WebSocket socket, int seconds = 10)
    {
        var buffer = new byte[4096];
        WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, new CancellationTokenSource(seconds * 1000).Token);
        if (result.MessageType == WebSocketMessageType.Close)
        {
            // Answering the close completes the handshake for the client; the result reads like
            // "close 1000 Cerrando desde Unity".
            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            return $"close {(int)result.CloseStatus} {result.CloseStatusDescription}";
        }
        return Encoding.UTF8.GetString(buffer, 0, result.Count);
    }

    private static string Log()
    {
        // Console.Out is the synchronized writer that SetOut installed, so this lock holds off
        // writes from the client's threads during ToString.
        lock (Console.Out)
        {
            return console.ToString();
        }
    }

    // What the scripts logged since from, once it holds text.
    private static string WaitForLog(string text, int from, int seconds)
    {
        // Checks every 100 ms, seconds × 10 times (400 checks for 40 seconds); Assert.Contains
        // then fails showing the log if the text never appeared.
        for (int i = 0; i < seconds * 10 && !Log().Substring(from).Contains(text); i++)
        {
            Thread.Sleep(100);
        }
        Assert.Contains(text, Log().Substring(from));
        return Log().Substring(from);
    }

    private static GameObject Link(string url)
    {
        var link = new GameObject("Relay");
        var client = link.AddComponent<WebSocketClient>();
        client.serverUrl = url;
        // A one-second interval lets the ping arrive within the two-second receive below.
        client.pingInterval = 1;
        link.SendMessage("Start");
        return link;
    }

    [Fact]
    public async Task LinkRegistersPingsLogsAndClosesNormally()
    {
        var relay = new Relay();
        int from = Log().Length;
        GameObject link = Link(relay.url);
        WebSocket socket = relay.Next();

        Assert.Equal("UNITY|CONNECT|" + SystemInfo.deviceUniqueIdentifier, await Receive(socket));
        Assert.Equal("ping", await Receive(socket, 2));

        await socket.SendAsync(Encoding.UTF8.GetBytes("hola jugador"), WebSocketMessageType.Text, true, CancellationToken.None);
        WaitForLog("📨 Recibido: hola jugador", from, 5);

        link.SendMessage("OnDestroy");
        string message;
        // Pings sent before the close are skipped.
        while ((message = await Receive(socket)) == "ping")
        {
        }
        Assert.Equal("close 1000 Cerrando desde Unity", message);
        // No new connection within 3 s: the client's own close must not trigger a reconnect.
        Assert.False(relay.connections.TryTake(out _, 3000));
    }

    [Fact]
    public async Task LinkReconnectsWhenTheRelayCloses()
    {
        var relay = new Relay();
        GameObject link = Link(relay.url);
        WebSocket socket = relay.Next();
        Assert.StartsWith("UNITY|CONNECT|", await Receive(socket));

        // A close from the server must make the client connect again and register on a new socket.
        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "adios", CancellationToken.None);
        Assert.StartsWith("UNITY|CONNECT|", await Receive(relay.Next()));
        link.SendMessage("OnDestroy");
    }

    [Fact]
    public void UnreachableRelayIsTriedFiveTimesThenGivenUp()
    {
        int from = Log().Length;
        Link($"ws://127.0.0.1:{FreePort()}/");

        string log = WaitForLog("❌ No se pudo conectar después de 5 intentos.", from, 40);
        // Exactly five failure lines, one per attempt.
        Assert.Equal(5, log.Split('\n').Count(line => line.Contains(" fallido: ")));
    }

    [Fact]
    public void LinkDestroyedWhileRetryingOpensNoNewSocket()
    {
        int from = Log().Length;
        string url = $"ws://127.0.0.1:{FreePort()}/";
        GameObject link = Link(url);
        WaitForLog("Intento 1 fallido", from, 10);
        link.SendMessage("OnDestroy");
        Thread.Sleep(3000);
        // Three seconds after OnDestroy the log must still hold just one line naming the URL.
        Assert.Single(Log().Substring(from).Split('\n'), line => line.Contains(url));
    }
}
