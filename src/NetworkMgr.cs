/*
 * Handles account login, registration and record storage against Firebase Authentication and
 * Realtime Database, and keeps the login and leaderboard UI in step. Awake starts the async
 * Firebase dependency check and fills auth and DBreference only once it reports Available. Until
 * then LoadGlobalRecord exits early, and the other coroutines rely on those fields already being
 * set. Button handlers start coroutines that poll each Firebase task with WaitUntil, then write
 * the outcome into InfoTxt and the static LocalUsername and LocalRecord. The database is keyed by
 * username at the root, each node holding a "username" string and an optional integer "Record".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using JetBrains.Annotations;
using TMPro;

public class NetworkMgr : MonoBehaviour
{
    public DependencyStatus dependencyStatus;
    public FirebaseAuth auth;
    public FirebaseUser User;
    public DatabaseReference DBreference;

    public GameObject LoginPage;
    public GameObject loginsuccess;
    public Text localUsername;
    public Text localRecord;
    public GameObject RegisterPage;
    
    public InputField IDInputField;
    public InputField PWInputField;
    public Button LoginBtn; 
    public Button CreateNewBtn;

    public InputField emailRegisterField;
    public InputField passwordRegisterField;
    public InputField passwordRegisterVerifyField;
    public InputField usernameRegisterField;
    public Button RegisterBtn;
    public Button BackBtn;
    public Button RefreshBtn;

    public Transform GlobalRecordsContent;
    /// <summary>
    /// Prefab loaded from Resources in Awake and cloned once per leaderboard row; it must carry a
    /// ScoreElement component.
    /// </summary>
    private GameObject ScoreElement;

    public Button StartBtn;
    public TMP_Text InfoTxt;
    /// <summary>
    /// Static so other classes can read it without an instance; a non-null LocalUsername is what
    /// Update treats as logged in.
    /// </summary>
    [CanBeNull]
    public static string LocalUsername = null;
    public static int? LocalRecord = null;
    public GameObject BuffPanel;

    public static NetworkMgr Instance;
	public void Awake(){
         // Runs asynchronously, so the rest of Awake finishes before auth and DBreference exist;
         // the continuation reads the result only after the check completes.
         FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            dependencyStatus = task.Result;
            if(dependencyStatus == DependencyStatus.Available){
                InitializeFirebase();
            } else {
                Debug.LogError("Couldn't resolve all Firebase dependencies : " + dependencyStatus);
            }
        });

        // The first NetworkMgr becomes Instance and any later one destroys its whole GameObject;
        // the Firebase check above has already been started even for a copy that is destroyed.
        if(Instance == null){
            Instance = this;
        }else{
            Destroy(gameObject);
        }

        ScoreElement = (GameObject)Resources.Load("ScoreElement");
    }

    private void Start() {
        loginsuccess.gameObject.SetActive(false);
        // Each button reference is optional; a missing one just leaves that action unbound.
        if(RefreshBtn!=null){
            RefreshBtn.onClick.AddListener(RecordRefresh);
        }
        if(LoginBtn!=null){
            LoginBtn.onClick.AddListener(Login);
        }
        if(CreateNewBtn!=null){
            CreateNewBtn.onClick.AddListener(CreateNew);
        }
        if(RegisterBtn!=null){
            RegisterBtn.onClick.AddListener(Register);
        }
        if(BackBtn!=null){
            BackBtn.onClick.AddListener(BackBtnClick);
        }
    }
    /// <summary>
    /// Reapplied every frame, so login state set by a coroutine or cleared by LogOut or CreateNew
    /// shows on the next frame without extra calls.
    /// </summary>
    private void Update() {
        if(LocalUsername == null){
            StartBtn.gameObject.SetActive(false);
            loginsuccess.gameObject.SetActive(false);
        }
        if(LocalUsername != null){
            StartBtn.gameObject.SetActive(true);
            loginsuccess.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Starts a new LoadGlobalRecord coroutine on every physics step, each querying the whole
    /// ordered database and rebuilding the list when its task completes, so several can be in
    /// flight at once.
    /// </summary>
    private void FixedUpdate() {
        RecordRefresh();
    }
    private void InitializeFirebase(){
        auth = FirebaseAuth.DefaultInstance;
        DBreference = FirebaseDatabase.DefaultInstance.RootReference;
    }
    public void Login(){
        StartCoroutine(Login(IDInputField.text, PWInputField.text));
    }
    /// <summary>
    /// Static so it can be called without an instance; clears the record cached here, in
    /// GlobalValue and in UIMgr, then restarts through GameMgr.
    /// </summary>
    public static void LogOut(){
        LocalUsername = null;
        GlobalValue.BestRecord = null;
        UIMgr.Record = null;
        LocalRecord = null;
        GameMgr.Instance.RestartGame();
    }
    /// <summary>
    /// Clearing LocalUsername makes Update hide the start button and success panel from the next
    /// frame on.
    /// </summary>
    public void CreateNew(){
        IDInputField.text = "";
        PWInputField.text = "";
        LocalUsername = null;
        LoginPage.gameObject.SetActive(false); 
        RegisterPage.gameObject.SetActive(true);
        InfoTxt.text = "";
    }
    private void BackBtnClick(){
        emailRegisterField.text = "";
        passwordRegisterField.text = "";
        passwordRegisterVerifyField.text = "";
        usernameRegisterField.text = "";
        LoginPage.gameObject.SetActive(true); 
        RegisterPage.gameObject.SetActive(false);
        InfoTxt.text = "Login To Start";
    }
    /// <summary>
    /// The coroutine runs up to its first yield inside this call, so an empty username replaces
    /// this text at once.
    /// </summary>
    public void Register(){
        InfoTxt.text = "Login To Start";
        StartCoroutine(Register(emailRegisterField.text, passwordRegisterField.text, usernameRegisterField.text));
    }
    /// <summary>
    /// Pushes UIMgr.Record for the logged-in user; LocalUsername names the database node, so it
    /// must be set.
    /// </summary>
    public void UpdateRecord(){
        StartCoroutine(UpdateRecord(UIMgr.Record));
    }
    public void RecordRefresh(){
        StartCoroutine(LoadGlobalRecord());
    }
    private IEnumerator UpdateRecord(int? Record){
        // Writes to <username>/Record; a null Record sets the value to null, which removes that
        // child in the Realtime Database.
        var DBTask = DBreference.Child(LocalUsername).Child("Record").SetValueAsync(Record);
        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);
        // Failures are only logged; LocalRecord and the UI are not touched here either way.
        if (DBTask.Exception != null) {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        } 
    }
    /// <summary>
    /// Signs in, turns known auth error codes into short messages and, on success, loads the user's
    /// node using the display name that Register stored on the profile.
    /// </summary>
    private IEnumerator Login(string _email, string _password)
    {
        var LoginTask = auth.SignInWithEmailAndPasswordAsync(_email, _password);

        yield return new WaitUntil(predicate: () => LoginTask.IsCompleted);
        if (LoginTask.Exception != null)
        {
            Debug.LogWarning(message: $"Failed to register task with {LoginTask.Exception}");
            // GetBaseException unwraps the task's AggregateException; the code expects the base
            // exception to be a FirebaseException whose ErrorCode maps onto AuthError.
            AuthError errorCode = (AuthError)(LoginTask.Exception.GetBaseException() as FirebaseException).ErrorCode;
            string message = "Login Failed!";
            // Codes not listed keep the generic "Login Failed!" text.
            switch (errorCode)
            {
                case AuthError.MissingEmail:
                    message = "Missing Email";
                    break;
                case AuthError.MissingPassword:
                    message = "Missing Password";
                    break;
                case AuthError.WrongPassword:
                    message = "Wrong Password";
                    break;
                case AuthError.InvalidEmail:
                    message = "Invalid Email";
                    break;
                case AuthError.UserNotFound:
                    message = "Account does not exist";
                    break;
            }

            InfoTxt.text = message;
        }else{
            User = LoginTask.Result;
            InfoTxt.text = "Login Successful";    
            // Nodes are keyed by username, not by email or user id, so this lookup works only if
            // DisplayName matches the node name written at registration.
            StartCoroutine(LoadUserData(User.DisplayName));
        }
    }
    /// <summary>
    /// Checks run in order: empty username, name already taken, password mismatch, then account
    /// creation, profile update and the database write; each failure stops the chain with a message
    /// in InfoTxt.
    /// </summary>
    private IEnumerator Register(string _email, string _password, string _username){
        if(_username == ""){
            InfoTxt.text = "Missing Username";
        }else{
            var NameTask = DBreference.Child(_username).GetValueAsync();
            yield return new WaitUntil(predicate: () => NameTask.IsCompleted);
            // An existing node under this name at the root means the username is taken; if the
            // lookup task itself fails, the code proceeds as though the name were free.
            if(NameTask.Exception == null && NameTask.Result.Value != null){
                InfoTxt.text = "Username Already In Use";
            }
            else if(passwordRegisterField.text != passwordRegisterVerifyField.text){
                InfoTxt.text = "Password Does Not Match!";
            }
            else{
                var RegisterTask = auth.CreateUserWithEmailAndPasswordAsync(_email, _password);
                yield return new WaitUntil(predicate: () => RegisterTask.IsCompleted);
                if (RegisterTask.Exception != null)
                {
                    Debug.LogWarning(message: $"Failed to register task with {RegisterTask.Exception}");
                    AuthError errorCode = (AuthError)(RegisterTask.Exception.GetBaseException() as FirebaseException).ErrorCode;
                    string message = "Register Failed!";
                    // Codes not listed keep "Register Failed!".
                    switch (errorCode)
                    {
                        case AuthError.MissingEmail:
                            message = "Missing Email";
                            break;
                        case AuthError.MissingPassword:
                            message = "Missing Password";
                            break;
                        case AuthError.WeakPassword:
                            message = "Weak Password";
                            break;
                        case AuthError.EmailAlreadyInUse:
                            message = "Email Already In Use";
                            break;
                    }

                    InfoTxt.text = message;
                }else{
                    // User is now registered
                    User = RegisterTask.Result;
                    if (User != null)
                    {
                        //Create a user profile and set the username
                        UserProfile profile = new UserProfile{DisplayName = _username};

                        // Call the Firebase auth update user profile function passing the profile
                        var ProfileTask = User.UpdateUserProfileAsync(profile);
                        // Wait until the task completes
                        yield return new WaitUntil(predicate: () => ProfileTask.IsCompleted);


                        // Here the auth account already exists but no database node is written,
                        // and the view stays on the register page.
                        if(ProfileTask.Exception != null){
                            Debug.LogWarning(message: $"Failed to register task with {ProfileTask.Exception}");
                            FirebaseException firebaseEx = ProfileTask.Exception.GetBaseException() as FirebaseException;
                            AuthError errorCode = (AuthError)firebaseEx.ErrorCode;

                            InfoTxt.text = "Username Set Failed!";
                        }else{
                            // Creates the user's node with only its username child; Record stays
                            // absent until UpdateRecord writes it, which LoadUserData and
                            // LoadGlobalRecord read as no record.
                            var DBTask = DBreference.Child(_username).Child("username").SetValueAsync(_username);
                            
                            // The write's result is not inspected; once it completes the view
                            // returns to the login page.
                            yield return new WaitUntil(predicate: () => DBTask.IsCompleted);
                            LoginPage.gameObject.SetActive(true); 
                            RegisterPage.gameObject.SetActive(false);
                            InfoTxt.text = "Login To Start";

                        }
                    }
                }     
            }
        }
    }
    /// <summary>
    /// An exception is only logged, and a node with a null Value leaves LocalUsername unset, so the
    /// UI stays logged out.
    /// </summary>
    private IEnumerator LoadUserData(string Username){
        var DBTask = DBreference.Child(Username).GetValueAsync();

        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null) {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        } else if (DBTask.Result.Value != null) {
            DataSnapshot snapshot = DBTask.Result;

            // Takes the name from the stored "username" child rather than the argument, so that
            // child must exist.
            LocalUsername = snapshot.Child("username").Value.ToString();
            // A missing Record becomes null; otherwise the stored value is parsed from its string
            // form, e.g. a stored 95 gives 95.
            LocalRecord = snapshot.Child("Record").Value == null ? null : int.Parse(snapshot.Child("Record").Value.ToString());
            UIMgr.Record = LocalRecord;

            localUsername.text = LocalUsername;
            if(LocalRecord == null){
                localRecord.text = "No Record";
            }else{
                // Record counts seconds: for 3725, 3725/3600 = 1, 3725/60 % 60 = 62 % 60 = 2 and
                // 3725 % 60 = 5, giving "Record : 1h 2m 5s".
                localRecord.text = "Record : " + (LocalRecord / 3600).ToString() + "h " + (LocalRecord / 60 % 60).ToString() + "m " + (LocalRecord % 60).ToString() + "s";
            }
        }
    }

    private IEnumerator LoadGlobalRecord(){
        // Until Awake's Firebase setup assigns DBreference, a refresh does nothing.
        if(DBreference == null){
            yield break;
        }
        // Fetches every user node under the root, ordered by its Record child.
        var DBTask = DBreference.OrderByChild("Record").GetValueAsync();

        yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

        if (DBTask.Exception != null) {
            Debug.LogWarning(message: $"Failed to register task with {DBTask.Exception}");
        } else {
            DataSnapshot snapshot = DBTask.Result;
            
            // Old rows are cleared before new ones are added; Destroy takes effect at the end of
            // the frame.
            foreach (Transform child in GlobalRecordsContent.transform) {
                Destroy(child.gameObject);
            }
            // One row per user node, in the order the snapshot lists them; each node must have a
            // "username" child.
            foreach (var childSnapshot in snapshot.Children){
                string Username = childSnapshot.Child("username").Value.ToString();
                int? Record = childSnapshot.Child("Record").Value == null ? null : int.Parse(childSnapshot.Child("Record").Value.ToString());
                Instantiate(ScoreElement, GlobalRecordsContent).GetComponent<ScoreElement>().NewScoreElement(Username,Record);
            }
        }
    }
}
