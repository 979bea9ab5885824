/*
 * Each client scans a 5-unit sphere around the item's first child for the locally controlled
 * player. When it finds that player, it shows the player's pickup prompt with pickup_id, and on
 * the F button it asks that player's weaponManager to pick the weapon up.
 */
using UnityEngine;
using Mirror;

// this script must be on all things the player can pick up
public class Pickup : NetworkBehaviour
{
    private GameObject body;
    public int pickup_id = 0;
    private float pickupRange = 5f;
    private GameObject toOwn;

    private void Start()
    {
        body = this.transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isClient)
            return;

        Collider[] cols = Physics.OverlapSphere(body.transform.position, pickupRange);
        foreach (Collider col in cols)
        {
            // The hasAuthority check on weaponManager singles out the local player, so other
            // players in range never see the prompt or trigger a pickup.
            if (col.gameObject.tag == "Player" && col.GetComponent<weaponManager>().hasAuthority)
            {
                if (col.gameObject.GetComponent<UIManager>())
                    col.gameObject.GetComponent<UIManager>().ShowPickupPrompt(pickup_id.ToString());

                if (Input.GetButtonDown("F"))
                {
                    Debug.Log("ATTEMPTING PICKUP");
                    col.GetComponent<weaponManager>().PickupWeapon(pickup_id);
                }
            }
            
        }
    }
}
