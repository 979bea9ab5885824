// The engine's part of running the scripts: it builds in code the scene that Unity would load, spawns the players
// as Mirror's network manager would on a host, and runs frames from typed input lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const int GroundLayer = 8;
    public const int WallLayer = 9;
    public const int SlowPadLayer = 10;
    public const int JumpPadLayer = 11;

    public static GameObject player;
    public static GameObject target;
    public static GameObject crate;
    public static GameObject pickup;

    static readonly Dictionary<string, string> axes = new Dictionary<string, string>
    {
        { "Horizontal", "Horizontal" }, { "Vertical", "Vertical" }, { "MouseX", "Mouse X" }, { "MouseY", "Mouse Y" }, { "Scroll", "Mouse ScrollWheel" }
    };
    static readonly string[] buttons = { "Jump", "F", "R", "Q", "Mouse0", "Mouse1" };

    public static void Main()
    {
        Build();
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    // Builds the scene anew and runs the two frames in which the players and their weapons start.
    public static void Build()
    {
        Scene.Clear();
        NetworkIdentity.spawned.Clear();
        NetworkServer.active = true;
        NetworkClient.active = true;

        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200)).layer = GroundLayer;
        GameObject spawns = new GameObject("Spawns");
        Child(spawns, "Spawn", new Vector3(-10, 0, -15));
        Child(spawns, "Spawn", new Vector3(10, 0, -15));
        Child(spawns, "Spawn", new Vector3(0, 0, -20));
        GameObject canvas = new GameObject("Canvas");
        Child(canvas, "Health", Vector3.zero).AddComponent<Text>();
        Child(canvas, "AmmoCount", Vector3.zero).AddComponent<Text>();
        Child(canvas, "PickupText", Vector3.zero).AddComponent<Text>();
        Child(canvas, "HitMarker", Vector3.zero).AddComponent<Image>().enabled = false;
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        AudioClip fire = AudioClip.Create("fire", 4410, 1, 44100, false);
        AudioClip hit = AudioClip.Create("hit", 4410, 1, 44100, false);
        AudioClip reload = AudioClip.Create("reload", 44100, 1, 44100, false);
        GameObject pistolPickup = Pickup("PistolPickup", 0);
        GameObject riflePickup = Pickup("RiflePickup", 1);
        GameObject pistol = Weapon("Pistol");
        Pistol pistolScript = pistol.AddComponent<Pistol>();
        pistolScript.pickupPrefab = pistolPickup;
        pistolScript.fireSoundEffect = fire;
        pistolScript.hitMarkerEffect = hit;
        pistolScript.reloadingSoundEffect = reload;
        GameObject rifle = Weapon("Rifle");
        Rifle rifleScript = rifle.AddComponent<Rifle>();
        rifleScript.pickupPrefab = riflePickup;
        rifleScript.fireSoundEffect = fire;
        rifleScript.hitMarkerEffect = hit;
        rifleScript.reloadingSoundEffect = reload;
        GameObject unarmed = new GameObject("Unarmed");
        unarmed.AddComponent<NetworkIdentity>();
        unarmed.AddComponent<Unarmed>();
        Child(unarmed, "Body", Vector3.zero);
        Scene.Prefab(unarmed);
        GameObject[] prefabs = { Scene.Prefab(pistol), Scene.Prefab(rifle) };

        player = Player("Player", new Vector3(0, 1, 0), true, prefabs, unarmed);
        target = Player("Target", new Vector3(-10, 1, 0), false, prefabs, unarmed);
        crate = Box("Crate", new Vector3(0, 1, 30), new Vector3(1, 2, 1));
        crate.AddComponent<Shootable>();
        crate.AddComponent<NetworkIdentity>();
        NetworkServer.Spawn(crate);
        Box("Wall", new Vector3(1.3f, 3, 5), new Vector3(1, 6, 30)).layer = WallLayer;
        Box("Hazard", new Vector3(0, -0.05f, -8), new Vector3(3, 0.1f, 3)).tag = "Hazard";
        Box("SlowPad", new Vector3(-4, -0.05f, -8), new Vector3(3, 0.1f, 3)).layer = SlowPadLayer;
        Box("JumpPad", new Vector3(-8, -0.05f, -8), new Vector3(3, 0.1f, 3)).layer = JumpPadLayer;
        pickup = UnityEngine.Object.Instantiate(riflePickup, new Vector3(-4, 0.15f, 6), Quaternion.identity);
        NetworkServer.Spawn(pickup);
        Scene.Frame();
        Scene.Frame();
    }

    // A player as the network manager spawns it; only the local one has authority.
    static GameObject Player(string name, Vector3 position, bool authority, GameObject[] prefabs, GameObject unarmed)
    {
        GameObject body = new GameObject(name);
        body.tag = "Player";
        body.transform.position = position;
        CharacterController controller = body.AddComponent<CharacterController>();
        playerMovement movement = body.AddComponent<playerMovement>();
        movement.controller = controller;
        movement.groundCheck = Child(body, "GroundCheck", new Vector3(0, -1, 0)).transform;
        movement.orientation = body.transform;
        movement.groundMask = 1 << GroundLayer;
        movement.wallMask = 1 << WallLayer;
        movement.slowPadMask = 1 << SlowPadLayer;
        movement.jumpPadMask = 1 << JumpPadLayer;
        body.AddComponent<mouseLook>();
        weaponManager weapons = body.AddComponent<weaponManager>();
        weapons.prefabs = prefabs;
        weapons.unarmedPrefab = unarmed;
        body.AddComponent<Shootable>();
        body.AddComponent<UIManager>();
        body.AddComponent<NetworkTransformChild>(); // one for each weapon slot, as on the player prefab
        body.AddComponent<NetworkTransformChild>();
        body.AddComponent<NetworkIdentity>().hasAuthority = authority;
        NetworkServer.Spawn(body);
        return body;
    }

    static GameObject Weapon(string name)
    {
        GameObject weapon = new GameObject(name);
        weapon.AddComponent<NetworkIdentity>();
        weapon.AddComponent<LineRenderer>().enabled = false;
        Child(weapon, "Body", Vector3.zero);
        Child(weapon, "Exit", new Vector3(0, 0, 0.5f));
        Child(weapon, "Flash", new Vector3(0, 0, 0.5f)).AddComponent<Light>().enabled = false;
        return weapon;
    }

    static GameObject Pickup(string name, int id)
    {
        GameObject root = new GameObject(name);
        root.AddComponent<NetworkIdentity>();
        root.AddComponent<Pickup>().pickup_id = id;
        GameObject body = Child(root, "Body", Vector3.zero);
        body.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        body.AddComponent<Rigidbody>();
        return Scene.Prefab(root);
    }

    static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    // Runs one input line, `N token…`: N frames holding what the tokens name; a button counts as pressed on the first.
    public static string Run(string line)
    {
        string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (tokens.Length == 0 || !int.TryParse(tokens[0], out int frames) || frames < 0)
        {
            return "can't read: " + line;
        }
        Input.axes.Clear();
        Input.held.Clear();
        foreach (string token in tokens.Skip(1))
        {
            string[] pair = token.Split('=');
            if (pair.Length == 2 && axes.ContainsKey(pair[0]) && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                Input.axes[axes[pair[0]]] = value;
            }
            else if (buttons.Contains(token))
            {
                Input.held.Add(token);
            }
            else
            {
                Input.axes.Clear();
                Input.held.Clear();
                return "can't read: " + line;
            }
        }
        Input.down.UnionWith(Input.held);
        for (int i = 0; i < frames; i++)
        {
            Scene.Frame();
        }
        return Status();
    }

    // The game time, where the player stands and looks, the HUD as the scripts left it, the slots and the other Shootables.
    public static string Status()
    {
        Transform body = player.transform;
        Vector3 look = Camera.main.transform.forward;
        Transform canvas = GameObject.Find("Canvas").transform;
        Text pickupText = canvas.Find("PickupText").GetComponent<Text>();
        weaponManager weapons = player.GetComponent<weaponManager>();
        string status = string.Format(CultureInfo.InvariantCulture, "t={0:F2} pos={1} yaw={2:F0} tilt={3:F0} | Health {4} | Ammo {5}",
            Time.time, body.position, Math.Atan2(body.forward.x, body.forward.z) * 180 / Math.PI, Math.Asin(Math.Clamp(look.y, -1, 1)) * 180 / Math.PI,
            canvas.Find("Health").GetComponent<Text>().text, canvas.Find("AmmoCount").GetComponent<Text>().text);
        status += pickupText.enabled ? " | " + pickupText.text : "";
        status += canvas.Find("HitMarker").GetComponent<Image>().enabled ? " | HIT" : "";
        status += " | slots " + string.Join(" ", weapons.weapons.Select((id, i) => (i == weapons.selected ? "*" : "") + weapons.GetObjFromId(id).GetComponent<Usable>().GetType().Name));
        foreach (Shootable other in Scene.objects.Select(o => o.GetComponent<Shootable>()).Where(s => s && s.gameObject != player))
        {
            status += string.Format(CultureInfo.InvariantCulture, " | {0} {1:0.#}", other.gameObject.name, other.health);
        }
        return status;
    }
}
