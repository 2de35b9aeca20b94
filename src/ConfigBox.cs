/*
 * Settings box that saves sound on/off and volume in PlayerPrefs and forwards them to AudioMgr. It
 * also shows the local best time and fills a global records list from a Firebase Realtime Database
 * query. Firebase is set up asynchronously in Awake, and until that finishes DBreference is null
 * and record loading does nothing. Closing runs an optional callback, restores normal time scale
 * and destroys the box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Firebase;
using Firebase.Auth;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Firebase.Database;

public class ConfigBox : MonoBehaviour
{
    //Firebase variables
    [Header("Firebase")]
    public DependencyStatus dependencyStatus;
    public FirebaseAuth auth;
    public FirebaseUser User;
    public DatabaseReference DBreference;

    [Header("Records")]
    public Button RefreshBtn;
    /// <summary>
    /// Optional callback run by the close button before the box is destroyed; it may be left null.
    /// </summary>
    public CloseCallback DltMethod;
    public Button RecordsBtn;
    public Text MyRecords;
    public GameObject RecordPanel;
    public Transform GlobalRecordsContent;
    private GameObject ScoreElement;
    public Button m_Close_Btn;

    public Toggle m_Sound_Toggle;

    public Slider m_Sound_Slider;
    private void Awake()
    {
        //Check that all of the necessary dependencies for firebase are present on the system
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // This continuation runs when the dependency check completes, so InitializeFirebase
            // can happen well after Start.
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                //If they are avalible Initialize Firebase
                InitializeFirebase();
            }
            else
            {
                Debug.LogError("Couldn't resolve all Firebase dependencies : " + dependencyStatus);
            }
        });
    }

    public delegate void CloseCallback();
    private GameObject Player;

    void Start()
    {

        Player = GameObject.Find("Player");
        ScoreElement = Resources.Load("ScoreElement") as GameObject;
        RecordPanel.gameObject.SetActive(false);
        if (NetworkMgr.LocalRecord != null)
        {
            // LocalRecord is shown as a count of seconds; e.g. 3725 shows as 1h 2m 5s (3725/3600,
            // 3725/60%60, 3725%60).
            MyRecords.text = (NetworkMgr.LocalRecord / 3600).ToString() + "h " + (NetworkMgr.LocalRecord / 60 % 60).ToString()+"m " + (NetworkMgr.LocalRecord % 60).ToString()+"s";
        }
        if (NetworkMgr.LocalRecord == null)
        {
            MyRecords.text = "No Record";
        }

        if (RecordsBtn != null)
        {
            RecordsBtn.onClick.AddListener(RecordBtnClick);
        }
        if (m_Close_Btn != null)
        {
            m_Close_Btn.onClick.AddListener(OKBtnClick);
        }
        if (m_Sound_Toggle != null)
        {
            m_Sound_Toggle.onValueChanged.AddListener(SoundOnOff);
        }

        if (m_Sound_Slider != null)
        {
            m_Sound_Slider.onValueChanged.AddListener(SliderChanged);
        }

        if (RefreshBtn != null)
        {
            RefreshBtn.onClick.AddListener(RecordRefresh);
        }

        // Both preferences default to on and full volume (1) when they have never been saved.
        int soundOnOff = PlayerPrefs.GetInt("SoundOnOff", 1);
        if (m_Sound_Toggle != null)
        {
            // The listeners are attached before these assignments, so setting isOn or value raises
            // onValueChanged when it differs from the control's current state. That re-saves the
            // preference and re-applies it through AudioMgr.
            if (soundOnOff == 1)
            {
                m_Sound_Toggle.isOn = true;
            }
            else
            {
                m_Sound_Toggle.isOn = false;
            }
        }
        if (m_Sound_Slider != null)
        {
            m_Sound_Slider.value = PlayerPrefs.GetFloat("SoundVolume", 1f);
        }

    }
    void InitializeFirebase()
    {
        //Set the authentication instance object
        auth = FirebaseAuth.DefaultInstance;
        DBreference = FirebaseDatabase.DefaultInstance.RootReference;
    }

    // Update is called once per frame
    void Update()
    {
        // Starts a new LoadGlobalRecord coroutine on every frame; each one returns at once while
        // DBreference is null.
        RecordRefresh();
    }
    public void RecordRefresh()
    {
        StartCoroutine(LoadGlobalRecord());
    }
    void RecordBtnClick()
    {
        RecordPanel.gameObject.SetActive(true);
    }

    void OKBtnClick()
    {
        if (DltMethod != null)
            DltMethod();

        // Time scale is set back to normal speed (1) before the box is removed.
        Time.timeScale = 1;
        Destroy(gameObject);
    }
    public void BackBtnClick()
    {
        RecordPanel.gameObject.SetActive(false);
    }
    private void SoundOnOff(bool value)
    {
        if (m_Sound_Toggle != null)
        {
            if (value) // 사운드 온
            {
                PlayerPrefs.SetInt("SoundOnOff", 1);
            }
            else //사운드 오프
            {
                PlayerPrefs.SetInt("SoundOnOff", 0);
            }
            AudioMgr.Instance.SoundOnOff(value);
        }
    }
    private void SliderChanged(float value)
    {
        PlayerPrefs.SetFloat("SoundVolume", value);
        AudioMgr.Instance.SoundVolume(value);
    }

    private IEnumerator LoadGlobalRecord()
    {
        if (DBreference == null)
        {
            yield break;
        }
        // Fetches the database root ordered by each child's Record value, then waits for the task
        // without blocking the main thread.
        var DBTask = DBreference.OrderByChild("Record").GetValueAsync();

        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        }
        else
        {
            DataSnapshot snapshot = DBTask.Result;

            // Old rows are cleared only after a successful read, so a failed query leaves the
            // previous list in place.
            foreach (Transform child in GlobalRecordsContent.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (DataSnapshot childSnapshot in snapshot.Children)
            {
                string username = childSnapshot.Child("username").Value.ToString();
                // A child without a Record value gets a null record instead of reaching int.Parse;
                // each entry becomes one ScoreElement row, in query order.
                int? Record = childSnapshot.Child("Record").Value != null ? int.Parse(childSnapshot.Child("Record").Value.ToString()) : null;
                var ScoreElementObject = Instantiate(ScoreElement, GlobalRecordsContent);
                ScoreElementObject.GetComponent<ScoreElement>().NewScoreElement(username, Record);
            }
        }
    }

    public void PlayerTeleport() {
        Player.transform.position = new Vector3(5, 90, 0);
    }
}
