/*
 * Manages a networked player's two weapon slots with Mirror. At start the server spawns two weapon
 * objects and stores their network ids in a synced list, and every client parents those objects to
 * the player's camera once the list has arrived. Each frame the owning client reads scroll,
 * reload, drop and fire input. Selection changes go to the server as commands, which write the
 * synced selected index, and the server broadcasts show or hide calls so only the selected slot is
 * visible. Dropping swaps a slot for a spawned unarmed placeholder, and a pickup fills the first
 * placeholder slot found or replaces the selected one.
 */
using System.Collections;
using UnityEngine;
using Mirror;

public class weaponManager : NetworkBehaviour
{
    /// <summary>
    /// Position in weapons of the active slot; only server code writes it, so the owner's copy may
    /// lag one round trip behind a scroll.
    /// </summary>
    [SyncVar] public int selected = 0;
    /// <summary>
    /// Net ids of the weapon objects, one per slot, in slot order; after start, entries are
    /// replaced in place rather than appended.
    /// </summary>
    public SyncList<uint> weapons = new SyncList<uint>();
    public GameObject[] prefabs;
    public GameObject unarmedPrefab;
    /// <summary>
    /// Weapons are parented to this object and later spawned under it.
    /// </summary>
    public GameObject camera;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Basically just creates some primitive third person weapons
        if (!hasAuthority)
        {
            // On copies the local player doesn't own, a child named "psuedo-cam" holds the weapons
            // instead of the real camera.
            camera = transform.gameObject.transform.Find("psuedo-cam").gameObject;
        }
        else
        {
            camera = transform.gameObject.transform.Find("Main Camera").gameObject;
        }

        if (isServer)
        {
            // Each of the first two NetworkTransformChild components is pointed at one spawned
            // weapon so its transform syncs; netId is read only after Spawn, which assigns it.
            var nt = gameObject.GetComponents<NetworkTransformChild>()[0];
            var instance = Instantiate(prefabs[0]);
            nt.target = instance.transform;
            NetworkServer.Spawn(instance);
            weapons.Add(instance.GetComponent<NetworkIdentity>().netId);

            var nt2 = gameObject.GetComponents<NetworkTransformChild>()[1];
            var instance2 = Instantiate(prefabs[1]);
            nt2.target = instance2.transform;
            NetworkServer.Spawn(instance2);
            weapons.Add(instance2.GetComponent<NetworkIdentity>().netId);
        }

        // On a host this exits at once, since the server branch above already added both ids.
        while (weapons.Count < 2) // a remote client waits for the server's list to sync
        {
            yield return null;
        }

        if (isClient)
        {
            // Both slots are snapped to the camera's position and rotation so they follow the
            // view.
            GetObjFromId(weapons[0]).transform.parent = camera.transform;
            GetObjFromId(weapons[0]).transform.position = camera.transform.position;
            GetObjFromId(weapons[0]).transform.rotation = camera.transform.rotation;

            GetObjFromId(weapons[1]).transform.parent = camera.transform;
            GetObjFromId(weapons[1]).transform.position = camera.transform.position;
            GetObjFromId(weapons[1]).transform.rotation = camera.transform.rotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasAuthority) { return; } // Only if the player object is mine 

        // Forward scrolling wraps: with two weapons and selected 1, the check 1 >= 1 selects 0.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // forward
        {
            if (selected >= (weapons.Count-1)) {
                Select(0);
            }
            else {
                Select(selected + 1);
            }
        }
        // Backward scrolling wraps the other way: selected 0 selects Count-1, which is 1 with two
        // slots.
        if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
        {
            if (selected <= 0)
            {
                Select(weapons.Count - 1);
            }
            else
            {
                Select(selected - 1);
            }
        }
        if (Input.GetButtonDown("R"))
        {
            Debug.Log("R PRESSED");
            // Reload, Use and SecondaryUse are called locally on the selected weapon's Usable; no
            // command is sent from here.
            GetObjFromId(weapons[selected]).GetComponent<Usable>().Reload();
        }
        if (Input.GetButtonDown("Q"))
        {
            DropWeapon();
        }

        if (Input.GetMouseButton(0))
        {
            GetObjFromId(weapons[selected]).GetComponent<Usable>().Use();
        }
        if (Input.GetMouseButton(1))
        {
            GetObjFromId(weapons[selected]).GetComponent<Usable>().SecondaryUse();
        }

        // Runs every frame on the owner, so the server re-sends show or hide for every slot each
        // frame whether or not the selection changed.
        SelectWeapon();
    }

    [Client]
    void SelectWeapon()
    {
        if (!NetworkClient.active) { Debug.LogWarning("[Client] function 'System.Void weaponManager::SelectWeapon()' called when client was not active"); return; }

        CmdSelectWeapon();
    }

    /// <summary>
    /// A counter tracks list position so that the entry at selected gets a show RPC and every other
    /// entry gets a hide.
    /// </summary>
    [Command]
    void CmdSelectWeapon() // For the client, show the appropriate weapon, and hide the other
    {
        var i = 0;
        foreach (var weapon in weapons)
        {
            if (i == selected)
            {
                RpcShowWeapon(weapon);
            }
            else
            {
                RpcHideWeapon(weapon);
            }
            i++;
        }
    }

    [Client]
    void Select(int index)
    {
        if (!NetworkClient.active) { Debug.LogWarning("[Client] function 'System.Void weaponManager::Select(System.Int32)' called when client was not active"); return; }

        CmdSelect(index);
    }

    [Command]
    void CmdSelect(int index) // Update in the player state
    {
        // No range check here; the callers in Update pass values already wrapped into 0..Count-1.
        selected = index;
    }

    /// <summary>
    /// The argument is a net id handed on to GetObjFromId, not a slot position.
    /// </summary>
    [Client]
    void ShowWeapon(uint index)
    {
        if (!NetworkClient.active) { Debug.LogWarning("[Client] function 'System.Void weaponManager::ShowWeapon(System.UInt32)' called when client was not active"); return; }

        CmdShowWeapon(index);
    }

    [Command]
    void CmdShowWeapon(uint index)
    {
        RpcShowWeapon(index);
    }

    [ClientRpc]
    void RpcShowWeapon(uint index)
    {
        GetObjFromId(index).GetComponent<Usable>().show();
    }

    [Client]
    void HideWeapon(uint index)
    {
        if (!NetworkClient.active) { Debug.LogWarning("[Client] function 'System.Void weaponManager::HideWeapon(System.UInt32)' called when client was not active"); return; }

        CmdHideWeapon(index);
    }

    [Command]
    void CmdHideWeapon(uint index)
    {
        RpcHideWeapon(index);
    }

    [ClientRpc]
    void RpcHideWeapon(uint index)
    {
        GetObjFromId(index).GetComponent<Usable>().hide();
    }

    void DropWeapon()
    {
        CmdDropItem();
    }

    /// <summary>
    /// Does nothing when the selected slot already holds an Unarmed placeholder, so a second drop
    /// never spawns another placeholder.
    /// </summary>
    [Command]
    void CmdDropItem()
    {
        int sel = selected;

        Debug.Log(sel);

        GameObject obj = GetObjFromId(weapons[sel]);

        if (!obj.TryGetComponent(out Unarmed unarmed))
        {
            var instance = Instantiate(unarmedPrefab, camera.transform); // Spawns in the new object

            NetworkServer.Spawn(instance); // Spawns in the new object
            // Removing and then inserting at the same position keeps the other slot at its index,
            // so selected still points at this slot.
            weapons.RemoveAt(sel); // Replaces this in the SyncList
            weapons.Insert(sel, instance.GetComponent<NetworkIdentity>().netId);

            // Any transform-sync component that was following the dropped object is redirected to
            // the placeholder.
            foreach (NetworkTransformChild nt in gameObject.GetComponents<NetworkTransformChild>())
            {
                if (nt.target == obj.transform)
                {
                    nt.target = instance.transform;
                }
            }


            // Drop runs before NetworkServer.Destroy, while the object still exists on the
            // network.
            obj.GetComponent<Usable>().Drop(); // Removes key parts of the object

            
            Debug.Log("DROPPED");

            if (obj != null)
            {
                Debug.Log("CALLING DESTROY");
                NetworkServer.Destroy(obj);
                Debug.Log("DESTROYED");
            }
        }
    }

    [Client]
    public void PickupWeapon(int pickup_id)
    {

        if (!NetworkClient.active) { Debug.LogWarning("[Client] function 'System.Void weaponManager::PickupWeapon(System.Int32)' called when client was not active"); return; }

        CmdPickup(pickup_id);
    }

    [Command]
    void CmdPickup(int pickup_id)
    {
        ServerPickup(pickup_id);
    }

    /// <summary>
    /// Checks slot 0 and then slot 1 for an Unarmed placeholder; the first match has its id
    /// replaced by a new instance of prefabs[pickup_id] and becomes selected. If neither slot is a
    /// placeholder, the selected slot is dropped first and its entry is then replaced.
    /// </summary>
    [Server]
    void ServerPickup(int pickup_id)
    {
        if (GetObjFromId(weapons[0]).TryGetComponent(out Unarmed unarmed))
        {
            Debug.Log("First Slot is EMPTY");
            GameObject instance = Instantiate(prefabs[pickup_id], camera.transform);

            NetworkServer.Spawn(instance);
            weapons[0] = instance.GetComponent<NetworkIdentity>().netId;
            selected = 0;
            SelectWeapon();
        }
        else if (GetObjFromId(weapons[1]).TryGetComponent(out unarmed))
        {
            Debug.Log("Second Slot is EMPTY");
            GameObject instance = Instantiate(prefabs[pickup_id], camera.transform);

            NetworkServer.Spawn(instance);
            weapons[1] = instance.GetComponent<NetworkIdentity>().netId;
            selected = 1;
            SelectWeapon();
        }
        else
        {
            DropWeapon();

            GameObject instance = Instantiate(prefabs[pickup_id], camera.transform);

            NetworkServer.Spawn(instance);
            weapons[selected] = instance.GetComponent<NetworkIdentity>().netId;
        }
    }

    /// <summary>
    /// Damage is applied on the server using the value the client sends.
    /// </summary>
    [Command]
    public void CmdRegisterHit(Shootable s, float weaponDamage)
    {
        s.Damage(weaponDamage);
    }

    [ClientRpc]
    public void RpcRegisterHit(Shootable s) {
        
    }

    /// <summary>
    /// Relays the shot's endpoints so that every client plays the effect.
    /// </summary>
    [Command]
    public void CmdPlayFireEffects(Vector3 startpos, Vector3 endpos)
    {
        RpcPlayFireEffects(startpos, endpos);
    }

    [ClientRpc]
    void RpcPlayFireEffects(Vector3 startpos, Vector3 endpos)
    {
        // Each client uses its own synced copy of selected to find the weapon that plays the
        // effect.
        Usable current = GetObjFromId(weapons[selected]).GetComponent<Usable>();
        Debug.Log(startpos + " " + endpos);
        current.playFireEffects(startpos, endpos);
    }


    /// <summary>
    /// Looks objects up in Mirror's spawned table keyed by net id, which is why every slot stores
    /// an id and not a reference.
    /// </summary>
    public GameObject GetObjFromId(uint id)
    {
        return NetworkIdentity.spawned[id].gameObject;
    }
}
