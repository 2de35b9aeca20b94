/*
 * Holds UIMgr's horizontal input at 1 while pressed and resets it to 0 on release, which
 * PlayerCtrl reads as moving right.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RightBtn : Button
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        UIMgr.Instance.PlayerHorizontal = 1;
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        UIMgr.Instance.PlayerHorizontal = 0;
    }
}
