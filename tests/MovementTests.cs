/*
 * Drives the example scene through Play.Run input lines and checks the player's position,
 * moveModifier and camera afterwards. Each line gives a count and optional held inputs. The same
 * per-count figures recur across tests: 0.24 units of travel and 2 degrees of turn.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Walking, jumping, pads, wall running and mouse look through the example's scene and its input lines.
public class MovementTests
{
    public MovementTests()
    {
        // xUnit makes a new instance for each test, so every test starts from a freshly built
        // scene; Program keeps that scene in static fields, which is why parallel tests are turned
        // off.
        Program.Build();
    }

    static Vector3 Position => Program.player.transform.position;
    static float Modifier => Program.player.GetComponent<playerMovement>().moveModifier;

    [Fact]
    public void WalkMovesForwardAtMoveSpeedAndStaysOnTheGround()
    {
        Play.Run("50 Vertical=1");
        // 12 units over 50 counts is 0.24 per count, the figure the wall-run and mouse tests
        // reuse.
        Assert.Equal(12f, Position.z, 0.01f);
        Play.Run("100");
        Assert.Equal(1f, Position.y, 0.01f);
    }

    [Fact]
    public void JumpLiftsAndLandsOnlyFromTheGround()
    {
        Play.Run("1 Jump");
        Play.Run("14");
        Assert.True(Position.y > 2f);
        // This jump comes in mid-air, so it must add no lift, and the height stays under 2.6.
        Play.Run("1 Jump");
        Play.Run("14");
        Assert.True(Position.y < 2.6f);
        Play.Run("50");
        Assert.Equal(1f, Position.y, 0.05f);
    }

    [Fact]
    public void PadsSetTheModifierWhichGoesBackToOneOffThem()
    {
        Play.Run("17 Horizontal=-1");
        Play.Run("34 Vertical=-1");
        Assert.Equal(0.5f, Modifier, 0.02f);
        Play.Run("20 Vertical=1");
        Play.Run("1");
        float off = Modifier;
        Play.Run("10");
        // Off the pad the modifier climbs 0.01 per count back toward one, then stops at exactly
        // one.
        Assert.Equal(off + 0.1f, Modifier, 0.001f);
        Play.Run("100");
        Assert.Equal(1f, Modifier);

        Program.Build();
        Play.Run("34 Horizontal=-1");
        Play.Run("30 Vertical=-1");
        Assert.Equal(2f, Modifier, 0.02f);
    }

    [Fact]
    public void WallRunFallsSlowerAlongTheWallAndTheGroundEndsIt()
    {
        Play.Run("1 Jump");
        Play.Run("28");
        Vector3 start = Position;
        Play.Run("20 Horizontal=1");
        // Pushing sideways into the wall still carries the player 20 × 0.24 = 4.8 along it.
        Assert.Equal(start.z + 4.8f, Position.z, 0.3f);
        float wallRunDrop = start.y - Position.y;

        Program.Build();
        Play.Run("1 Jump");
        Play.Run("28");
        Play.Run("20");
        // The same fall with no wall must drop more than twice as far.
        Assert.True(wallRunDrop < (start.y - Position.y) / 2);
    }

    [Fact]
    public void WallRunEndsOnTheGroundAndWallJumpThrowsUpAndOff()
    {
        Play.Run("1 Jump");
        Play.Run("28");
        Play.Run("50 Horizontal=1");
        Vector3 landed = Position;
        Play.Run("10 Horizontal=1");
        Assert.Equal(1f, Position.y, 0.05f);
        Assert.Equal(landed.z, Position.z, 0.01f);

        Program.Build();
        Play.Run("1 Jump");
        Play.Run("10");
        Play.Run("10 Horizontal=1");
        Vector3 running = Position;
        Play.Run("1 Jump");
        // The wall lies toward +x, so the jump must push back toward -x and up.
        Assert.True(Position.x < running.x - 0.2f && Position.y > running.y);
    }

    [Fact]
    public void MouseTurnsThePlayerAndTiltsTheCameraUpToNinety()
    {
        Play.Run("45 MouseX=-1");
        // 45 counts at 2 degrees each turn the player 90 degrees, to face -x.
        Assert.Equal(-1f, Program.player.transform.forward.x, 0.01f);
        Play.Run("10 Vertical=1");
        Assert.Equal(-2.4f, Position.x, 0.01f);
        Play.Run("10 MouseY=1");
        Assert.Equal(Mathf.Sin(20 * Mathf.PI / 180), Camera.main.transform.forward.y, 0.01f);
        Play.Run("100 MouseY=-1");
        // Another 100 counts down would pass -90 degrees, so the pitch clamps there.
        Assert.Equal(-1f, Camera.main.transform.forward.y, 0.001f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }
}
