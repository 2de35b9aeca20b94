/*
 * A spinning bomb that, on trigger contact, hides itself, spawns a gas effect under
 * ProjectileParent, loads the player's penetration and bonus stats into that effect, then destroys
 * itself and ends the player's turn. The trigger handler relies on the prefab and parent that
 * Start caches.
 */
using UnityEngine;

public class BombCtrl : MonoBehaviour
{
    private GameObject GasPrefab;
    private GameObject ProjectileParent;

    private void Start()
    {
        GasPrefab = Resources.Load("GasPrefab") as GameObject;
        ProjectileParent = GameObject.Find("ProjectileParent");
    }

    void FixedUpdate()
    {
        transform.rotation *= Quaternion.Euler(0, 0, 5);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        G_Singleton<AudioMgr>.Instance.PlayEffSound("Boom_C_02_8-Bit_11025Hz", 0.3f);
        Destroy(GetComponent<Rigidbody2D>());
        gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
        var gaseffect = Instantiate(GasPrefab, transform.position, Quaternion.identity, ProjectileParent.transform).GetComponent<SkillGeneric>();
        // Penetration goes first: for physical damage it sets Crit, which ApplyAmplifier then
        // multiplies in.
        gaseffect.SendMessage("ApplyPenetration", PlayerCtrl.Instance.PlayerCombatant.ArmorPen, PlayerCtrl.Instance.PlayerCombatant.EMPen, PlayerCtrl.Instance.PlayerCombatant.BCPen, PlayerCtrl.Instance.PlayerCombatant.Crit, SendMessageOptions.RequireReceiver);
        gaseffect.SendMessage("ApplyAmplifier", PlayerCtrl.Instance.PlayerCombatant.PhyBonus, PlayerCtrl.Instance.PlayerCombatant.EMBonus, PlayerCtrl.Instance.PlayerCombatant.BCBonus, PlayerCtrl.Instance.PlayerCombatant.OtherBonus, SendMessageOptions.RequireReceiver);
        Destroy(gameObject);
        // Clearing both flags hands the turn away from the player.
        PlayerCtrl.PlayerTurn = false;
        GameMgr.PlayerAttacked = false;
    }
}
