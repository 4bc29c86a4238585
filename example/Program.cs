// Does the engine's part: builds the scene from the scripts and calls them as the engine and Mirror would.
// dotnet run --project example -- <horizontal> <vertical> [relay url]
using System;
using System.Globalization;
using UnityEngine;

// Wires a player, two ramps sharing one mountain and one boundary collider, and a relay link, then
// fires their callbacks through SendMessage and prints what changed. The calls run in this order:
// the local-player start, Start on every object, one physics step from the command-line axes, then
// the entry trigger and the exit trigger.
if (args.Length < 2)
{
    Console.WriteLine("Uso: dotnet run --project example -- <horizontal> <vertical> [relay url]");
    return;
}

// The ramps act only on colliders whose object is tagged Player.
var player = new GameObject("Player") { tag = "Player" };
var rb = player.AddComponent<Rigidbody2D>();
var animator = player.AddComponent<Animator>();
var sprite = player.AddComponent<SpriteRenderer>();
var playerCollider = player.AddComponent<Collider2D>();
var controller = player.AddComponent<PlayerController>();
controller.rb = rb;
controller.animator = animator;
var cameraObject = new GameObject("PlayerCamera");
// Inactive at first, so the next print shows whether OnStartLocalPlayer switched it on.
cameraObject.SetActive(false);
controller.playerCam = cameraObject.AddComponent<Camera>();

var mountain = new GameObject("Mountain").AddComponent<Collider2D>();
var boundary = new GameObject("Boundary").AddComponent<Collider2D>();
// Mountain on and boundary off is the state the entry ramp flips.
boundary.enabled = false;
var rampEntry = new GameObject("RampEntry");
var entry = rampEntry.AddComponent<Elevation_Entry>();
entry.mountainColliders = new[] { mountain };
entry.bountrycolliders = new[] { boundary };
var rampExit = new GameObject("RampExit");
var exit = rampExit.AddComponent<Elevation_exit>();
exit.mountainColliders = new[] { mountain };
exit.bountrycolliders = new[] { boundary };

var relay = new GameObject("Relay");
relay.AddComponent<WebSocketClient>().serverUrl = args.Length > 2 ? args[2] : "ws://127.0.0.1:8765";

controller.isLocalPlayer = true;
controller.OnStartLocalPlayer();
Console.WriteLine($"Cámara del jugador activa: {cameraObject.activeSelf}");
foreach (GameObject gameObject in new[] { player, rampEntry, rampExit, relay })
{
    gameObject.SendMessage("Start");
}

// InvariantCulture makes "0.5" parse on any locale; arguments 1 1 give velocity (5.00, 5.00) and
// Speed 7.07, as in the tests.
Input.SetAxis("Horizontal", float.Parse(args[0], CultureInfo.InvariantCulture));
Input.SetAxis("Vertical", float.Parse(args[1], CultureInfo.InvariantCulture));
player.SendMessage("FixedUpdate");
Console.WriteLine($"Velocidad: {rb.linearVelocity}, Speed: {animator.GetFloat("Speed"):F2}");

rampEntry.SendMessage("OnTriggerEnter2D", playerCollider);
Console.WriteLine($"Rampa de entrada: montaña {mountain.enabled}, límites {boundary.enabled}, sortingOrder {sprite.sortingOrder}");
rampExit.SendMessage("OnTriggerEnter2D", playerCollider);
Console.WriteLine($"Rampa de salida: montaña {mountain.enabled}, límites {boundary.enabled}, sortingOrder {sprite.sortingOrder}");

Console.WriteLine("Pulsa Enter para salir.");
Console.ReadLine();
// Sent only after Enter, so the relay link keeps running until then.
relay.SendMessage("OnDestroy");
