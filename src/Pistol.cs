/*
 * Semi-automatic hitscan weapon that fires one shot per click, spends a round and raycasts from
 * the parent camera. The shot is limited by fireRate, and the laser, flash and sounds play locally
 * through short coroutines. Hits on a Shootable go to the server through the grandparent's
 * weaponManager. An empty clip or a Reload call starts a reload that lasts as long as the reload
 * sound, after which the clip refills. Drop spawns a networked pickup and throws it forward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class Pistol : Usable
{
    public float fireRate = 0.25f;

    public float weaponRange = 50f;

    public float weaponDamage = 15f;

    public Image hitmarker;

    private float nextFire;

    private LineRenderer laserLine;

    private Transform barrelEnd;

    private Light muzzleFlash;

    public AudioClip hitMarkerEffect;

    public AudioClip fireSoundEffect;

    public AudioClip reloadingSoundEffect;

    private WaitForSeconds shotDuration = new WaitForSeconds(0.05f);

    // pistol clip variables
    private int clipSize = 7;

    private int clipCount;

    private bool isReloading;

    private Transform camera;

    public GameObject pickupPrefab;

    private weaponManager wm;

    void Start()
    {
        
        // The hierarchy is taken as player, then camera, then weapon: the grandparent holds
        // weaponManager and the parent serves as the camera.
        wm = transform.parent.transform.parent.GetComponent<weaponManager>();
        laserLine = GetComponent<LineRenderer>();
        barrelEnd = transform.Find("Exit");
        muzzleFlash = transform.Find("Flash").GetComponent<Light>();
        camera = this.transform.parent;
        hitmarker = GameObject.Find("Canvas").transform.Find("HitMarker").GetComponent<Image>();
        clipCount = clipSize;
    }

    public override void Use()
    {
        // A shot fires only on the frame the left button goes down, so holding the button gives
        // one shot.
        if (Input.GetMouseButtonDown(0) == false)
            return;

        // player is authority
        // run the shooting player side
        if (Time.time > nextFire && clipCount > 0 && !isReloading)
        {
            clipCount--;
            // Example: a shot at Time.time 10.0 with fireRate 0.25 blocks further shots until
            // Time.time passes 10.25.
            nextFire = Time.time + fireRate;
            PlayFireSound();
            StartCoroutine(ShotEffect());
            StartCoroutine(FlashEffect());

            Vector3 rayOrigin = barrelEnd.position;
            // The ray starts at the camera but the line starts at the barrel, so the line runs
            // from the barrel to wherever the camera ray struck.
            laserLine.SetPosition(0, barrelEnd.position);

            RaycastHit hit;

            // Casts a ray from the camera, if it hits the laser is drawn to the collision point
            if (Physics.Raycast(camera.transform.position, camera.transform.forward, out hit, weaponRange))
            {
                laserLine.SetPosition(1, hit.point);
                Shootable s = hit.collider.gameObject.GetComponent<Shootable>();
                if (s)
                {
                    wm.CmdRegisterHit(s, weaponDamage);
                    PlayHitSound();
                    StartCoroutine(HitMarker());
                }
            }

            else
            {
                // On a miss the line ends weaponRange units along the weapon's own forward, not
                // along the camera ray.
                laserLine.SetPosition(1, rayOrigin + (transform.forward * weaponRange));
            }

        }

        else if (clipCount == 0 && !isReloading)
        {
            // Clicking with an empty clip starts the reload instead of firing, and isReloading
            // then blocks both firing and a second reload until the coroutine ends.
            isReloading = true;
            StartCoroutine(PlayReloadSound());
        }
    }

    public override void Reload()
    {
        // Reload is ignored when the clip is already full or a reload is already running.
        if (clipCount != clipSize && !isReloading)
        {
            isReloading = true;
            StartCoroutine(PlayReloadSound());
        }
    }
    public override GameObject Drop()
    {
        // The pickup appears one unit in front of the weapon, turned by fixed yaw and roll
        // offsets. It is spawned on the network before its first child's Rigidbody is pushed and
        // spun.
        GameObject newObj = Instantiate(pickupPrefab, transform.position + transform.forward, transform.rotation * Quaternion.Euler(Vector3.up * 160) * Quaternion.Euler(Vector3.forward * 20));
        NetworkServer.Spawn(newObj);

        Rigidbody body = newObj.transform.GetChild(0).GetComponent<Rigidbody>();

        body.AddForce(transform.forward * 750);
        body.AddTorque(transform.up * -90);
        return newObj;
    }

    private IEnumerator PlayReloadSound()
    {
        GameObject source = new GameObject("TempAudio");
        source.transform.position = camera.transform.position;
        AudioSource src = source.AddComponent<AudioSource>();
        src.clip = reloadingSoundEffect;
        src.volume = 0.25f;
        src.priority = 10;
        src.Play();
        Destroy(source, reloadingSoundEffect.length);

        // The clip refills only after the reload sound's full length has passed, so that sound's
        // length is the reload time.
        yield return new WaitForSeconds(reloadingSoundEffect.length);
        clipCount = clipSize;
        isReloading = false;
        
    }

    private void PlayFireSound()
    {
        GameObject source = new GameObject("TempAudio");
        source.transform.position = camera.transform.position;
        AudioSource src = source.AddComponent<AudioSource>();
        src.clip = fireSoundEffect;
        src.volume = 0.25f;
        src.priority = 10;
        src.Play();
        Destroy(source, fireSoundEffect.length);
    }

    private void PlayHitSound()
    {
        GameObject source = new GameObject("TempAudio");
        source.transform.position = camera.transform.position;
        AudioSource src = source.AddComponent<AudioSource>();
        src.clip = hitMarkerEffect;
        src.volume = 1;
        src.priority = 10;
        src.Play();
        Destroy(source, hitMarkerEffect.length);
    }

    private IEnumerator HitMarker()
    {
        hitmarker.enabled = true;
        yield return new WaitForSeconds(0.05f);

        hitmarker.enabled = false;
    }

    private IEnumerator FlashEffect()
    {
        muzzleFlash.enabled = true;
        yield return new WaitForSeconds(0.025f);

        muzzleFlash.enabled = false;
    }

    private IEnumerator ShotEffect()
    {
        laserLine.enabled = true;
        yield return shotDuration;

        laserLine.enabled = false;
    }

    public override string GetAmmoString()
    {

        if (isReloading)
            return "---";

        // Example: after two shots from a full clip this returns "5/7".
        return (clipCount.ToString() + "/" + clipSize.ToString());
    }
}
