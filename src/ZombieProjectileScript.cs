/*
 * Spawns a ZombieClaw as a child of any Combatant-tagged collider that enters the trigger.
 */
using UnityEngine;

public class ZombieProjectileScript : MonoBehaviour
{
    public GameObject ZombieClaw;
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Combatant"))
        {
            Instantiate(ZombieClaw, other.transform);
        }
    }
}
