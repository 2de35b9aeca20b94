/*
 * Controls the player in two modes chosen by GameMgr.GameMode. In RealTime, movement and jump
 * input come from UIMgr and move the body directly. In TurnBase, the player faces the selected
 * TurnBasedSelector and can fire once per turn, gated by PlayerTurn and GameMgr.PlayerAttacked.
 * Jump charge values, Grounded, the rigidbody and the animator are static so the static jump
 * methods can reach them, and they are filled in Start. Every frame Update redraws the stat bars
 * and texts and switches the game to Ready once HP reaches zero.
 */
using UnityEngine;
using G_Util;
using UnityEngine.UI;

public class PlayerCtrl : MonoBehaviour
{
    public Image PlayerHPBar;
    public Image PlayerEBar;
    public Text DmgTxt;
    public Text HPTxt;
    public Text ArmorTxt;
    public Text EMResTxt;
    public Text BCResTxt;
    public Text ArmorPenTxt;
    public Text EMPenTxt;
    public Text BCPenTxt;
    /// <summary>
    /// Same component as PlayerStats; both are fetched in Start.
    /// </summary>
    public CombatantGeneric PlayerCombatant;

    public GameObject BulletPrefab;
    public GameObject CBRNPrebab;
    public Transform BulletPosition;
    /// <summary>
    /// Static so JumpDirectionCharge and Jump can use it; assigned in Start, so those methods need
    /// Start to have run.
    /// </summary>
    static Rigidbody2D playerrigidbody;
    public static bool PlayerTurn;
    public static JumpState jumpstate;
    public static bool Grounded;
    /// <summary>
    /// Jump charge state: JumpIntensity rests at 500 and is raised toward 1500, and JumpDirection
    /// carries the horizontal force of whichever side is charging, capped at ±500.
    /// </summary>
    public static float MoveSpeed = 10f;
    public static float JumpIntensity = 500f;
    public static float JumpDirectionRight = 0f;
    public static float JumpDirectionLeft = 0f;
    public static float JumpDirection = 0f;
    public static Animator playeranimator;
    public static CombatantGeneric PlayerStats;

    public static PlayerCtrl Instance;
    TurnBasedSelector SelectedMonster;
    public GameObject PlayerDiedPanel;

    /// <summary>
    /// Scratch position reused by LimitMove; HalfSize stays at zero in this class, so the clamp
    /// bounds are the screen edges themselves.
    /// </summary>
    private Vector3 m_CacCurPos = Vector3.zero;
    private Vector3 HalfSize = Vector3.zero;

    /// <summary>
    /// Each new instance overwrites Instance; there is no duplicate check.
    /// </summary>
    public void Awake(){
        Instance = this;
    }
    void Start()
    {
        PlayerStats = GetComponent<CombatantGeneric>();
        PlayerTurn = true;
        playerrigidbody = GetComponent<Rigidbody2D>();
        playeranimator = GetComponent<Animator>();
        PlayerCombatant = GetComponent<CombatantGeneric>();
        Grounded = true;
        // Puts the muzzle one unit to the right, matching the default right-facing scale.
        BulletPosition.position = transform.position + new Vector3(1, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if(GameMgr.GameMode == GameMode.RealTime){
            playeranimator.enabled = true;
            PlayerMoveJumpCtrl();
        }
        else if(GameMgr.GameMode == GameMode.TurnBase){
            // Looked up every frame; BulletSkill and CBRNSkill use the value cached here, so their
            // target is the one seen in the last Update.
            SelectedMonster = FindObjectOfType<TurnBasedSelector>();
            if(SelectedMonster != null){
                // Scale x of -3 faces left when the monster is at or left of the player, and +3
                // faces right.
                if((SelectedMonster.transform.position.x - transform.position.x) <= 0){
                    transform.localScale = new Vector3(-3, 3, 1);
                }else{
                    transform.localScale = new Vector3(3, 3, 1);
                }
            }
            playeranimator.SetBool("IsRunning", false);
        }
        PlayerStatUpdate();
        // Checked in every mode; setting Ready stops both movement branches on later frames.
        if(PlayerStats.CurHP <= 0){
            GameMgr.GameMode = GameMode.Ready;
            PlayerDiedPanel.gameObject.SetActive(true);
            playeranimator.SetBool("IsDead",true);
        }
    }
    public void BulletSkill(){
        G_Singleton<AudioMgr>.Instance.PlayEffSound("gun", 0.3f);
        if(GameMgr.GameMode == GameMode.RealTime){
            // The z rotation is 90 - 30 * scale.x: with scale x at 3 it is 0 degrees, with -3 it
            // is 180, matching the facing side.
            GameObject bullet = Instantiate(BulletPrefab, BulletPosition.position, Quaternion.Euler(0, 0, 90f-30f*transform.localScale.x));
            SkillGeneric skill = bullet.GetComponent<SkillGeneric>();
            Rigidbody2D skillbody = bullet.GetComponent<Rigidbody2D>();
            // With BulletPosition one unit to the side, this gives 20 units per second along the
            // facing direction.
            skillbody.velocity = 20f * (BulletPosition.position - transform.position);
            skill.SendMessage("ApplyPenetration", PlayerCombatant.ArmorPen, PlayerCombatant.EMPen, PlayerCombatant.BCPen, PlayerCombatant.Crit);
            skill.SendMessage("ApplyAmplifier", PlayerCombatant.PhyBonus, PlayerCombatant.EMBonus, PlayerCombatant.BCBonus, PlayerCombatant.OtherBonus);
        }
        else if(GameMgr.GameMode == GameMode.TurnBase){
            if(PlayerTurn){
                // One shot per turn: PlayerAttacked is set once a projectile is launched and has
                // to be cleared elsewhere before the next shot.
                if(SelectedMonster != null && GameMgr.PlayerAttacked == false){
                    GameObject bullet = Instantiate(BulletPrefab, BulletPosition.position, Quaternion.Euler(0, 0, 90f-30f*transform.localScale.x));
                    SkillGeneric skill = bullet.GetComponent<SkillGeneric>();
                    Rigidbody2D skillbody = bullet.GetComponent<Rigidbody2D>();
                    // Normalizing gives a fixed speed of 20 toward the target whatever the
                    // distance; the sprite is then turned with Atan2 to point along that line.
                    skillbody.velocity = 20f * (SelectedMonster.transform.position - BulletPosition.position).normalized;
                    Vector3 dir = SelectedMonster.transform.position - bullet.transform.position;
                    float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                    bullet.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    GameMgr.PlayerAttacked = true;
                    skill.SendMessage("ApplyPenetration", PlayerCombatant.ArmorPen, PlayerCombatant.EMPen, PlayerCombatant.BCPen, PlayerCombatant.Crit);
                    skill.SendMessage("ApplyAmplifier", PlayerCombatant.PhyBonus, PlayerCombatant.EMBonus, PlayerCombatant.BCBonus, PlayerCombatant.OtherBonus);
                }
                else{
                    Debug.Log("No Monster Selected");
                }
            }
            else{
                Debug.Log("Not Player's Turn");
            }
        } 
    }
    public void ShockSkill(){
        // The trigger flag is set in every mode; only in turn-based mode does this also hand the
        // turn away.
        ElectricuteTrigger.PlayerTriggered = true;
        G_Singleton<AudioMgr>.Instance.PlayEffSound("Zap_C_04", 0.3f);
        if(PlayerTurn && GameMgr.GameMode == GameMode.TurnBase){
            PlayerTurn = false;
        }
    }
    
    public void CBRNSkill() {
        if(GameMgr.GameMode == GameMode.RealTime) {
            Instantiate(CBRNPrebab, BulletPosition.position, Quaternion.Euler(0, 0, 90f-30f*transform.localScale.x));
        }
        else if(GameMgr.GameMode == GameMode.TurnBase) {
            if(PlayerTurn) {
                if(SelectedMonster != null && GameMgr.PlayerAttacked == false) {
                    GameObject cbrn = Instantiate(CBRNPrebab, BulletPosition.position, Quaternion.Euler(0, 0, 90f-30f*transform.localScale.x));
                    Rigidbody2D cbrnbody = cbrn.GetComponent<Rigidbody2D>();
                    // Kinematic, so it moves in a straight line at the set velocity with no
                    // gravity or forces.
                    cbrnbody.bodyType = RigidbodyType2D.Kinematic;
                    cbrnbody.velocity = 20f * (SelectedMonster.transform.position - BulletPosition.position).normalized;
                    Vector3 dir = SelectedMonster.transform.position - cbrn.transform.position;
                    float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                    cbrn.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    GameMgr.PlayerAttacked = true;
                }
            }
            else{
                Debug.Log("Not Player's Turn");
            }
        }
    }
    private void PlayerStatUpdate(){
        // The float cast keeps the ratio fractional, e.g. 30 of 120 HP fills a quarter of the bar.
        PlayerHPBar.fillAmount = (float)PlayerStats.CurHP/PlayerStats.MaxHP;
        PlayerEBar.fillAmount = (float)PlayerStats.CurE/PlayerStats.MaxE;
        DmgTxt.text = "Dmg : ";
        HPTxt.text = "Hp ( " + PlayerStats.CurHP.ToString() + " / " + PlayerStats.MaxHP.ToString() +" )";
        ArmorTxt.text = PlayerStats.Armor.ToString();
        EMResTxt.text = PlayerStats.EMRes.ToString();
        BCResTxt.text = PlayerStats.BCRes.ToString();
        ArmorPenTxt.text = PlayerStats.ArmorPen.ToString();
        EMPenTxt.text = PlayerStats.EMPen.ToString();
        BCPenTxt.text = PlayerStats.BCPen.ToString();
    }
    /// <summary>
    /// Any collision counts as landing and plays the hurt sound, whatever the other collider is.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
        Grounded = true;
        jumpstate = JumpState.JumpReady;
        G_Singleton<AudioMgr>.Instance.PlayEffSound("Hurt_C_06", 0.5f);
    }
    /// <summary>
    /// Leaving any collider marks the player airborne, even if another contact remains.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision) {
        jumpstate = JumpState.Jumping;
        Grounded = false;
    }
    void LimitMove()
    {
        m_CacCurPos = transform.position;

        // Only x is clamped, keeping the player within the horizontal span CameraCtrl reports.
        if (m_CacCurPos.x < CameraCtrl.m_ScreenWMin.x + HalfSize.x)
        {
            m_CacCurPos.x = CameraCtrl.m_ScreenWMin.x + HalfSize.x;
        }

        if (CameraCtrl.m_ScreenWMax.x - HalfSize.x < m_CacCurPos.x)
        {
            m_CacCurPos.x = CameraCtrl.m_ScreenWMax.x - HalfSize.x;
        }

        transform.position = m_CacCurPos;
    }
    void Move()
    {
        Vector3 moveForce = Vector3.zero;
        // Input longer than 1, such as (1,1), is normalized so diagonals move at MoveSpeed rather
        // than about 1.41 times it; the position is set directly rather than through the
        // rigidbody's forces.
        if (UIMgr.Instance.PlayerHorizontal != 0 || UIMgr.Instance.PlayerVertical != 0)
        {
            moveForce = new Vector3(UIMgr.Instance.PlayerHorizontal, UIMgr.Instance.PlayerVertical, 0);
            if (moveForce.magnitude > 1.0f)
            {
                moveForce.Normalize();
            }
            playerrigidbody.transform.position += moveForce * (Time.deltaTime * MoveSpeed);
            playeranimator.SetBool("IsRunning", true);
        }
        else
        {
            playeranimator.SetBool("IsRunning", false);
        }
    }
    /// <summary>
    /// Called each frame while charging: holding right adds 10 up to 500 (50 frames), holding left
    /// subtracts 10 down to -500, each side zeroes the other, and no input clears all three.
    /// </summary>
    static void JumpDirectionCharge()
    {
        if (UIMgr.Instance.PlayerHorizontal > 0)
        {
            JumpDirectionRight += 10f;
            if (JumpDirectionRight >= 500)
            {
                JumpDirectionRight = 500;
            }
            JumpDirection = JumpDirectionRight;
            JumpDirectionLeft = 0;
        }
        else if (UIMgr.Instance.PlayerHorizontal < 0)
        {
            JumpDirectionLeft -= 10f;
            if (JumpDirectionLeft <= -500)
            {
                JumpDirectionLeft = -500;
            }
            JumpDirection = JumpDirectionLeft;
            JumpDirectionRight = 0;
        }
        else
        {
            JumpDirection = 0;
            JumpDirectionLeft = 0;
            JumpDirectionRight = 0;
        }
    }
    public static void JumpCharge()
    {
        // Charging starts only when UI reports jump ready and the player is grounded.
        if (UIMgr.Instance.PlayerJumpReady && Grounded)
        {
            jumpstate = JumpState.JumpCharge;
        }
    }
    public static void Jump()
    {
        if (UIMgr.Instance.PlayerJumpCharge)
        {
            // Adds 10 per call from 500 up to the 1500 cap, about 100 frames of holding.
            JumpIntensity += 10f;
            if (JumpIntensity >= 1500)
            {
                JumpIntensity = 1500;
            }
        }

        if (UIMgr.Instance.PlayerJump)
        {
            // On release the accumulated force is applied once and all charge values return to
            // their resting 500 and 0 for the next jump.
            playerrigidbody.AddForce(new Vector2(JumpDirection, JumpIntensity));
            JumpIntensity = 500;
            JumpDirection = 0;
            JumpDirectionLeft = 0;
            JumpDirectionRight = 0;
            jumpstate = JumpState.Jumping;
            playeranimator.SetBool("IsJumpCharge", false);
        }
    }
    void PlayerMoveJumpCtrl()
    {
        // Walking is blocked while charging a jump, while airborne and while falling.
        if (Grounded && jumpstate != JumpState.JumpCharge && playerrigidbody.velocity.y >= 0)
        {
            Move();
        }
        JumpCharge();
        if (jumpstate == JumpState.JumpCharge)
        {
            playeranimator.SetBool("IsJumpCharge", true);
            JumpDirectionCharge();
            Jump();
        }
        LimitMove();
        // Facing and muzzle follow the last nonzero horizontal input; with no input both stay as
        // they were.
        if (UIMgr.Instance.PlayerHorizontal > 0)
        {
            transform.localScale = new Vector3(3, 3, 1);
            BulletPosition.position = transform.position + new Vector3(1, 0, 0);
        }
        else if (UIMgr.Instance.PlayerHorizontal < 0)
        {
            transform.localScale = new Vector3(-3, 3, 1);
            BulletPosition.position = transform.position - new Vector3(1, 0, 0);
        }
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if(GameMgr.GameMode == GameMode.TurnBase){
            // A layer 9 trigger reaching the player returns the turn to the player.
            if(other.gameObject.layer == 9){
                PlayerTurn = true;
                DestroyInvisible.HitPlayer = true;
                MonsterCtrl[] Monsters = FindObjectsOfType<MonsterCtrl>();
                // Every pass clears the same static GameMgr.MonsterAttacked, so the result is one
                // reset whatever the number of monsters.
                foreach(var monster in Monsters){
                    GameMgr.MonsterAttacked = false;
                }
            }
        }       
    }
}
