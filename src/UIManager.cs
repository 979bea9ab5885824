/*
 * On the owning client, refreshes the health and ammo text each frame from the player's Shootable
 * and current weapon, and shows the pickup prompt when asked.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class UIManager : NetworkBehaviour
{
    private Text healthUI;
    private Text ammoUI;
    private Text pickupUI;
    private Shootable playerHealth;
    private weaponManager weaponScript;
    // Start is called before the first frame update
    void Start()
    {
        // Destroy takes effect only at frame end, so the lookups below still run on non-owners for
        // that frame.
        if (!hasAuthority) { Destroy(this); }
        healthUI = GameObject.Find("Canvas").transform.Find("Health").GetComponent<Text>();
        ammoUI = GameObject.Find("Canvas").transform.Find("AmmoCount").GetComponent<Text>();
        pickupUI = GameObject.Find("Canvas").transform.Find("PickupText").GetComponent<Text>();
        playerHealth = this.GetComponent<Shootable>();
        weaponScript = gameObject.GetComponent<weaponManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasAuthority)
            return;

        // The prompt is hidden every frame and stays visible only while a Pickup keeps calling
        // ShowPickupPrompt.
        pickupUI.enabled = false;

        healthUI.text = playerHealth.GetHealth().ToString();
        // GetObjFromId resolves weapons[selected] to the held weapon, whose Usable supplies the
        // ammo text.
        ammoUI.text = weaponScript.GetObjFromId(weaponScript.weapons[weaponScript.selected]).GetComponent<Usable>().GetAmmoString();
    }

    public void ShowPickupPrompt(string name)
    {
        pickupUI.text = "PRESS F TO PICKUP " + name;
        pickupUI.enabled = true;
    }
}
