/*
 * Single UI manager that each frame reads move and jump input, reflects PlayerCtrl's jump
 * intensity and direction on fill images, advances and shows a run timer, and shows the logged-in
 * username. The timer, record and record text are static, so every instance shares them and they
 * persist until reset. ApplyRecord keeps the best clear time, stores it in GlobalValue and sends
 * it through NetworkMgr, and PanelOpened pauses the game when an end panel is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMgr : MonoBehaviour
{
    private static Camera mainCamera;
    public Button LeftBtn;
    public Button RightBtn;
    public Button JumpBtn;
    public float PlayerHorizontal;
    public float PlayerVertical { get; private set; }
    public bool PlayerJumpReady;
    public bool PlayerJumpCharge;
    public bool PlayerJump;
    public Image Jump;
    public Image Left;
    public Image Right;
    public GameObject GameClearPanel;
    public GameObject YouDiedPanel;
    public static float Timer;
    public static int? Record;
    public Text TimerText;
    public Text TimeText;
    private static Text RecordText;
    public GameObject RecordTxtGameObj;
    public static UIMgr Instance;
    public Button SettingsBtn;
    private GameObject SettingsPanel;
    public Text UsernameTxt;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // The first instance stays; any later one destroys its whole GameObject.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Resets the pause that PanelOpened may have set.
        Time.timeScale = 1f;
        if (RecordTxtGameObj != null)
        {
            RecordText = RecordTxtGameObj.GetComponent<Text>();
        }

        if (SettingsBtn != null)
        {
            SettingsBtn.onClick.AddListener(() =>
            {
                // The prefab is loaded on the first click only; each click spawns a new panel
                // under this object.
                if (SettingsPanel == null)
                {
                    SettingsPanel = Resources.Load("SettingsPanel") as GameObject;
                }

                var settingsPanel = Instantiate(SettingsPanel);
                settingsPanel.transform.SetParent(transform, false);
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        PlayerInput();
        ApplyTimer();
        if (NetworkMgr.LocalUsername != null)
        {
            UsernameTxt.gameObject.SetActive(true);
            UsernameTxt.text = NetworkMgr.LocalUsername;
        }
        else
        {
            UsernameTxt.gameObject.SetActive(false);
        }
    }

    public void PlayerInput()
    {
        PlayerHorizontal = Input.GetAxis("Horizontal");
        PlayerVertical = 0;
        PlayerJumpReady = Input.GetButtonDown("Jump");
        PlayerJumpCharge = Input.GetButton("Jump");
        PlayerJump = Input.GetButtonUp("Jump");
        // Intensity 500 gives an empty jump bar; only a negative JumpDirection can fill Left and
        // only a positive one Right.
        Jump.fillAmount = (PlayerCtrl.JumpIntensity - 500) / 1000;
        Left.fillAmount = PlayerCtrl.JumpDirection / -500;
        Right.fillAmount = PlayerCtrl.JumpDirection / 500;
    }

    public void ApplyTimer()
    {
        // The timer stops while paused or outside action mode.
        if (Time.timeScale != 0 && GameMgr.GameMode == GameMode.Action)
        {
            Timer += Time.deltaTime;
        }

        // A Timer of 4000.7 is truncated to 4000 and shows as "Time : 1h 6m 40s".
        TimerText.text = "Time : " + ((int)Timer / 3600).ToString() + "h " + ((int)Timer / 60 % 60).ToString() +
                      "m " + ((int)Timer % 60).ToString() + "s";
        TimeText.text = "Time : " + ((int)Timer / 3600).ToString() + "h " + ((int)Timer / 60 % 60).ToString() +
                        "m " + ((int)Timer % 60).ToString() + "s";
    }

    public void ResetTimer()
    {
        Timer = 0;
    }

    public void PanelOpened()
    {
        if (GameClearPanel.activeSelf || YouDiedPanel.activeSelf)
        {
            Time.timeScale = 0;
        }
    }

    public static void ApplyRecord()
    {
        // Precondition: RecordText must have been set by Start on an instance with
        // RecordTxtGameObj.
        if (Record != null)
        {
            // Lower times win: Record 100 against Timer 99.5 stores 99, while Timer 100.4 keeps
            // 100.
            if (Record > Timer)
            {
                Record = (int)Timer;
                GlobalValue.BestRecord = Record;
                NetworkMgr.Instance.UpdateRecord();
            }

            RecordText.text = "Record : " + (Record / 3600).ToString() + "h " + (Record / 60 % 60).ToString() + "m " + (Record % 60).ToString() + "s";
        }
        else
        {
            Record = (int)Timer;
            GlobalValue.BestRecord = Record;
            RecordText.text = "First Time Clear !";
            NetworkMgr.Instance.UpdateRecord();
        }
    }
}
