/*
 * Held-button input: pressing sets UIMgr.PlayerHorizontal to -1 and releasing sets it back to 0,
 * even if another input changed it meanwhile.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LeftBtn : Button
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        UIMgr.Instance.PlayerHorizontal = -1;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        UIMgr.Instance.PlayerHorizontal = 0;
    }
}
