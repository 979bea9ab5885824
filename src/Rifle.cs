/*
 * Hitscan weapon with a default clip of 15 rounds. Each Use call that passes the fireRate, ammo
 * and reload checks spends a round and raycasts from the parent camera. Rather than drawing the
 * shot itself, Use sends the barrel start and the hit or miss end point through the grandparent's
 * weaponManager, and playFireEffects draws the sound, line and flash for any given points. Hits on
 * a Shootable go to the server the same way, while the hit sound and marker show locally. Reload
 * and the ammo string work as in Pistol, and Drop throws harder.
 */
using System.Collections;
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class Rifle : Usable
{
    public float fireRate = 0.25f;

    public float weaponRange = 50f;

    public float weaponDamage = 15f;

    public Image hitmarker;

    private float nextFire;

    public AudioClip hitMarkerEffect;

    public AudioClip fireSoundEffect;

    public AudioClip reloadingSoundEffect;

    private LineRenderer laserLine;

    private WaitForSeconds shotDuration = new WaitForSeconds(0.05f);

    private Transform barrelEnd;

    private Light muzzleFlash;

    private Transform camera;

    private bool isReloading;
    public int clipSize = 15;
    private int clipCount;

    private weaponManager wm;
    public GameObject pickupPrefab;

    void Start()
    {
        // The grandparent supplies weaponManager and the parent is the camera used as the ray
        // origin.
        wm = transform.parent.transform.parent.GetComponent<weaponManager>();
        laserLine = GetComponent<LineRenderer>();
        barrelEnd = transform.Find("Exit");
        muzzleFlash = transform.Find("Flash").GetComponent<Light>();

        camera = this.transform.parent;
        hitmarker = GameObject.Find("Canvas").transform.Find("HitMarker").GetComponent<Image>();
        // clipCount is filled from clipSize here, so a value set in the Inspector for clipSize
        // applies from Start on.
        clipCount = clipSize;
    }

    void OnDestroy()
    {
    }

    public override void Use()
    {

        // Unlike Pistol.Use, this has no button check, so repeated calls fire whenever Time.time
        // has passed nextFire. With fireRate 0.25 that gives at most four shots per second.
        if (Time.time > nextFire  && clipCount > 0 && !isReloading)
        {
            clipCount -= 1;
            nextFire = Time.time + fireRate;

            Vector3 rayOrigin = barrelEnd.position;
            RaycastHit hit;
            // pass into the command vector3 start and end
            if (Physics.Raycast(camera.transform.position, camera.transform.forward, out hit, weaponRange))
            {
                // The effect end points are sent before damage is registered. A hit ends the line
                // at hit.point, and a miss ends it weaponRange units along the weapon's forward.
                wm.CmdPlayFireEffects(rayOrigin, hit.point);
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
                wm.CmdPlayFireEffects(rayOrigin, rayOrigin + (transform.forward * weaponRange));
            }
            
        }

        else if (clipCount == 0 && !isReloading)
        {
            // Trying to fire with an empty clip starts the reload, and isReloading then blocks
            // firing until the coroutine refills the clip.
            isReloading = true;
            StartCoroutine(PlayReloadSound());
        }
    }

    /// <summary>
    /// Use does not call this. It draws a shot between any two points, playing the fire sound and
    /// briefly enabling the line and the flash.
    /// </summary>
    public override void playFireEffects(Vector3 startpos, Vector3 endpos) {

            PlayFireSound();
            laserLine.SetPosition(0, startpos);
            laserLine.SetPosition(1, endpos);
            StartCoroutine(ShotEffect());
            StartCoroutine(FlashEffect());
    }

    public override void Reload()
    {
        // Reload is ignored when the clip is full or a reload is already running.
        if (clipCount != clipSize && !isReloading)
        {
            isReloading = true;
            StartCoroutine(PlayReloadSound());
        }
    }

    public override GameObject Drop()
    {
        GameObject newObj = Instantiate(pickupPrefab, transform.position + transform.forward, transform.rotation * Quaternion.Euler(Vector3.up * 160) * Quaternion.Euler(Vector3.forward * 20));
        NetworkServer.Spawn(newObj);

        Rigidbody body = newObj.transform.GetChild(0).GetComponent<Rigidbody>();

        // The rifle is thrown with twice the pistol's force of 750 and with more spin.
        body.AddForce(transform.forward * 1500);
        body.AddTorque(transform.up * -280);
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

        // Reload time equals the reload sound's length, and clipCount and isReloading change only
        // after it.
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

        return (clipCount.ToString() + "/" + clipSize.ToString());
    }
}
