/*
 * Door trigger: when the player enters, it switches the game to Ready, opens the buff panel and
 * shows only the buff choice that matches this door's name. Each door then removes its own script,
 * so its choice is offered once while the door object stays.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public GameObject BuffPanel;
    public GameObject BuffChoice1;
    public GameObject BuffChoice2;
    public GameObject BuffChoice3;
    private void Start()
    {

        // The Door_1 object clears GameMgr.isRestart in Start; GameMgr.Update reads that flag to
        // force Door1 active.
        if (gameObject.name == "Door_1")
        {
            GameMgr.isRestart = false;
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "Player")
        {
            GameMgr.GameMode = GameMode.Ready;
            BuffPanel.gameObject.SetActive(true);
            if (gameObject.name == "Door_1")
            {
                BuffChoice2.gameObject.SetActive(false);
                BuffChoice3.gameObject.SetActive(false);
                BuffChoice1.gameObject.SetActive(true);
                // Destroy(this) removes only this component, so later player entries no longer
                // trigger the panel.
                Destroy(this);
            }
            if (gameObject.name == "Door_2")
            {
                BuffChoice1.gameObject.SetActive(false);
                BuffChoice3.gameObject.SetActive(false);
                BuffChoice2.gameObject.SetActive(true);
                Destroy(this);
            }
            if (gameObject.name == "Door_3")
            {
                BuffChoice1.gameObject.SetActive(false);
                BuffChoice2.gameObject.SetActive(false);
                BuffChoice3.gameObject.SetActive(true);
                Destroy(this);
            }
        }

    }
}
