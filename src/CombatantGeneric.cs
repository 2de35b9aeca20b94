/*
 * Holds the stats and life cycle of a combatant, either the object named Player or a monster with
 * a MonsterCtrl. Each frame it clamps HP and removes dead monsters, checks whether it is near the
 * camera view, computes an ordering distance used in turn-based play, and passes its turn flag to
 * its MonsterCtrl. Skill shots entering its trigger become HP loss through SkillGeneric.TakeDmg,
 * using the resistance that matches the damage type, and the amount lost appears as floating text.
 * Touching the player switches the game into turn-based mode.
 */
using UnityEngine;
using TMPro;

public class CombatantGeneric : MonoBehaviour
{
    public float MoveSpeed { get; private set; }

    private int Lv;

    public int MaxHP;

    public int Dmg = 100;
    public int CurHP;
    public int MaxE;
    public int CurE;
    public int Armor;
    public int EMRes;
    public int BCRes;
    public int ArmorPen;
    public int EMPen;
    public int BCPen;

    public int PhyBonus { get; private set; }
    public int Crit { get; private set; }
    public int EMBonus { get; private set; }
    public int BCBonus { get; private set; }
    public int OtherBonus { get; private set; }

    public TMPro.TextMeshProUGUI DmgText;
    public int calcdmg { get; private set; }

    public GameObject UI;
    public CombatantState State;
    /// <summary>
    /// Set in Start from MonsterType: 1 to 4 for Slime, Zombie, Robot and Drone, and left at 0 for
    /// any other type.
    /// </summary>
    public int WhichImage {get; private set;}

    private Camera mainCamera;
    public bool SeenByCamera;

    private GameObject Player;
    /// <summary>
    /// This is an ordering key rather than a plain distance: it adds a turn-based penalty and is
    /// float.MaxValue when the combatant is off screen.
    /// </summary>
    public float DistanceFromPlayer;
    public float DistanceToPlayer;

    private MonsterCtrl MonsterController;

    /// <summary>
    /// Each Awake overwrites this, so it refers to whichever combatant woke last.
    /// </summary>
    public static CombatantGeneric Instance;

    public MonsterType MonsterType;

    public bool MyTurn;

    public GameObject Alarmed;

    public void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Player = GameObject.Find("Player");

        SeenByCamera = false;
        mainCamera = Camera.main;

        // Every combatant begins at full HP and energy.
        CurHP = MaxHP;
        CurE = MaxE;
        State = CombatantState.Alive;

        SkillGeneric[] Atk = GetComponentsInChildren<SkillGeneric>();
        // Only monsters have a MonsterCtrl. Every later use of MonsterController is guarded by the
        // same name check.
        if (name != "Player") { 
            MonsterController = GetComponent<MonsterCtrl>();
        }

        foreach(SkillGeneric atk in Atk)
        {
            atk.SendMessage("ApplyPenetration", ArmorPen, EMPen, BCPen, Crit);
            atk.SendMessage("ApplyAmplifier", PhyBonus, EMBonus, BCBonus, OtherBonus);
        }
        switch (MonsterType)
        {
            default:
                break;

            case MonsterType.Slime:
                WhichImage = 1;
                break;

            case MonsterType.Zombie:
                WhichImage = 2;
                break;

            case MonsterType.Robot:
                WhichImage = 3;
                break;

            case MonsterType.Drone:
                WhichImage = 4;
                break;

        }
    }

    private void Update()
    {
        // DeadAlive runs first; Destroy only takes effect at the end of the frame, so the
        // remaining checks still run once for a monster that has just died.
        DeadAlive();
        IsSeenByCamera();
        MonsterOrder();
        IsItMyTurn();
    }

    private void IsItMyTurn() {
        // MonsterTurn is only set while the player's turn is over; if MyTurn is true during the
        // player's turn, the flag is left as it was.
        if (MyTurn && name != "Player" && !PlayerCtrl.PlayerTurn) {
            MonsterController.MonsterTurn = true;
        }

        if (!MyTurn && name != "Player") {
            MonsterController.MonsterTurn = false;
        }
    }

    private void MonsterOrder() {

        DistanceToPlayer = Vector3.Distance(transform.position, Player.transform.position);

        if (SeenByCamera == true)
        {
            if (GameMgr.GameMode == GameMode.MoveBase)
            {
                DistanceFromPlayer = DistanceToPlayer;
            }
            else if (GameMgr.GameMode == GameMode.TurnBase)
            {
                if (name != "Player")
                {
                    // In TurnBase each counted attack adds 25 to the key, e.g. a monster 3 units
                    // away with TurnBasedAtkCounter 2 gets 3 + 25 × 2 = 53. The player keeps its
                    // previous value in TurnBase.
                    DistanceFromPlayer = DistanceToPlayer + (25 * MonsterController.TurnBasedAtkCounter);
                }
            }
        }
        else { DistanceFromPlayer = float.MaxValue; }
    }
    private void IsSeenByCamera()
    {
        Vector3 monsterViewPos = mainCamera.WorldToViewportPoint(transform.position);

        // Counts as seen when viewport x lies in -0.1..1.1 and y lies in 0.1..1.1, so positions
        // slightly off screen to the left, right or top still count.
        if (monsterViewPos.x < -0.1f || monsterViewPos.x > 1.1f || monsterViewPos.y < 0.1f || monsterViewPos.y > 1.1f)
        {
            SeenByCamera = false;
        }
        else
        {
            SeenByCamera = true;
        }
    }
    private void DeadAlive()
    {
        if (CurHP <= 0)
        {
            // Negative HP from overkill is pinned to 0 before the state flips to Dead.
            CurHP = 0;
            State = CombatantState.Dead;
        }
        // A monster is removed together with its selection button; the player object is only
        // marked Dead and stays in the scene.
        if (State == CombatantState.Dead && name != "Player")
        {
            Destroy(MonsterController.MonsterSelectBtn);
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {

        // In MoveBase any skill shot hits any combatant it touches.
        if (GameMgr.GameMode == GameMode.MoveBase && other.CompareTag("SkillShot"))
        {
            SkillGeneric SkillComp = other.GetComponent<SkillGeneric>();
            float incomingdmg = SkillComp.Dmg;
            int incomingpen = SkillComp.Pen;
            DmgType incomingDmgType = SkillComp.DmgType;
            CCType CCType = SkillComp.CCType;
            float CCDuration = SkillComp.CCDuration;
            float CCIntensity = SkillComp.CCIntensity;
            int presentHP = CurHP;
            // Each damage type is weighed against its own resistance stat together with the
            // skill's penetration; true damage passes 0 for both.
            switch (incomingDmgType)
            {
                case DmgType.True:
                    SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, 0, 0);
                    break;
                case DmgType.Phy:
                    SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, Armor, incomingpen);
                    break;
                case DmgType.EM:
                    SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, EMRes, incomingpen);
                    break;
                case DmgType.BC:
                    SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, BCRes, incomingpen);
                    break;
            }
            // The damage shown is the HP actually lost, e.g. 500 before and 380 after shows 120; a
            // damage type outside the four cases leaves HP unchanged and shows 0.
            calcdmg = presentHP - CurHP;
            DmgDisplay(calcdmg, incomingDmgType);
        }

        if(GameMgr.GameMode == GameMode.TurnBase)
        {
            // In TurnBase a combatant on layer 6 is hit by any skill shot, whether or not it is
            // selected.
            if (other.CompareTag("SkillShot") && gameObject.layer == 6)
            {
                SkillGeneric SkillComp = other.GetComponent<SkillGeneric>();
                float incomingdmg = SkillComp.Dmg;
                int incomingpen = SkillComp.Pen;
                DmgType incomingDmgType = SkillComp.DmgType;
                CCType CCType = SkillComp.CCType;
                float CCDuration = SkillComp.CCDuration;
                float CCIntensity = SkillComp.CCIntensity;
                int presentHP = CurHP;
                switch (incomingDmgType)
                {
                    case DmgType.True:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, 0, 0);
                        break;
                    case DmgType.Phy:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, Armor, incomingpen);
                        break;
                    case DmgType.EM:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, EMRes, incomingpen);
                        break;
                    case DmgType.BC:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, BCRes, incomingpen);
                        break;
                }
                calcdmg = presentHP - CurHP;
                DmgDisplay(calcdmg, incomingDmgType);
            }

            else if ((other.CompareTag("SkillShot") && CompareTag("SelectedMonster")) || other.gameObject.name == "GasPrefab(Clone)" || other.gameObject.name == "ElecticuteTrigger") // guard clause against wrong taget damage
            {
                // Other combatants take damage only when they carry the SelectedMonster tag, or
                // when the touching object is the gas clone or ElecticuteTrigger, which bypass the
                // selection check.
                SkillGeneric SkillComp = other.GetComponent<SkillGeneric>();
                float incomingdmg = SkillComp.Dmg;
                int incomingpen = SkillComp.Pen;
                DmgType incomingDmgType = SkillComp.DmgType;
                CCType CCType = SkillComp.CCType;
                float CCDuration = SkillComp.CCDuration;
                float CCIntensity = SkillComp.CCIntensity;
                int presentHP = CurHP;
                switch (incomingDmgType)
                {
                    case DmgType.True:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, 0, 0);
                        break;
                    case DmgType.Phy:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, Armor, incomingpen);
                        break;
                    case DmgType.EM:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, EMRes, incomingpen);
                        break;
                    case DmgType.BC:
                        SkillGeneric.TakeDmg(ref CurHP, incomingdmg, incomingDmgType, CCType, CCDuration, CCIntensity, BCRes, incomingpen);
                        break;
                }
                calcdmg = presentHP - CurHP;
                DmgDisplay(calcdmg, incomingDmgType);
            }
        }

        // Touching the object named Player starts turn-based play for everyone and spawns an
        // Alarmed marker under every monster; each marker removes itself after half a second.
        if (other.name == "Player") { 
            GameMgr.GameMode = GameMode.TurnBase;
            var monsters = FindObjectsOfType<MonsterCtrl>();
            foreach (MonsterCtrl monster in monsters) {
                Instantiate(Alarmed, monster.transform);
            }
        }
    }

    private void DmgDisplay(int calcdmg, DmgType dmgType)
    {
        // The copy is parented to the UI object and placed 0.3 units above the combatant, then
        // handed to DamageText for movement and fading.
        var ClonedDmgText = Instantiate(DmgText.gameObject, transform.position + new Vector3(0, 0.3f, 0), Quaternion.identity, UI.transform).GetComponent<TextMeshProUGUI>();
        ClonedDmgText.text = calcdmg.ToString();

        // The text color encodes the damage type: black for true or unknown, white for physical,
        // blue for EM, green for BC.
        switch (dmgType)
        {
            case DmgType.True:
                ClonedDmgText.color = Color.black;
                break;
            case DmgType.Phy:
                ClonedDmgText.color = Color.white;
                break;
            case DmgType.EM:
                ClonedDmgText.color = Color.blue;
                break;
            case DmgType.BC:
                ClonedDmgText.color = Color.green;
                break;
            default:
                ClonedDmgText.color = Color.black;
                break;

        }

        DamageText.Instance.MoveAndFade(ClonedDmgText);
    }
}
