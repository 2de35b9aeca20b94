/*
 * Scene controller holding the static GameMode and flags that other scripts read and write. Start
 * sets frame settings and starts in Ready with the start panel when NetworkMgr.LocalUsername is
 * null, otherwise in Action. Each Update shows or hides Door1, drops from TurnBase back to Action
 * once no non-player combatant is seen by the camera, and toggles the on-screen buttons. UI
 * buttons call StartGame, RestartGame, PlayerRevive and TimeManipulate.
 */
using System;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// RealTime and MoveBase share Action's underlying value, so any check against Action also matches
/// them; there are only three distinct values.
/// </summary>
public enum GameMode { Action, TurnBase, Ready, RealTime = Action, MoveBase = Action};
public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// Being static, the mode survives a scene reload, which is why Start assigns it again.
    /// </summary>
    public static GameMode GameMode;

    public static GameMgr Instance;

    CombatantGeneric[] CombatantGenerics;
    public bool anyCombatantSeen;

    public static bool MonsterAttacked;
    public static bool PlayerAttacked;

    public GameObject LeftBtn;
    public GameObject RightBtn;
    public GameObject JumpBtn;
    public GameObject Skill1Btn;

    public GameObject Player;
    public GameObject Door1;
    public Transform Door2;
    public Transform Door3;

    public GameObject PlayerDiedPanel;
    public GameObject PlayerInfoTab;

    public GameObject StartPanel;

    public static GameObject ProjectileParent;

    public static bool isRestart;

    /// <summary>
    /// After a scene reload the old instance is destroyed, and Unity's overloaded == null reports
    /// it as null, so the new GameMgr takes its place.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and persists across loads, so a pause left at 0 by
        // TimeManipulate is undone here.
        Time.timeScale = 1;
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        //BGM S_CosmicJourney_ExploringSpace3
        G_Singleton<AudioMgr>.Instance.PlayBGM("ExploringSpace3", 0.5f);

        UIMgr.Timer = 0;

        // With no username the game waits in Ready behind the start panel until StartGame hides it
        // and shows Door1.
        if (NetworkMgr.LocalUsername == null)
        {
            GameMode = GameMode.Ready;
            StartPanel.gameObject.SetActive(true);
        }
        else
        {
            
            GameMode = GameMode.Action;
            StartPanel.gameObject.SetActive(false);
        }
        
    }

    // Update is called once per frame
    void Update()
    {

        BuffHide();


        // This runs after BuffHide, so while isRestart is set Door1 ends the frame active even
        // with the start panel open.
        if (isRestart)
        {
            Door1.gameObject.SetActive(true);
        }

        if (GameMode == GameMode.TurnBase)
        {
            // If this switches the mode to Action, the button layout below still takes the
            // TurnBase branch this frame; the movement buttons return next frame.
            ReturnToActionPhase();
            LeftBtn.gameObject.SetActive(false);
            RightBtn.gameObject.SetActive(false);
            JumpBtn.gameObject.SetActive(false);
            // The skill button shows only on the player's turn, and only before PlayerAttacked is
            // set.
            if ((!PlayerCtrl.PlayerTurn) || (PlayerAttacked))
            {
                Skill1Btn.gameObject.SetActive(false);
            }
            else
            {
                Skill1Btn.gameObject.SetActive(true);
            }
        }
        else
        {
            LeftBtn.gameObject.SetActive(true);
            RightBtn.gameObject.SetActive(true);
            JumpBtn.gameObject.SetActive(true);
            Skill1Btn.gameObject.SetActive(true);
        }

    }

    void BuffHide()
    {
        if(StartPanel.gameObject.activeSelf)
        {
            Door1.gameObject.SetActive(false);
            return;
        }
        if (isRestart)
        {
            Door1.gameObject.SetActive(true);
        }
        
    }
    
    /// <summary>
    /// Restores every CombatantGeneric to full HP, then respawns the player by height: y ≥ 56 goes
    /// to Door3, 29 ≤ y &lt; 56 to Door2, and anything lower to Door1. For example, y = 40 lands at
    /// Door2.
    /// </summary>
    public void PlayerRevive()
    {
        // 이 씬에 있는 모든 몬스터 인스턴스 불러오기
        CombatantGeneric[] combatants = FindObjectsOfType<CombatantGeneric>();
        foreach (CombatantGeneric combatant in combatants)
        {
            combatant.CurHP = combatant.MaxHP;
        }

        // 부활
        if (Player.transform.position.y >= 56)
        {
            Player.transform.position = Door3.position;
        }
        else if (Player.transform.position.y >= 29 && Player.transform.position.y < 56)
        {
            Player.transform.position = Door2.position;
        }
        else
        {
            Player.transform.position = Door1.transform.position;
        }

        // Unpauses, returns to Action and swaps the death panel for the info tab.
        Time.timeScale = 1f;
        GameMode = GameMode.Action;
        PlayerInfoTab.gameObject.SetActive(true);
        PlayerDiedPanel.gameObject.SetActive(false);
        PlayerCtrl.playeranimator.SetBool("IsDead", false);
    }

    void ReturnToActionPhase()
    {
        // Scans every active CombatantGeneric in the scene on each call.
        CombatantGeneric[] combatantGenerics = FindObjectsOfType<CombatantGeneric>();
        anyCombatantSeen = false;

        // 인식된 몬스터가 하나라도 있다면 anyCombatantSeen이 true가 됨.
        foreach (var combatant in combatantGenerics)
        {
            // The object named "Player" is skipped, so only other combatants keep the turn-based
            // phase alive.
            if (combatant.SeenByCamera && combatant.name != "Player")
            {
                anyCombatantSeen = true;
                break; 
            }
        }

        if (!anyCombatantSeen)
        {
            GameMode = GameMode.Action;
        }
    }
    public void StartGame()
    {
        Door1.gameObject.SetActive(true);
        StartPanel.gameObject.SetActive(false);
        Debug.Log("Start");
    }
    public void RestartGame()
    {
        isRestart = true;
        // isRestart is static, so it survives the reload and makes the new scene's GameMgr show
        // Door1 until the Door_1 object clears it.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name); // 나중에 씬 이름이바뀌면 바꿔주면되지만 이렇게하면 변경해줄필요가없기도함
        Door1.gameObject.SetActive(true);
    }
    public static void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Toggles between paused and running; any nonzero scale, such as 0.5, becomes 0.
    /// </summary>
    public void TimeManipulate()
    {
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

}
