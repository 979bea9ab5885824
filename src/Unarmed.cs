/*
 * Empty-handed slot that only logs. Its members are declared virtual rather than override, so a
 * call through a Usable reference runs Usable's versions instead of these.
 */
using UnityEngine;

public class Unarmed : Usable
{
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

    public virtual void Drop()
    {
        Debug.Log(GetType() + " is being dropped!");
    }

    public virtual string GetAmmoString()
    {
        return "---";
    }
}
