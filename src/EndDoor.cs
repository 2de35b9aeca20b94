/*
 * When the player enters, shows the clear panel, sets GameMode to Ready and calls
 * UIMgr.ApplyRecord, once for each entry.
 */
using UnityEngine;

public class EndDoor : MonoBehaviour
{
    public GameObject GameClearPanel;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "Player")
        {
            GameClearPanel.gameObject.SetActive(true);
            GameMgr.GameMode = GameMode.Ready;
            UIMgr.ApplyRecord();
        }
    }
}
