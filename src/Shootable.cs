/*
 * Networked health for players and other targets, held in a SyncVar that the server changes. The
 * owning client turns hazard contact into damage and, after 3 seconds without a hit, into
 * regeneration, and sends both to the server as commands. The server's RpcHitTimer resets that
 * client's regen delay. At zero health a player moves to a random child of Spawns, and any other
 * object is destroyed on the network.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class Shootable : NetworkBehaviour
{
    [SyncVar]
    public float health = 100;
    public GameObject player;
    private Text textUI;
    List<Transform> spawns;
    private float lastDmg;

    private void Start()
    {
        spawns = new List<Transform>();
        foreach (Transform child in GameObject.Find("Spawns").transform)
        {
            spawns.Add(child);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (!hasAuthority)
            return;

        if (hit.gameObject.tag == "Hazard")
        {
            // Damage scales with frame time, giving about 50 health per second of contact.
            float toDmg = 50f * Time.deltaTime;
            Damage(toDmg);
        }
    }

    void Update()
    {
        if (!hasAuthority)
            return;

        // Example: after a hit at Time.time 20, regeneration starts once Time.time passes 23 and
        // restores 25 health per second.
        if (Time.time - lastDmg > 3)
        {
            float heal = 25f * Time.deltaTime;
            Heal(heal);
        }
            
    }

    public void Damage(float dmg)
    {
        if (isServer) // server already has authority to update health
        {
            health = health - dmg;
            RpcHitTimer();

            if (health <= 0)
            {
                if (gameObject.tag == "Player")
                {
                    Debug.Log("RESPAWN");
                    Respawn();
                }
                else
                {
                    Debug.Log("DESTROY");
                    NetworkServer.Destroy(gameObject);
                }
                    
            }
                
        }
        else // don't have authority, ask server to sort it
        {
            CmdDamage(dmg);
        }
    }

    [Command]
    public void CmdDamage(float dmg)
    {
        // The negated test also rejects NaN, so only finite positive amounts reach health.
        if (!(dmg > 0f) || float.IsInfinity(dmg))
            return;

        health = health - dmg;
        RpcHitTimer();

        if (health <= 0)
        {
            if (gameObject.tag == "Player")
            {
                Debug.Log("RESPAWN");
                Respawn();
            }
            else
            {
                Debug.Log("DESTROY");
                NetworkServer.Destroy(gameObject);
            }

        }

    }

    [ClientRpc]
    public void RpcHitTimer() {
        if (!hasAuthority)
            return;

        lastDmg = Time.time;
    }

    // HEAL
    public void Heal(float hp)
    {
        CmdHeal(hp);
    }

    [Command]
    public void CmdHeal(float hp)
    {
        if (!(hp > 0f) || float.IsInfinity(hp))
            return;

        if (health < 100)
        {
            health = health + hp;

            // Example: 95 plus 10 gives 105, which is clamped back to 100.
            if (health > 100)
                health = 100;
        }
            
    }

    [ClientRpc]
    void RpcRespawn(int index) {
        // Each peer indexes its own spawns list, built in child order. The server's index
        // therefore names the same point only if every peer's Spawns hierarchy matches.
        Vector3 spawnPoint = spawns[index].position;
        Quaternion spawnRotation = spawns[index].rotation;

        // The object is disabled while its transform is set, so the CharacterController implied by
        // OnControllerColliderHit does not restore the old position.
        gameObject.SetActive(false);

        transform.position = spawnPoint + new Vector3(0, 2, 0);
        transform.rotation = spawnRotation;

        gameObject.SetActive(true);

        // reset player stats
        lastDmg = 0f;
        health = 100f;
    }

    // RESPAWN
    [Server]
    public void Respawn()
    {
        // The integer overload of Random.Range excludes the maximum, so index stays within 0 to
        // spawns.Count - 1.
        int index = Random.Range(0, spawns.Count);
        health = 100f;

        RpcRespawn(index);

        
    }

    public float GetHealth()
    {
        return health;
    }
}
