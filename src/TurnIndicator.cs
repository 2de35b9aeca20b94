/*
 * Shows a turn marker only in turn-based mode and moves it between two camera-relative spots
 * according to whose turn it is. Start stores the scene position as the player spot and one unit
 * lower as the monster spot.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnIndicator : MonoBehaviour
{
    private static Vector3 PlayerTurnPosition;
    private static Vector3 MonsterTurnPosition;
    public Transform Camera;
    public Image TurnImage;
    private Color originalcolor;
    // Start is called before the first frame update
    void Start()
    {
        originalcolor = TurnImage.color;
        PlayerTurnPosition = transform.position;
        MonsterTurnPosition = PlayerTurnPosition + new Vector3(0, -1, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameMgr.GameMode == GameMode.Action)
        {
            TurnImage.color = Color.clear;
        }
        else if (GameMgr.GameMode == GameMode.TurnBase)
        {
            TurnImage.color = originalcolor;
            if (PlayerCtrl.PlayerTurn)
            {
                // With a start position (2,4,0) and the camera at (10,0,-10), this gives
                // (12,4,-10).
                transform.position = PlayerTurnPosition + Camera.position;
            }
            else
            {
                transform.position = MonsterTurnPosition + Camera.position;
            }
        }
    }
}
