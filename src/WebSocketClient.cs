/*
 * Keeps one WebSocket connection to serverUrl open while this component lives. Start awaits
 * ConnectWithRetry, which calls AttemptConnection up to five times; a success sends a registration
 * message and starts ReceiveLoop without awaiting it. When ReceiveLoop ends and _manuallyClosing
 * is unset, it calls ConnectWithRetry again, so reconnects chain through these methods. OnDestroy
 * sets that flag first, then stops pings and closes the socket.
 */
using UnityEngine;
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

[DisallowMultipleComponent]
public class WebSocketClient : MonoBehaviour
{
    [Header("Configuración")]
    public string serverUrl = "ws://relay-server.example";
    public int connectionTimeout = 10;
    public float pingInterval = 10f;

    private ClientWebSocket _socket;
    private CancellationTokenSource _connectCts;
    private bool _manuallyClosing = false;

    private async void Start()
    {
        await ConnectWithRetry();
        // Pings start only after ConnectWithRetry returns, even if every attempt failed; SendPing
        // skips sending while the socket is not open.
        InvokeRepeating(nameof(SendPing), pingInterval, pingInterval);
    }

    /// <summary>
    /// Delays grow linearly: failures 1 to 5 wait 1, 2, 3, 4 and 5 seconds, so five failures spend
    /// 15 seconds waiting before the error is logged.
    /// </summary>
    private async Task ConnectWithRetry(int maxRetries = 5)
    {
        int retries = 0;
        while (retries < maxRetries)
        {
            // OnDestroy ran during an attempt or a delay: open no new socket.
            if (_manuallyClosing) return;
            try
            {
                await AttemptConnection();
                return;
            }
            catch (Exception ex)
            {
                retries++;
                Debug.LogWarning($"Intento {retries} fallido: {ex.Message}");
                await Task.Delay(1000 * retries);
            }
        }
        Debug.LogError($"❌ No se pudo conectar después de {maxRetries} intentos.");
    }

    private async Task AttemptConnection()
    {
        // Cancels the previous attempt's token, then makes one that cancels ConnectAsync after
        // connectionTimeout seconds.
        _connectCts?.Cancel();
        _connectCts = new CancellationTokenSource(TimeSpan.FromSeconds(connectionTimeout));

        _socket?.Dispose();
        _socket = new ClientWebSocket();
        _socket.Options.SetRequestHeader("User-Agent", "Unity/" + Application.unityVersion);
        // With the default pingInterval of 10, keep-alive is 9 seconds.
        _socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(pingInterval - 1);

        Debug.Log($"🌍 Conectando a {serverUrl}...");
        await _socket.ConnectAsync(new Uri(serverUrl), _connectCts.Token);
        Debug.Log("✅ Conexión establecida!");

        // Mensaje inicial de registro
        var connectMsg = Encoding.UTF8.GetBytes($"UNITY|CONNECT|{SystemInfo.deviceUniqueIdentifier}");
        await _socket.SendAsync(new ArraySegment<byte>(connectMsg), WebSocketMessageType.Text, true, CancellationToken.None);

        // The task is discarded, so AttemptConnection returns once registration is sent while
        // receiving continues on its own.
        _ = ReceiveLoop();
    }

    private async Task ReceiveLoop()
    {
        var buffer = new byte[4096];
        try
        {
            while (_socket.State == WebSocketState.Open)
            {
                var result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close) break;

                // Only this frame's bytes are decoded; a message over 4096 bytes arrives across
                // several iterations and is logged in pieces.
                string msg = Encoding.UTF8.GetString(buffer, 0, result.Count);
                Debug.Log($"📨 Recibido: {msg}");
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning($"⚠️ ReceiveLoop terminó: {ex.Message}");
        }

        // Si la conexión terminó sin pedirlo localmente, reintentar
        if (!_manuallyClosing)
        {
            Debug.Log("🔄 Conexión perdida. Reconectando...");
            await ConnectWithRetry();
        }
    }

    private async void SendPing()
    {
        if (_socket?.State == WebSocketState.Open)
        {
            await _socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("ping")), 
                WebSocketMessageType.Text, true, CancellationToken.None);
        }
    }

    private async void OnDestroy()
    {
        // Set before any await so a running ReceiveLoop or retry loop sees it and opens no new
        // socket.
        _manuallyClosing = true;
        CancelInvoke(nameof(SendPing));

        if (_socket != null && _socket.State == WebSocketState.Open)
        {
            await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Cerrando desde Unity", CancellationToken.None);
        }

        _socket?.Dispose();
        _connectCts?.Cancel();
    }
}
