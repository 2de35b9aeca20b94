/*
 * Keeps one aiming sprite alive, with the newest instance replacing any older one. The sprite is
 * hidden by clearing its color whenever it is not the player's turn or the game is in MoveBase
 * mode.
 */
using UnityEngine;

public class AimeSelect : MonoBehaviour
{
    public static AimeSelect SingleInstance;
    private static SpriteRenderer Aimer;
    private static Color originalcolor;
    public void Awake()
    {
        if (SingleInstance == null) {
            SingleInstance = this;
        }
        else {
            var oldSelected = SingleInstance;
            SingleInstance = this;
            // The older instance's whole game object is removed at once, leaving this one as the
            // only instance.
            DestroyImmediate(oldSelected.gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = Vector3.one;
        Aimer = GetComponent<SpriteRenderer>();
        originalcolor = Aimer.color;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = Vector3.one;
        if (PlayerCtrl.PlayerTurn == false || GameMgr.GameMode == GameMode.MoveBase)
        {
            Aimer.color = Color.clear;
        }
        else {
            Aimer.color = originalcolor;
        }

    }
}
