/*
 * Drives one monster on each physics step according to its MonsterType. In real-time mode slime,
 * robot and drone fire on a repeating timer and the zombie walks instead. In turn-based mode each
 * type waits TurnBasedWaitTime once its turn opens, then fires a single shot. FixedUpdate
 * dispatches to the four per-type routines only while the combatant is seen by the camera, and
 * otherwise disables the animator. Turn state is shared through static flags on PlayerCtrl,
 * GameMgr, AudioMgr and DestroyInvisible, so every monster reads and writes the same
 * MonsterAttacked, CombatantCry and HitPlayer values, while Update manages the select button and
 * the indicator colour each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Unity.VisualScripting;

public class MonsterCtrl : MonoBehaviour
{
    GameObject player;
    /// <summary>
    /// Walking sign for the zombie in real-time mode: 1 moves it right and -1 moves it left, and
    /// OnTriggerEnter2D flips the sign on contact with layer 1.
    /// </summary>
    public int FallPrevent = 1;

    //Projectile
    public GameObject projectilePrefab; // The projectile prefab
    /// <summary>
    /// Multiplies the aim vector into the projectile's velocity; slime and drone normalize that
    /// vector first, so their shots travel at exactly this speed.
    /// </summary>
    public float shootForce;
    /// <summary>
    /// Seconds between real-time shots for slime, robot and drone, compared against shootTimer.
    /// </summary>
    public float shootInterval;
    /// <summary>
    /// Grows by the fixed step in SlimeCtrl, RobotCtrl and DroneCtrl in every mode, but is reset to
    /// 0 only by a real-time shot, so the first real-time step after a long turn-based phase fires
    /// at once.
    /// </summary>
    float shootTimer;

    //Monsters
    Transform projectileContainer;
    bool IsVisible;

    //Animator
    Animator MonsterAnimation;

    /// <summary>
    /// Gains one for each fixed step in which MonsterTurn and the shared DestroyInvisible.HitPlayer
    /// flag are both set; Start zeroes it and nothing in this class reads it.
    /// </summary>
    public int TurnBasedAtkCounter;

    CombatantGeneric MonsterCombatant; 
    public MonsterType MonsterType; 

    //Monster Select Button
    public bool MonsterTurn;
    public Transform ProjectileParent;
    public GameObject Canvas;
    public Button MonsterSelectBtnPrefab;

    /// <summary>
    /// Created in Update the first time the monster is seen in turn-based mode, parented to Canvas
    /// at the monster's world position.
    /// </summary>
    public Button MonsterSelectBtn { get; private set; }
    /// <summary>
    /// Keeps Update from creating a new button every frame; real-time mode clears it so the next
    /// turn-based phase makes a fresh button.
    /// </summary>
    bool monsterSelectBtnInstantiated = false;
    /// <summary>
    /// Delay before the turn-based shot; for example, 1.5 with a 0.02 s fixed step fires on the
    /// 75th waiting step.
    /// </summary>
    public float TurnBasedWaitTime;

    float UIDelay;

    /// <summary>
    /// Seconds this monster has waited in its turn-based turn; it grows only while the waiting
    /// window is open and returns to 0 after the shot.
    /// </summary>
    float MonsterWaiting;

    public GameObject MonsterTurnIndicator;
    SpriteRenderer IndicatorRenderer;

    // Start is called before the first frame update
    void Start()
    {
        TurnBasedAtkCounter=0;
        MonsterTurn = false;
        MonsterAnimation = GetComponent<Animator>();
        // Needs an active object named Player in the scene, since every per-type routine reads its
        // position on each step.
        player = GameObject.Find("Player");
        projectileContainer = gameObject.transform;

        MonsterCombatant = GetComponent<CombatantGeneric>();

        // MonsterTurnIndicator must carry a SpriteRenderer, because Update sets its colour every
        // frame.
        IndicatorRenderer = MonsterTurnIndicator.GetComponent<SpriteRenderer>();
    }
    private void FixedUpdate() {
        // The animator is off while the monster is out of view.
        IsVisible = MonsterCombatant.SeenByCamera;
        if (IsVisible)
        {
           
            // A type outside these four cases runs no routine and leaves the animator as it was.
            switch(this.MonsterType){
                case MonsterType.Slime:
                    MonsterAnimation.enabled = true;
                    SlimeCtrl();
                    break;
                case MonsterType.Zombie:
                     MonsterAnimation.enabled = true;
                    ZombieCtrl();
                    break;
                case MonsterType.Robot:
                    MonsterAnimation.enabled = true;
                    RobotCtrl();
                    break;
                case MonsterType.Drone:
                    MonsterAnimation.enabled = true;
                    DroneCtrl();
                    break;
            }
        }
        else{
            MonsterAnimation.enabled = false;
            
        }
    }

    

    // Update is called once per frame
    void Update()
    {
        // The button is made once per turn-based battle; real-time mode clears the flag.
        if(GameMgr.GameMode == GameMode.TurnBase && !monsterSelectBtnInstantiated && MonsterCombatant.SeenByCamera)
        {
            MonsterSelectBtn = Instantiate(MonsterSelectBtnPrefab, transform.position, Quaternion.identity, Canvas.transform);
            // Each click adds another TurnBasedSelector component to this monster.
            MonsterSelectBtn.onClick.AddListener(() => this.AddComponent<TurnBasedSelector>());
            
             monsterSelectBtnInstantiated = true;
        }

        if (GameMgr.GameMode == GameMode.TurnBase && MonsterTurn && !PlayerCtrl.PlayerTurn)
        {
            IndicatorRenderer.color = Color.red;
        }
        // Runs after the red check so it overrides it: once MonsterAttacked is set or the player's
        // turn begins, the marker turns clear even while MonsterTurn is still true.
        if (PlayerCtrl.PlayerTurn || !MonsterTurn || GameMgr.MonsterAttacked)
        {
            IndicatorRenderer.color = Color.clear;
        }

        // Checked every frame, so the button flag and the colour are reset however real-time mode
        // was entered.
        if(GameMgr.GameMode == GameMode.RealTime)
        {
            Destroy(MonsterSelectBtn);
            monsterSelectBtnInstantiated = false;
            IndicatorRenderer.color = Color.clear;
        }
        

        

    }

    public void SlimeCtrl(){
            Vector3 direction =  player.transform.position - transform.position;

            // Calculate the direction towards the player and shoot a projectile
            transform.localScale = new Vector3(-Mathf.Sign(direction.x), 1f, 1f);
            // The facing uses the raw offset first; Mathf.Sign returns 1 at 0, so a player
            // directly above counts as being on the right.
            direction.Normalize();

            // Inside FixedUpdate, Time.deltaTime is the fixed step; with shootInterval 2 and a
            // 0.02 s step, the slime fires on the 100th step.
            shootTimer += Time.deltaTime;
            if(GameMgr.GameMode == GameMode.RealTime){
                if(shootTimer >= shootInterval){
                // Instantiate and set up the projectile?
                GameObject proj = Instantiate (projectilePrefab,transform.position, Quaternion.identity, ProjectileParent );
                //Setting Projectile Stats
                SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                // Passes the shooter's ArmorPen, EMPen, BCPen and Crit to the projectile by method
                // name; the next line passes its four bonus values the same way.
                projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen,MonsterCombatant.BCPen,MonsterCombatant.Crit);
                projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus,MonsterCombatant.BCBonus,MonsterCombatant.OtherBonus);

                proj.GetComponent<Rigidbody2D>().velocity = direction * shootForce;


                    // Zeroing the timer instead of subtracting the interval drops any overshoot,
                    // so the gap between shots can run slightly longer than shootInterval.
                    shootTimer=0;
                    G_Singleton<AudioMgr>.Instance.PlayEffSound("BloodDripping_4", 0.7f);
                }
            }else if (GameMgr.GameMode == GameMode.TurnBase){
               
                // The waiting window is open only while this monster holds the turn, the player
                // does not, and no monster has fired yet, since MonsterAttacked is shared by all
                // of them.
                if(MonsterTurn && !PlayerCtrl.PlayerTurn && !GameMgr.MonsterAttacked)
                {
                    MonsterWaiting += Time.deltaTime;
                    DestroyInvisible.HitPlayer = false;
                    // CombatantCry is static, so the cry plays once per wait, for whichever
                    // monster reaches this first, until the shot clears the flag.
                    if(AudioMgr.CombatantCry == false)
                    {
                        G_Singleton<AudioMgr>.Instance.PlayEffSound("Z1-V1-Attacking-Free-1", 0.3f);
                        AudioMgr.CombatantCry =true;
                    }
                }
                // Tested outside the window, so any value at or above the limit fires at once;
                // with TurnBasedWaitTime 0 or less this passes on every step, because
                // MonsterWaiting never drops below 0.
                if(MonsterWaiting >= TurnBasedWaitTime){

                    // Instantiate and set up the projectile?
                    GameObject proj = Instantiate (projectilePrefab,transform.position, Quaternion.identity, ProjectileParent );

                    SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                    projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen,MonsterCombatant.BCPen,MonsterCombatant.Crit);
                    projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus,MonsterCombatant.BCBonus,MonsterCombatant.OtherBonus);

                    proj.GetComponent<Rigidbody2D>().velocity = direction * shootForce;
                    

                    // Closes the waiting window for every monster until MonsterAttacked is cleared
                    // elsewhere.
                    GameMgr.MonsterAttacked = true;
                    MonsterWaiting=0;
                    AudioMgr.CombatantCry = false;

                    G_Singleton<AudioMgr>.Instance.PlayEffSound("BloodDripping_4", 0.7f);
                }


                if(MonsterTurn && DestroyInvisible.HitPlayer){
                    TurnBasedAtkCounter+=1;
                }
            }
    }
    public void ZombieCtrl(){
            Vector3 direction =  player.transform.position - transform.position;
            // In real time the zombie only walks, 0.1 units per fixed step along FallPrevent; for
            // example, FallPrevent -1 gives scale x 1 and a step of -0.1.
            if(GameMgr.GameMode == GameMode.RealTime){
                transform.localScale = new Vector3(-FallPrevent, 1f, 1f);
                transform.position += new Vector3(0.1f*FallPrevent, 0, 0);
            }
            else if (GameMgr.GameMode == GameMode.TurnBase){

                // Calculate the direction towards the player and shoot a projectile
                transform.localScale = new Vector3(-Mathf.Sign(direction.x), 1f, 1f);

                if(MonsterTurn && !PlayerCtrl.PlayerTurn&& !GameMgr.MonsterAttacked)
                {
                    MonsterWaiting += Time.deltaTime;
                    DestroyInvisible.HitPlayer = false;
                    if(AudioMgr.CombatantCry == false)
                    {
                        G_Singleton<AudioMgr>.Instance.PlayEffSound("Zombie_Attack_5", 0.5f);
                        AudioMgr.CombatantCry =true;
                    }
                }
                if(MonsterWaiting >= TurnBasedWaitTime){

                    // Instantiate and set up the projectile?
                    GameObject proj = Instantiate (projectilePrefab,transform.position, Quaternion.identity );

                    SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                    projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen,MonsterCombatant.BCPen,MonsterCombatant.Crit);
                    projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus,MonsterCombatant.BCBonus,MonsterCombatant.OtherBonus);

                    // direction is the raw offset here, so a player 4 units away gives a speed of
                    // 4 × shootForce.
                    proj.GetComponent<Rigidbody2D>().velocity = direction * shootForce;

                    GameMgr.MonsterAttacked = true;
                    MonsterWaiting=0;
                    AudioMgr.CombatantCry = false;
                }

                if(MonsterTurn && DestroyInvisible.HitPlayer){
                    TurnBasedAtkCounter+=1;
                }
            }
    }
    public void RobotCtrl(){
            Vector3 direction =  player.transform.position - transform.position;

            // Calculate the direction towards the player and shoot a projectile
            transform.localScale = new Vector3(Mathf.Sign(direction.x), 1f, 1f);
            direction.Normalize();

            shootTimer += Time.deltaTime;
            if(GameMgr.GameMode == GameMode.RealTime){
                if(shootTimer >= shootInterval){
                // Instantiate and set up the projectile?
                GameObject proj = Instantiate (projectilePrefab,transform.position, Quaternion.identity, ProjectileParent);
                SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen,MonsterCombatant.BCPen,MonsterCombatant.Crit);
                projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus,MonsterCombatant.BCBonus,MonsterCombatant.OtherBonus);
                    shootTimer=0;
                    G_Singleton<AudioMgr>.Instance.PlayEffSound("Boom_C_08_8-Bit_11025Hz", 0.5f);
                }else{  
                    return;
                }
            }else if (GameMgr.GameMode == GameMode.TurnBase){
               
                if(MonsterTurn && !PlayerCtrl.PlayerTurn && !GameMgr.MonsterAttacked)
                {
                    MonsterWaiting += Time.deltaTime;
                    DestroyInvisible.HitPlayer = false;
                    if(AudioMgr.CombatantCry == false)
                    {
                        // Sets the shared cry flag without playing any sound.
                        AudioMgr.CombatantCry =true;
                    }
                }
                if(MonsterWaiting >= TurnBasedWaitTime){

                    // Instantiate and set up the projectile?
                    GameObject proj = Instantiate (projectilePrefab,transform.position, Quaternion.identity, ProjectileParent );

                    SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                    projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen,MonsterCombatant.BCPen,MonsterCombatant.Crit);
                    projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus,MonsterCombatant.BCBonus,MonsterCombatant.OtherBonus);
                    
                    GameMgr.MonsterAttacked = true;
                    MonsterWaiting=0;
                    AudioMgr.CombatantCry = false;
                    G_Singleton<AudioMgr>.Instance.PlayEffSound("Boom_C_08_8-Bit_11025Hz", 0.5f);
                }


                if(MonsterTurn && DestroyInvisible.HitPlayer){
                    TurnBasedAtkCounter+=1;
                }
            }
    }

    public void DroneCtrl(){
         Vector3 direction =  player.transform.position - transform.position;

         // Calculate the direction towards the player and shoot a projectile
         transform.localScale = new Vector3(Mathf.Sign(direction.x), 1f, 1f);
         direction.Normalize();

         shootTimer += Time.deltaTime;

         if(GameMgr.GameMode == GameMode.RealTime){
             // Add floating movement
             float floatingOffset = Mathf.Sin(Time.time) * 0.03f;
             transform.position = new Vector3(transform.position.x, transform.position.y +floatingOffset, transform.position.z);

             if(shootTimer >= shootInterval){

                 // Calculate the angle to rotate the projectile towards the player
                 float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;


                 // Instantiate and set up the projectile
                 GameObject proj = Instantiate(projectilePrefab, transform.position, Quaternion.AngleAxis(angle, Vector3.forward), ProjectileParent);
                 G_Singleton<AudioMgr>.Instance.PlayEffSound("gun",0.3f);

                 // Apply stats to the projectile
                 SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                 projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen, MonsterCombatant.BCPen, MonsterCombatant.Crit);
                 projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus, MonsterCombatant.BCBonus, MonsterCombatant.OtherBonus);

                 // Shoot the projectile towards the player
                 proj.GetComponent<Rigidbody2D>().velocity = direction * shootForce;

                 shootTimer = 0;
                 // The cry plays on a firing step only if the shared flag is clear, and every
                 // non-firing step clears it again, so normally each real-time drone shot comes
                 // with a cry.
                 if(AudioMgr.CombatantCry == false)
                    {
                        G_Singleton<AudioMgr>.Instance.PlayEffSound("Zombie_Attack_5", 0.1f); 
                        AudioMgr.CombatantCry =true;
                    }
             }else{
                AudioMgr.CombatantCry = false;
             }
         }else if (GameMgr.GameMode == GameMode.TurnBase){
             if(MonsterTurn && !PlayerCtrl.PlayerTurn && !GameMgr.MonsterAttacked)
             {
                 MonsterWaiting += Time.deltaTime;
                 DestroyInvisible.HitPlayer = false;
             }
             if(MonsterWaiting >= TurnBasedWaitTime){

                 // Calculate the angle to rotate the projectile towards the player
                 float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                 // Instantiate and set up the projectile
                 GameObject proj = Instantiate(projectilePrefab, transform.position, Quaternion.AngleAxis(angle, Vector3.forward), ProjectileParent);
                 SkillGeneric projectileScript = proj.GetComponent<SkillGeneric>();
                 G_Singleton<AudioMgr>.Instance.PlayEffSound("gun",0.3f);
                 projectileScript.SendMessage("ApplyPenetration", MonsterCombatant.ArmorPen, MonsterCombatant.EMPen, MonsterCombatant.BCPen, MonsterCombatant.Crit);
                 projectileScript.SendMessage("ApplyAmplifier", MonsterCombatant.PhyBonus, MonsterCombatant.EMBonus, MonsterCombatant.BCBonus, MonsterCombatant.OtherBonus);

                 // Shoot the projectile towards the player
                 proj.GetComponent<Rigidbody2D>().velocity = direction * shootForce;

                 GameMgr.MonsterAttacked = true;
                 MonsterWaiting = 0;
             }

             if(MonsterTurn && DestroyInvisible.HitPlayer){
                 TurnBasedAtkCounter+=1;
             }
         }else if (GameMgr.GameMode == GameMode.Ready){
            // Add floating movement
            float floatingOffset = Mathf.Sin(Time.time) * 0.03f;
            transform.position = new Vector3(transform.position.x, transform.position.y +floatingOffset, transform.position.z);
         }
    }
    /// <summary>
    /// Only the zombie reads FallPrevent, so on the other types this flip has no visible effect.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.layer ==1){
            FallPrevent *= -1;
        }
    }
}
