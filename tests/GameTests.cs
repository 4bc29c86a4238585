/*
 * Checks the ramp scripts and the player controller on bare objects: fields are set by hand,
 * engine callbacks are sent through SendMessage, and the test asserts on the colliders, sprite
 * order, velocity, animator value and camera those callbacks change.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
    private static Collider2D Collider(bool enabled)
    {
        var collider = new GameObject("Collider").AddComponent<Collider2D>();
        collider.enabled = enabled;
        return collider;
    }

    [Fact]
    public void RampsSwitchCollidersAndDrawOrderForThePlayerOnly()
    {
        // Two of each, so every collider in the arrays must switch, not only the first.
        Collider2D[] mountain = { Collider(true), Collider(true) };
        Collider2D[] boundary = { Collider(false), Collider(false) };
        var entry = new GameObject("RampEntry");
        var entryScript = entry.AddComponent<Elevation_Entry>();
        entryScript.mountainColliders = mountain;
        entryScript.bountrycolliders = boundary;
        var exit = new GameObject("RampExit");
        var exitScript = exit.AddComponent<Elevation_exit>();
        // Both ramps share the same arrays, so the exit must undo what the entry did.
        exitScript.mountainColliders = mountain;
        exitScript.bountrycolliders = boundary;
        var player = new GameObject("Player") { tag = "Player" };
        var sprite = player.AddComponent<SpriteRenderer>();
        var playerCollider = player.AddComponent<Collider2D>();

        entry.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.All(mountain, c => Assert.False(c.enabled));
        Assert.All(boundary, c => Assert.True(c.enabled));
        Assert.Equal(11, sprite.sortingOrder);

        exit.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.All(mountain, c => Assert.True(c.enabled));
        Assert.All(boundary, c => Assert.False(c.enabled));
        Assert.Equal(9, sprite.sortingOrder);

        // From the exit state, an Enemy-tagged collider at the entry must change nothing, and its
        // sprite keeps the default order 0.
        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        var enemySprite = enemy.AddComponent<SpriteRenderer>();
        entry.SendMessage("OnTriggerEnter2D", enemy.AddComponent<Collider2D>());
        Assert.All(mountain, c => Assert.True(c.enabled));
        Assert.All(boundary, c => Assert.False(c.enabled));
        Assert.Equal(0, enemySprite.sortingOrder);
    }

    private static PlayerController Player(bool isLocalPlayer)
    {
        var player = new GameObject("Player") { tag = "Player" };
        var controller = player.AddComponent<PlayerController>();
        controller.rb = player.AddComponent<Rigidbody2D>();
        controller.animator = player.AddComponent<Animator>();
        controller.isLocalPlayer = isLocalPlayer;
        return controller;
    }

    [Fact]
    public void OnlyTheLocalPlayerMovesFromTheInputAxes()
    {
        var local = Player(true);
        var remote = Player(false);
        // A nonzero starting velocity shows whether the remote player's body was overwritten.
        remote.rb.linearVelocity = new Vector2(1, 2);
        // Input axes are static, so these values stay set for later tests.
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);

        local.gameObject.SendMessage("FixedUpdate");
        remote.gameObject.SendMessage("FixedUpdate");

        // Axes 1 and 1 give (5, 5), so each axis is scaled by 5; Speed is the magnitude, √50 ≈
        // 7.07, compared to two decimals.
        Assert.Equal(new Vector2(5, 5), local.rb.linearVelocity);
        Assert.Equal(7.07, local.animator.GetFloat("Speed"), 2);
        Assert.Equal(new Vector2(1, 2), remote.rb.linearVelocity);
    }

    [Fact]
    public void TheLocalPlayerTurnsItsCameraOn()
    {
        var player = Player(true);
        var cameraObject = new GameObject("PlayerCamera");
        cameraObject.SetActive(false);
        player.playerCam = cameraObject.AddComponent<Camera>();

        player.OnStartLocalPlayer();
        Assert.True(cameraObject.activeSelf);

        // No playerCam is set; this call passes only if it does not throw.
        Player(true).OnStartLocalPlayer();
    }
}
