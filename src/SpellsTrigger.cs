/*
 * Relays calls to CastSpell on the matching spell component of the parent object, which must have
 * that component.
 */
using UnityEngine;

public class SpellsTrigger : MonoBehaviour
{
    public void FireTrigger()
    {
        transform.parent.GetComponent<FireSpell>().CastSpell();
    }

    public void IceTrigger()
    {
        transform.parent.GetComponent<FreezeSpell>().CastSpell();
    }

    public void PoisonTrigger()
    {
        transform.parent.GetComponent<PoisonSpell>().CastSpell();
    }
}
