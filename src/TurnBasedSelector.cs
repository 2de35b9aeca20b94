/*
 * Marks one monster as the current target: it tags the object SelectedMonster and attaches a
 * SelectAim marker, drops itself when the combatant leaves the camera view, and restores the
 * Combatant tag when removed. While in turn-based mode, a layer-8 object entering its trigger ends
 * the player's turn.
 */
using UnityEngine;

public class TurnBasedSelector : MonoBehaviour
{
    public static TurnBasedSelector SingleInstance;
    private SpriteRenderer _spriteRenderer;
    private Color originalcolor;
    public GameObject AimSelect;

    public void Awake()
    {
        //単体であることを確実にする
        if (SingleInstance == null)
        {
            SingleInstance = this;
        }
        else
        {
            // A newer selector replaces the old one, whose immediate destruction restores that
            // object's tag.
            TurnBasedSelector temp = SingleInstance;
            SingleInstance = this;
            DestroyImmediate(temp);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.tag = "SelectedMonster";
        AimSelect = Resources.Load<GameObject>("SelectAim");
        Instantiate(AimSelect, transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GetComponent<CombatantGeneric>().SeenByCamera)
        {
            Destroy(this);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (GameMgr.GameMode == GameMode.TurnBase && other.gameObject.layer == 8)
        {
            PlayerCtrl.PlayerTurn = false;
            GameMgr.PlayerAttacked = false;
        }
    }

    private void OnDestroy()
    {
        this.gameObject.tag = "Combatant";
    }
}
