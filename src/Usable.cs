/*
 * Base class for held items: hide and show toggle the child named Body, and each action hook by
 * default only logs, so a subclass overrides just the actions it needs.
 */
using UnityEngine;
using Mirror;

public class Usable : NetworkBehaviour
{
    public static Usable Instance { get; private set; }

    void Update()
    {
    }

    public void hide()
    {
        transform.Find("Body").gameObject.SetActive(false);
    }

    public void show()
    {
        transform.Find("Body").gameObject.SetActive(true);
    }

    public virtual void Use()
    {
        Debug.Log(GetType() + " is being used!");
    }

    public virtual void SecondaryUse()
    {
        Debug.Log(GetType() + " secondary use!");
    }

    public virtual void Reload()
    {
        Debug.Log(GetType() + " is Reloading!");
    }

    public virtual GameObject Drop()
    {
        Debug.Log(GetType() + " is being dropped!");
        // The default Drop still returns a new empty object named dropped, so callers get a
        // GameObject back.
        return new GameObject("dropped");
    }

    public virtual void playFireEffects(Vector3 startpos, Vector3 endpos)
    {
        Debug.Log("EFFECTS");
    }

    public virtual string GetAmmoString()
    {
        return "---";
    }
}
