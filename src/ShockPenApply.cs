/*
 * On spawn copies the player's EMPen into this skill's Pen; PlayerCtrl.PlayerStats must already be
 * set.
 */
using UnityEngine;

public class ShockPenApply : MonoBehaviour
{
    SkillGeneric ThisSkillShot;
    void Awake()
    {
        ThisSkillShot = gameObject.GetComponent<SkillGeneric>();
        ThisSkillShot.Pen = PlayerCtrl.PlayerStats.EMPen;
    }
}
