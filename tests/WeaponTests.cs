/*
 * Drives the example scene through Play.Run and checks the player's weaponManager slots, weapon
 * objects, scene pickups and the status line. In the status line an asterisk marks the selected
 * slot, and HUD text shows ammo, crate health, hit marks and pickup prompts. Slot ids map to
 * objects through GetObjFromId. Several tests rebuild mid-test to try a second case from the
 * spawn.
 */
using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

// Loadout, scrolling, shooting, reloads, drops and pickups through the example's scene and its input lines; the status line shows the HUD and the slots.
public class WeaponTests
{
    public WeaponTests()
    {
        Program.Build();
    }

    static weaponManager Weapons => Program.player.GetComponent<weaponManager>();
    static GameObject Slot(int index) => Weapons.GetObjFromId(Weapons.weapons[index]);

    [Fact]
    public void LoadoutIsPistolAndRifleUnderTheCameraAndScrollWrapsBothWays()
    {
        Assert.Equal(Camera.main.transform, Slot(0).transform.parent);
        Assert.Equal(Camera.main.transform, Slot(1).transform.parent);
        Assert.True(Slot(0).transform.Find("Body").gameObject.activeSelf);
        Assert.False(Slot(1).transform.Find("Body").gameObject.activeSelf);
        // Scrolling up from the last slot and down from the first both wrap around the two slots.
        Assert.Contains("slots Pistol *Rifle", Play.Run("1 Scroll=1"));
        Assert.False(Slot(0).transform.Find("Body").gameObject.activeSelf);
        Assert.Contains("slots *Pistol Rifle", Play.Run("1 Scroll=1"));
        Assert.Contains("slots Pistol *Rifle", Play.Run("1 Scroll=-1"));
        Assert.Contains("slots *Pistol Rifle", Play.Run("1 Scroll=-1"));
    }

    [Fact]
    public void PistolShootsOncePerClickAtItsFireRate()
    {
        string status = Play.Run("20 Mouse0");
        Assert.Contains("Ammo 6/7", status);
        Assert.Contains("Crate 85", status);
        Program.Build();
        Pistol pistol = Slot(0).GetComponent<Pistol>();
        status = Play.Run("1 Mouse0");
        Assert.Contains("| HIT |", status);
        Assert.True(Slot(0).GetComponent<LineRenderer>().enabled && Slot(0).transform.Find("Flash").GetComponent<Light>().enabled);
        Assert.Contains(Scene.objects.Select(o => o.GetComponent<AudioSource>()), s => s && s.isPlaying && s.clip == pistol.hitMarkerEffect);
        // A second click right away adds no damage. After 12 idle counts, the next click takes the
        // crate to 70, 15 per hit.
        Assert.Contains("Crate 85", Play.Run("1 Mouse0"));
        Assert.Contains("Crate 70", Play.Run("12", "1 Mouse0"));
    }

    [Fact]
    public void ShotAtTheWallHurtsNothing()
    {
        string status = Play.Run("45 MouseX=1", "1 Mouse0");
        Assert.Contains("Ammo 6/7", status);
        Assert.DoesNotContain("HIT", status);
        // The 45 turning counts face the player 90 degrees away from the crate, so the shot ends
        // on the wall.
        Assert.Equal(0.8f, Slot(0).GetComponent<LineRenderer>().positions[1].x, 0.01f);
    }

    [Fact]
    public void RifleFiresWhileHeldWithEffectsThroughTheManager()
    {
        Play.Run("1 Scroll=1", "1 Mouse0");
        LineRenderer line = Slot(1).GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.Equal(29.5f, line.positions[1].z, 0.01f);
        string status = Play.Run("49 Mouse0");
        // Held for 50 counts in all, the rifle spends four rounds, unlike the pistol's one shot
        // per click.
        Assert.Contains("Ammo 11/15", status);
        Assert.Contains("Crate 40", status);
    }

    [Fact]
    public void ReloadRefillsAfterTheClipAndOnlyWhenNotFull()
    {
        // R at a full clip does nothing. After a shot, R starts a reload, shown as ---, which is
        // done within 55 counts.
        Assert.Contains("Ammo 7/7", Play.Run("1 R"));
        Assert.Contains("Ammo ---", Play.Run("1 Mouse0", "1 R"));
        Assert.Contains("Ammo 7/7", Play.Run("55"));
        // Seven clicks 13 counts apart empty the clip, and clicking on empty starts the reload by
        // itself.
        Assert.Contains("Ammo 0/7", Play.Run(Enumerable.Repeat("13 Mouse0", 7).ToArray()));
        Assert.Contains("Ammo ---", Play.Run("1 Mouse0"));
        Assert.Contains("Ammo 7/7", Play.Run("55"));
    }

    [Fact]
    public void SecondaryUseGoesToTheSelectedWeapon()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Play.Run("1 Mouse1");
        // Console output is put back on standard output so later tests still print there.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("Pistol secondary use!", output.ToString());
    }

    [Fact]
    public void DropThrowsThePickupAndLeavesUnarmedWhichIsNotDropped()
    {
        GameObject pistol = Slot(0);
        Assert.Contains("Ammo --- | slots *Unarmed Rifle", Play.Run("1 Q"));
        Assert.False(pistol);
        Pickup thrown = Scene.objects.Select(o => o.GetComponent<Pickup>()).Last(p => p);
        // The dropped pistol becomes a pickup with id 0, the same id the replacement test looks
        // for.
        Assert.Equal(0, thrown.pickup_id);
        Assert.Equal(new Vector3(0, 1, 1).ToString(), thrown.transform.position.ToString());
        Assert.Equal(750f, thrown.transform.GetChild(0).GetComponent<Rigidbody>().force.z);

        int spawned = NetworkIdentity.spawned.Count;
        Assert.Contains("slots *Unarmed Rifle", Play.Run("1 Q"));
        // Dropping Unarmed spawns nothing, so the spawned count stays the same.
        Assert.Equal(spawned, NetworkIdentity.spawned.Count);
    }

    [Fact]
    public void PickupFillsTheEmptySlotOrReplacesTheSelectedWeapon()
    {
        Assert.DoesNotContain("PICKUP", Program.Status());
        Assert.Contains("PRESS F TO PICKUP 1 | slots *Pistol Rifle", Play.Run("20 Horizontal=-1", "20 Vertical=1"));
        // With the pistol selected, F swaps it for the rifle and throws the pistol back as pickup
        // id 0.
        Assert.Contains("slots *Rifle Rifle", Play.Run("1 F", "1"));
        Assert.Contains(Scene.objects, o => o.GetComponent<Pickup>() && o.GetComponent<Pickup>().pickup_id == 0);

        Program.Build();
        Play.Run("1 Scroll=1", "1 Q", "1 Scroll=1", "20 Horizontal=-1", "20 Vertical=1");
        Assert.Contains("slots *Pistol Unarmed", Program.Status());
        // An Unarmed slot is filled first, leaving the selected pistol in place, and the selection
        // moves to the new rifle.
        Assert.Contains("slots Pistol *Rifle", Play.Run("1 F", "1"));

        Program.Build();
        uint[] targetSlots = Program.target.GetComponent<weaponManager>().weapons.ToArray();
        Program.target.transform.position = Program.pickup.transform.position;
        Play.Run("1 F", "1");
        // The target standing on the pickup must keep its slots when F is pressed.
        Assert.Equal(targetSlots, Program.target.GetComponent<weaponManager>().weapons);
    }
}
