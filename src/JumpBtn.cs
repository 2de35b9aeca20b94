/*
 * Button that drives UIMgr's jump flags: pressing sets ready and charge and clears PlayerJump,
 * while releasing clears both and sets PlayerJump. PlayerJump is therefore true only after
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JumpBtn : Button
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        UIMgr.Instance.PlayerJumpReady = true;
        UIMgr.Instance.PlayerJumpCharge = true;
        UIMgr.Instance.PlayerJump= false;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        UIMgr.Instance.PlayerJumpReady = false;
        UIMgr.Instance.PlayerJumpCharge=false;
        UIMgr.Instance.PlayerJump = true;
    }
}
