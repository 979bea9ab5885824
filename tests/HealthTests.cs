using System.Linq;
using UnityEngine;
using Xunit;

// Damage, hazards, regeneration, respawn and the health on the HUD through the example's scene and its input lines.
public class HealthTests
{
    public HealthTests()
    {
        Program.Build();
    }

    static float Health => Program.player.GetComponent<Shootable>().health;

    static void AssertAtASpawn(GameObject obj)
    {
        string[] spawns = GameObject.Find("Spawns").transform.Cast<Transform>().Select(s => (s.position + new Vector3(0, 2, 0)).ToString()).ToArray();
        Assert.Contains(obj.transform.position.ToString(), spawns);
    }

    [Fact]
    public void ShotCrateIsDestroyedAndShotPlayerRespawnsAtASpawn()
    {
        Play.Run(Enumerable.Repeat("13 Mouse0", 7).ToArray());
        Assert.False(Program.crate);
        Assert.DoesNotContain("Crate", Program.Status());

        Play.Run("45 MouseX=-1", "1 R", "55");
        Assert.Contains("Target 85", Play.Run("13 Mouse0"));
        Play.Run(Enumerable.Repeat("13 Mouse0", 7).ToArray());
        Assert.True(Program.target);
        Assert.Contains("Target 100", Program.Status());
        AssertAtASpawn(Program.target);
    }

    [Fact]
    public void HazardHurtsFiftyASecondUntilTheRespawn()
    {
        Play.Run("30 Vertical=-1");
        float onHazard = Health;
        Play.Run("50");
        Assert.Equal(onHazard - 50, Health, 0.01f);
        for (int i = 0; i < 60 && Health < onHazard; i++)
        {
            Play.Run("1");
        }
        Assert.Equal(100f, Health);
        AssertAtASpawn(Program.player);
    }

    [Fact]
    public void RegenerationWaitsThreeSecondsAndStopsAtOneHundred()
    {
        Play.Run("30 Vertical=-1", "40", "10 Vertical=1");
        float hurt = Health;
        Play.Run("140");
        Assert.Equal(hurt, Health);
        Play.Run("20");
        float healing = Health;
        Play.Run("50");
        Assert.True(healing > hurt);
        Assert.Equal(healing + 25, Health, 0.01f);
        Play.Run("250");
        Assert.Equal(100f, Health);
    }

    [Fact]
    public void HudShowsThePlayersHealth()
    {
        string status = Play.Run("30 Vertical=-1");
        Assert.True(Health < 100);
        Assert.Contains("Health " + Health + " |", status);
    }
}
