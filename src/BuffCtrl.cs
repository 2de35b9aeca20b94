/*
 * Applies the chosen starting buffs to the player's stats when the confirm button is clicked, then
 * switches the game to action mode and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffCtrl : MonoBehaviour
{
    public Button ConfirmBtn;
    public Toggle Buff1;
    public Toggle Buff2;
    public Toggle Buff3;
    public Toggle Buff4;
    public Toggle Buff5;
    public Toggle Buff6;
    public CombatantGeneric PlayerStats;
    public GameObject StartPanel;

    void Start()
    {
        if (ConfirmBtn != null)
        {
            ConfirmBtn.onClick.AddListener(ConfirmBtnClick);
        }
    }

    private void ConfirmBtnClick()
    {
        // Each checked toggle adds once per click: resistances and armor gain 20, penetrations 30;
        // a missing toggle is skipped.
        if (Buff1 != null && Buff1.isOn)
        {
            PlayerStats.EMRes += 20;
        }

        if (Buff2 != null && Buff2.isOn)
        {
            PlayerStats.BCRes += 20;
        }

        if (Buff3 != null && Buff3.isOn)
        {
            PlayerStats.Armor += 20;
        }

        if (Buff4 != null && Buff4.isOn)
        {
            PlayerStats.ArmorPen += 30;
        }

        if (Buff5 != null && Buff5.isOn)
        {
            PlayerStats.EMPen += 30;
        }

        if (Buff6 != null && Buff6.isOn)
        {
            PlayerStats.BCPen += 30;
        }

        GameMgr.GameMode = GameMode.Action;
        // Boosts add onto current values, so confirming again would stack them.
        gameObject.SetActive(false);
    }
}
