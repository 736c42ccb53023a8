/*
 * Draws the sign-in and score window of an immediate-mode Unity GUI as a small state machine.
 * Awake registers one GuiState per screen and starts closed; Update drives the active state, and
 * OnGUI checks shortcut keys before asking that state to draw. Each state paints its own fields
 * inside the frame that GuiState.ShowGui draws, and moves to other states through Cfsm.SetState.
 * The component holds what the states share: styles, textures, the status line, the typed password
 * and the Interactable flag that greys out input while a request is pending. Window placement
 * lives in static rects on GuiState, so every state reads the same geometry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds assets and shared UI state for the nested GuiState screens, which reach it through their
/// Gui field.
/// </summary>
public class ZendevexGui : MonoBehaviour {
    public Texture2D CloseButtonTexture;
    public Texture CompanyLogo;
    public Texture RightArrow;
    public Texture LeftArrow;
    public Font Font;
    public Texture LoadingImage;
    public GUISkin Skin;
    public GUIStyle loginButStyle;
    public GUIStyle registerButStyle;
    public GUIStyle linkStyle;
    public GUIStyle responseStyle;
    public GUIStyle leaderboardeStyle;
    public GUIStyle leaderboardelinkStyle;
    /// <summary>
    /// Holds one instance of each screen state, added in Awake; SetState&lt;T&gt; selects which one
    /// is active.
    /// </summary>
    public ClassFiniteStateMachine<GuiState> Cfsm = new ClassFiniteStateMachine<GuiState>();
    /// <summary>
    /// Blue of the leaderboard nickname links, given as RGB fractions of 255 (24, 84, 165).
    /// </summary>
    public readonly Color ZendevexBlue = new Color(0.09375f, 0.328125f, 0.64453125f);
    /// <summary>
    /// False while a login or similar request is pending: ShowGui then disables input for the
    /// state's controls and draws LoadingImage over the window.
    /// </summary>
    public bool Interactable = true;

    [HideInInspector]
    public string PasswordField = string.Empty;

    public string StatusText = string.Empty;
    /// <summary>
    /// Reads and writes the text colour of responseStyle itself, so a change persists for every
    /// later frame and state until set again.
    /// </summary>
    public Color StatusTextColor {
        get { return responseStyle.normal.textColor; }
        set { responseStyle.normal.textColor = value; }
    }

    /// <summary>
    /// Every state the GUI can switch to must be added here before SetState&lt;T&gt; can pick it.
    /// Entering ClosedState last leaves the window hidden at start and runs its Enter, which turns
    /// off useGUILayout.
    /// </summary>
    void Awake () {
        Cfsm.AddState(new ClosedState(this));
        Cfsm.AddState(new ClosingState(this));
        Cfsm.AddState(new AutoLoginState(this));
        Cfsm.AddState(new LoginState(this));
        Cfsm.AddState(new RegisterState(this));
        Cfsm.AddState(new ProfileState(this));
        Cfsm.AddState(new SecretState(this));
        Cfsm.AddState(new LeaderboardState(this));
        Cfsm.AddState(new ListAchievementsState(this));
        Cfsm.AddState(new ListUserLevelsState(this));

        Cfsm.SetState<ClosedState>();
    }

    /// <summary>
    /// Lets the active state run its per-frame work, such as refreshing the screen-centre geometry
    /// in GuiState.Update.
    /// </summary>
    void Update () {
        Cfsm.UpdateActiveState();
    }

    /// <summary>
    /// Completion handler for Login and Register. If Zendevex.I.ClosedLoginRegister is null it does
    /// nothing; otherwise it records the exception, which may be null on success, and closes the
    /// window.
    /// </summary>
    public void LoginRegisterGuiCallback (Zendevex.User user, Exception exception) {
        if (Zendevex.I.ClosedLoginRegister == null) {
            return;
        }
        Zendevex.I.LoginRegisterException = exception;
        Zendevex.I.CloseGui();
    }

    /// <summary>
    /// Checked on every OnGUI event, even while the window is closed, because OnGUI runs this
    /// before the useGUILayout check.
    /// </summary>
    void ShortcutKeys () {
        Event e = Event.current;
        // Command on macOS or Control elsewhere, together with Alt, Shift and A, opens the secret
        // info window.
        if (e.type == EventType.keyDown && e.command && e.alt && e.shift && e.keyCode == KeyCode.A
            ||
            e.type == EventType.keyDown && e.control && e.alt && e.shift && e.keyCode == KeyCode.A
            ) {
            Zendevex.I.SecretWindow(null);
        }
        // While a text field has the keyboard focus, Shift+P and Shift+L type capital letters
        // there and are no shortcuts.
        if (e.type == EventType.keyDown && e.shift && e.keyCode == KeyCode.P && GUIUtility.keyboardControl == 0) {
            Zendevex.I.Profile(null);
        }
        if (e.type == EventType.keyDown && e.shift && e.keyCode == KeyCode.L && GUIUtility.keyboardControl == 0) {
            Zendevex.I.Logout(null);
        }
    }

    /// <summary>
    /// While ClosedState is active useGUILayout is false, so only the shortcut keys are checked and
    /// nothing is drawn.
    /// </summary>
    void OnGUI () {
        ShortcutKeys();
        if (!useGUILayout) { return; }
        if (Cfsm.ActiveState == null) { return; }
        Cfsm.ActiveState.ShowGui();
    }

    /// <summary>
    /// Re-enables input so the user can retry, and shows a fixed red connection message whatever
    /// the exception holds.
    /// </summary>
    public void ServerException (ServerException serverException) {
        Interactable = true;
        StatusTextColor = Color.red;
        StatusText = "Please check your connection. The server may be down for maintenance.";
    }

    /// <summary>
    /// Input is always re-enabled, but a message containing "key" or "Key" leaves the status line
    /// as it was. Any other message is shown in red with a retry hint appended, e.g. "Wrong
    /// password" becomes "Wrong password.. Please try again."
    /// </summary>
    public void ApiException (Exception exception) {
        Interactable = true;
        if (exception.Message.Contains("key") || exception.Message.Contains("Key")) {
            return;
        }
        StatusTextColor = Color.red;
        StatusText = exception.Message + ".. Please try again.";
    }

    /// <summary>
    /// Browser Autologin
    /// </summary>
    public class AutoLoginState : GuiState {
        public override string Title { get { return "Browser Auto-Login"; } }
        public AutoLoginState (ZendevexGui gui) : base(gui) { }

        /// <summary>
        /// Disabling input here makes ShowGui show the loading image for as long as this state is
        /// active; Exit turns input back on.
        /// </summary>
        protected override void Enter () {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Attempting to login using the browser. Please wait.";
            Gui.Interactable = false;
        }

        protected override void CustomGui () {
        }

        protected override void Exit () {
            Gui.Interactable = true;
        }
    }

    /// <summary>
    /// Gui State for Displaying and allowing the user to interact with the Login Window.
    /// </summary>
    public class LoginState : GuiState {
        public override string Title { get { return "Login"; } }
        public LoginState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net login. Please enter your details below.";
        }

        protected override void CustomGui () {
            // Switches the shared BoxRect and ContentRect to the small window layout before
            // anything in this state is placed.
            UpdateSmallRects();
            GUI.skin.settings.selectionColor = Color.grey;
            GUI.skin.settings.doubleClickSelectsWord = true;
            GUI.skin.settings.cursorFlashSpeed = 1.0f;
            // Draws editable email and password fields, with the email row 65 pixels above the
            // screen centre.
            Rect emailAndPasswordRect = EmailNicknamePasswordFields(65);
            emailAndPasswordRect.height *= 2.0f;


            // LOGIN stays disabled until both email and password are at least 5 characters, e.g. a
            // 4-character password keeps it greyed out.
            GUI.enabled = Gui.Interactable && Zendevex.User.Current.Email.Length > 4 && Gui.PasswordField.Length > 4;
            if (GUI.Button(new Rect(ScreenCenter.x + 40, ScreenCenter.y + 15, 170, 30), "LOGIN", Gui.loginButStyle)) {
                Zendevex.I.Login(Zendevex.User.Current.Email, Gui.PasswordField, Gui.LoginRegisterGuiCallback);
            }

            emailAndPasswordRect.height /= 2.0f;

            emailAndPasswordRect.y += 70f;


            GUI.enabled = Gui.Interactable;
            Event e = Event.current;
            // The link opens the password reset page as soon as the mouse goes down inside this
            // rect; the button drawn below only supplies the link's look, and its return value is
            // not used.
            Rect rect = new Rect(ScreenCenter.x + 58, ScreenCenter.y + 60, 80, 15);
            if (e.type == EventType.MouseDown && rect.Contains(e.mousePosition)) {
                Application.OpenURL("https://www.id.net/accounts/password/new");
            }
            //Forgot Password functionality
            GUI.Button(new Rect(ScreenCenter.x + 58, ScreenCenter.y + 60, 80, 15), "Forgot Password?", Gui.linkStyle);
            emailAndPasswordRect.x -= 70f;
            emailAndPasswordRect.y += 40;
            GUI.Label(new Rect(ScreenCenter.x - 45, ScreenCenter.y + 89, 190, 20), "Don't have an account?");
            // Switches to the registration form; the email typed here stays on User.Current and
            // shows up in the register form.
            if (GUI.Button(new Rect(ScreenCenter.x + 96, ScreenCenter.y + 92, 125, 18), "Create an Account", Gui.linkStyle)) {
                Gui.Cfsm.SetState<RegisterState>();
            }
            emailAndPasswordRect.x -= 70f;
        }

        protected override void Exit () {
            // Leaving the form stores the typed email on the current user locally, so it is filled
            // in when the form is shown again.
            Zendevex.User.Current.SaveLocally();
        }
    }

    /// <summary>
    /// Gui state used to access the Secret State of Zendevex.
    /// </summary>
    public class SecretState : GuiState {
        public override string Title { get { return "Secret Info"; } }

        public SecretState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {

            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net secret info";
        }

        protected override void CustomGui () {
            // Each row sits 30 pixels lower than the one before: the rows land at centre −85, −55,
            // −25 and +5, then yOffset reaches −35 and the first button is drawn at centre +35.
            int yOffset = 85;
            UpdateSmallRects();
            GUI.enabled = true;
            GUI.skin.label.fontSize = 15;


            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 95, 22), "App Name");
            // The text field's return value is dropped, so these four rows only display their
            // values and cannot be edited.
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - yOffset, 175, 22), Zendevex.I.GameName);
            yOffset -= 30;

            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 95, 22), "App Id");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - yOffset, 175, 22), Zendevex.AppId);
            yOffset -= 30;

            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 95, 22), "Sdk-Version");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - yOffset, 175, 22), Zendevex.SdkVersion);
            yOffset -= 30;

            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 100, 22), "Unity-Version");
            GUI.TextField(new Rect(ScreenCenter.x + 48, ScreenCenter.y - yOffset, 175, 22), Application.unityVersion);
            yOffset -= 30;

            //back to normal.
            GUI.enabled = true;

            //Clear All unity Cache
            if (GUI.Button(new Rect(ScreenCenter.x + 48, ScreenCenter.y - yOffset, 170, 30), "Clear Unity's Game Cache", Gui.loginButStyle)) {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Caching.CleanCache();
            }

            yOffset -= 35;
            //Reset Progress
            if (GUI.Button(new Rect(ScreenCenter.x + 48, ScreenCenter.y - yOffset, 170, 30), "Reset Progress", Gui.loginButStyle)) {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Caching.CleanCache();
                Zendevex.I.DeleteAllProgress(null);
            }
            yOffset -= 35;
            // Because of the short circuit the Logout button is not even drawn when nobody is
            // logged in.
            if (Zendevex.User.LoggedIn() && GUI.Button(new Rect(ScreenCenter.x + 83, ScreenCenter.y - yOffset, 100, 30), "Logout", Gui.loginButStyle)) {
                Zendevex.I.Logout(null);
            }



            GUI.skin.settings.selectionColor = Color.gray;
            GUI.skin.settings.doubleClickSelectsWord = true;
            GUI.skin.settings.cursorFlashSpeed = 1.0f;
        }
    }

    /// <summary>
    /// Gui State allowing users to create an account.
    /// </summary>
    public class RegisterState : GuiState {
        public override string Title { get { return "Register"; } }
        public RegisterState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {

            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "id.net account registration. Please enter your details below.";
        }

        protected override void CustomGui () {
            UpdateSmallRects();
            Rect emailAndPasswordRect = EmailNicknamePasswordFields(65, true);

            // REGISTER needs an email of at least 5 characters, a nickname of at least 2 and a
            // password of at least 5.
            GUI.enabled = Gui.Interactable && Zendevex.User.Current.Email.Length > 4 && Zendevex.User.Current.Nickname.Length > 1 && Gui.PasswordField.Length > 4;
            emailAndPasswordRect.height *= 2.0f;

            if (GUI.Button(new Rect(ScreenCenter.x + 40, ScreenCenter.y + 55, 170, 30), "REGISTER", Gui.registerButStyle)) {
                // The email and nickname are read from User.Current, where
                // EmailNicknamePasswordFields wrote them this frame.
                Zendevex.I.Register(Zendevex.User.Current.Email, Gui.PasswordField, Zendevex.User.Current.Nickname, Gui.LoginRegisterGuiCallback);
            }

            emailAndPasswordRect.height /= 2.0f;
            emailAndPasswordRect.y += 70f;

            GUI.enabled = Gui.Interactable;
            GUI.Label(new Rect(ScreenCenter.x - 44, ScreenCenter.y + 101, 160, 20), "Already have an account?");

            emailAndPasswordRect.x += 70f;
            if (GUI.Button(new Rect(ScreenCenter.x + 89, ScreenCenter.y + 104, 120, 18), "Login here", Gui.linkStyle)) {
                Gui.Cfsm.SetState<LoginState>();
            }
            emailAndPasswordRect.x -= 70f;

            emailAndPasswordRect.y += 40;
        }

        protected override void Exit () {
            // As in LoginState, the typed email and nickname are kept locally when the form is
            // left.
            Zendevex.User.Current.SaveLocally();
        }
    }

    /// <summary>
    /// GuiState for displaying a user's Zendevex user profile.
    /// </summary>
    public class ProfileState : GuiState {
        public override string Title { get { return "PROFILE"; } }

        public ProfileState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {


            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "You are logged into to id.net.";
        }

        protected override void CustomGui () {
            UpdateSmallRects();
            // Read-only mode with the nickname row: email and nickname are shown but edits are
            // thrown away, and no password row is drawn.
            Rect emailAndPasswordRect = EmailNicknamePasswordFields(65, true, true);

            emailAndPasswordRect.height *= 2.0f;

            GUI.enabled = Gui.Interactable;
            if (GUI.Button(new Rect(ScreenCenter.x + 40, ScreenCenter.y + 25, 170, 30), "LOGOUT", Gui.loginButStyle)) {
                // Starts the logout, then plays the short closing animation instead of hiding the
                // window at once.
                Zendevex.I.Logout(null);
                Gui.Cfsm.SetState<ClosingState>();
            }
        }
    }

    /// <summary>
    /// GuiState used to access the Leaderboards.
    /// </summary>
    public class LeaderboardState : GuiState {
        public override string Title { get {
                // A null table name or the "highscores" table gets a generic title; any other
                // table name becomes the window title.
                if (Zendevex.I.LeaderboardTable == null || Zendevex.I.LeaderboardTable == "highscores") {
                    return "Leaderboard";
                }
                return Zendevex.I.LeaderboardTable;
            }
        }

        public LeaderboardState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {

            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = string.Empty;
        }

        protected override void CustomGui () {
            UpdateRects();
            List<Highscore> highscores = Zendevex.I.Highscores;
            int headerOffset = -38;
            // Pages hold 10 entries, so page 3 begins at rank (3 − 1) × 10 + 1 = 21.
            int startingRank = (Zendevex.I.LeaderboardPage - 1) * 10 + 1;
            int endingRank = startingRank + highscores.Count - 1;

            /* nickname sizing */
            float nicknameWidth = ContentRect.width;

            //rank size
            nicknameWidth -= 85;

            //score size
            nicknameWidth -= 95;

            //date size
            nicknameWidth -= 80;

            if (Zendevex.User.LoggedIn()) {
                GUI.skin.label.fontSize = 19;
                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                // Without the timer flag the personal best is shown as a raw number; with it,
                // BestScore is read as milliseconds and shown as minutes:seconds:milliseconds.
                if (!Zendevex.I.TimerLeaderboard) {
                    GUI.Label(new Rect(ContentRect.x + 44, ContentRect.y + headerOffset - 4, ContentRect.width / 1.3f, 36), "Personal Best: " + Zendevex.User.Current.BestScore);
                }
                else {
                    TimeSpan t = TimeSpan.FromSeconds(Zendevex.User.Current.BestScore / 1000);
                    // Example: BestScore 83456 gives 83 whole seconds (01:23) and 83456 − 83000 =
                    // 456 milliseconds, so "01:23:456". Whole hours are dropped, because only the
                    // Minutes part of the TimeSpan is used.
                    string gameTime = string.Format("{0:D2}:{1:D2}:{2:D3}",
                    t.Minutes,
                    t.Seconds,
                    (Zendevex.User.Current.BestScore - (Zendevex.User.Current.BestScore / 1000) * 1000));
                    // With no best time yet, a placeholder is drawn.
                    if (gameTime == "00:00:000") {
                        GUI.Label(new Rect(ContentRect.x + 44, ContentRect.y + headerOffset - 4, ContentRect.width / 1.3f, 36), "Personal Best: --:--:--");
                    }
                    else {
                        GUI.Label(new Rect(ContentRect.x + 44, ContentRect.y + headerOffset - 4, ContentRect.width / 1.3f, 36), "Personal Best: " + gameTime);
                    }
                }
            }
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.label.fontSize = 12;
            headerOffset += 40;

            // The four period tabs split the content width evenly; the tab for the current mode is
            // tinted grey.
            float columnWidth = ContentRect.width / 4.0f;
            DrawLeaderboardModeButton(ContentRect.y + headerOffset, columnWidth, 18, "Today", 0);
            DrawLeaderboardModeButton(ContentRect.y + headerOffset, columnWidth, 18, "Last 7 Days", 1);
            DrawLeaderboardModeButton(ContentRect.y + headerOffset, columnWidth, 18, "Last 30 Days", 2);
            DrawLeaderboardModeButton(ContentRect.y + headerOffset, columnWidth, 18, "All Time", 3);
            // Resets the tint left on the last tab so it doesn't colour the header labels drawn
            // next.
            GUI.color = Color.white;

            headerOffset += 27;
            GUI.Label(new Rect(ContentRect.x + 8, ContentRect.y + headerOffset, 85, 18), "RANK");
            GUI.Label(new Rect(ContentRect.x + 85, ContentRect.y + headerOffset, nicknameWidth, 18), "NAME");
            if (!Zendevex.I.TimerLeaderboard) {
                GUI.Label(new Rect(ContentRect.x + 85 + nicknameWidth, ContentRect.y + headerOffset, 95, 18), "SCORE");
            }
            else {
                GUI.Label(new Rect(ContentRect.x + 85 + nicknameWidth, ContentRect.y + headerOffset, 95, 18), "TIME");
            }
            GUI.Label(new Rect(ContentRect.x + 80.18868f + nicknameWidth + 95, ContentRect.y + headerOffset, 80, 18), "DATE");

            headerOffset += 20;
            // Signed-out players get a REGISTER button. After registering, a best score that is
            // not zero is posted, either to the main board or to the named table.
            if (highscores.Count >= 0 && !Zendevex.User.LoggedIn()) {
                if (GUI.Button(new Rect(ScreenCenter.x + 9, ScreenCenter.y - 158, 170, 30), "REGISTER", Gui.registerButStyle)) {
                    // Hides the window before the registration flow starts; the callback runs
                    // later.
                    Zendevex.I.CloseGui();
                    UpdateSmallRects();
                    Zendevex.I.Register(loginRegisterException =>{
                        if (loginRegisterException == null && Zendevex.User.LoggedIn()) {
                            Debug.Log("User logged in: Nickname: " + Zendevex.User.Current.Nickname);
                            if (Zendevex.User.Current.BestScore == 0) {
                                return;
                            }
                            //if the leaderboard is default/null, then post to the main leaderboard. else, post to the custom named one.
                            if (Zendevex.I.LeaderboardTable == null || Zendevex.I.LeaderboardTable == "highscores" || Zendevex.I.LeaderboardTable == "default" || Zendevex.I.LeaderboardTable == "Default") {
                                Zendevex.I.PostHighscore(Zendevex.User.Current.BestScore, null);
                            }
                            else {
                                Zendevex.I.PostHighscore(Zendevex.User.Current.BestScore, Zendevex.I.LeaderboardTable, null);
                            }
                        }
                    });
                }
            }
            for (int i = 0; i < highscores.Count; i++) {
                string nickname = highscores[i].Nickname;
                if (string.IsNullOrEmpty(nickname)) { nickname = "Anonymous"; }
                int rankIndex = i;
                // The rank shown is the row index plus the page's first rank, so row 0 on page 3
                // reads 21.
                rankIndex += startingRank;

                //Sets the color to grey for the current user's own entry
                Gui.leaderboardeStyle.normal.textColor = Zendevex.User.Current.Pid == highscores[i].Pid ? Color.grey : Color.black;

                GUI.Label(new Rect(ContentRect.x + 8, ContentRect.y + headerOffset, 85, 18), rankIndex.ToString(), Gui.leaderboardeStyle);
                Gui.leaderboardelinkStyle.normal.textColor = Gui.ZendevexBlue;
                Event e = Event.current;
                Rect rectZendevexLink = new Rect(ContentRect.x + 85, ContentRect.y + headerOffset, nicknameWidth, 18);
                // A mouse-down on a name sends the nickname and that player's id.net profile URL
                // to DomInjection; the button below only draws the name.
                if (e.type == EventType.MouseDown && rectZendevexLink.Contains(e.mousePosition)) {
                    string url = "https://www.id.net/profiles/" + highscores[i].Pid.ToString();
                    Zendevex.I.DomInjection(nickname, url);
                }
                // Names of 16 characters or more are cut to their first 14, while a name of
                // exactly 15 is kept whole.
                if (nickname.Length > 15) {
                    nickname = nickname.Substring(0, 14);
                }
                GUI.Button(new Rect(ContentRect.x + 85, ContentRect.y + headerOffset, nicknameWidth, 18), nickname, Gui.leaderboardelinkStyle);
                if (!Zendevex.I.TimerLeaderboard) {
                    GUI.Label(new Rect(ContentRect.x + 85 + nicknameWidth, ContentRect.y + headerOffset, 95, 18), highscores[i].Score.ToString(), Gui.leaderboardeStyle);
                }
                else {
                    // Same millisecond formatting as the personal best above: a score of 61005 is
                    // shown as "01:01:005".
                    TimeSpan t = TimeSpan.FromSeconds(highscores[i].Score / 1000);
                    string gameTime = string.Format("{0:D2}:{1:D2}:{2:D3}",
                    t.Minutes,
                    t.Seconds,
                    (highscores[i].Score - (highscores[i].Score / 1000) * 1000));
                    GUI.Label(new Rect(ContentRect.x + 85 + nicknameWidth, ContentRect.y + headerOffset, 95, 18), gameTime, Gui.leaderboardeStyle);
                }
                GUI.Label(new Rect(ContentRect.x + 80.18868f + nicknameWidth + 95, ContentRect.y + headerOffset, 80, 18), highscores[i].RDate, Gui.leaderboardeStyle);

                headerOffset += 22;
            }

            // The pager row sits at a fixed 275 pixels below the top of ContentRect, however many
            // rows were drawn.
            headerOffset = 275; //put page buttons at end of leaderboards
            Gui.leaderboardeStyle.normal.textColor = Color.black;
            GUI.skin.label.fontSize = 17;
            columnWidth = ContentRect.width / 2.35f;
            GUI.Label(new Rect(ContentRect.x + columnWidth, ContentRect.y + headerOffset, 95, 36), "Page " + Zendevex.I.LeaderboardPage.ToString());
            GUI.skin.label.fontSize = 12;

            // The left arrow appears only after the first page, i.e. when startingRank is greater
            // than 1.
            GUI.enabled = Gui.Interactable && startingRank > 1;
            columnWidth = ContentRect.width / 3.2f;
            if (startingRank > 1) {
                if (GUI.Button(new Rect(ContentRect.x + columnWidth + 10, ContentRect.y + headerOffset, Gui.LeftArrow.width, Gui.LeftArrow.height), Gui.LeftArrow, Gui.linkStyle)) {
                    Zendevex.I.LeaderboardPage--;
                    Zendevex.I.RefreshLeaderboard();
                }
            }
            // The right arrow appears only when this page came back full with 10 entries; a short
            // page is taken to be the last.
            GUI.enabled = Gui.Interactable && !(highscores.Count < 10);
            if (highscores.Count >= 10) {
                if (GUI.Button(new Rect(ContentRect.x + columnWidth + columnWidth - 10, ContentRect.y + headerOffset, Gui.RightArrow.width, Gui.RightArrow.height), Gui.RightArrow, Gui.linkStyle)) {
                    Zendevex.I.LeaderboardPage++;
                    Zendevex.I.RefreshLeaderboard();
                }
            }
            GUI.enabled = Gui.Interactable;

        }

        /// <summary>
        /// Draws one period tab in column index, e.g. index 2 starts at ContentRect.x + 2 ×
        /// buttonWidth. The index is cast to and from Zendevex.LeaderboardMode, so the tab order
        /// 0–3 must match that enum.
        /// </summary>
        private void DrawLeaderboardModeButton (float top, float buttonWidth, int textHeight, string text, int index) {
            bool isCurrentMode = (int)Zendevex.I.LeaderboardModeValue == index;
            GUI.color = isCurrentMode ? Color.grey : Color.white;
            if (GUI.Button(new Rect(ContentRect.x + buttonWidth * index, top, buttonWidth, textHeight), text, Gui.linkStyle)) {
                Zendevex.I.LeaderboardModeValue = (Zendevex.LeaderboardMode)index;
                // Choosing a different period starts again at page 1; clicking the tab that is
                // already selected just reloads the current page.
                if (!isCurrentMode) {
                    Zendevex.I.LeaderboardPage = 1;
                }
                Zendevex.I.RefreshLeaderboard();
            }
        }

        /// <summary>
        /// Clears the status line once new scores arrive; the rows themselves are read from
        /// Zendevex.I.Highscores on every draw.
        /// </summary>
        public void LeaderboardsUpdated (List<Highscore> highscores) {
            Gui.StatusTextColor = Color.white;
            Gui.StatusText = string.Empty;
        }
    }

    /// <summary>
    /// GuiState for displaying a user's unlocked achievements, with buttons to register if
    /// the user is not logged in.
    /// </summary>
    public class ListAchievementsState : GuiState {
        public override string Title { get { return "Achievements"; } }
        public ListAchievementsState (ZendevexGui gui) : base(gui) { }

        /// <summary>
        /// Layout sizes in pixels: each achievement card is 85 high with a 5-pixel gap, so one card
        /// takes 90 pixels of the scroll content.
        /// </summary>
        private const float SMALL_BORDER = 10;
        private const float ACHIEVEMENT_HEIGHT = 85;
        private const float ACHIEVEMENT_SPACE = 5;
        private const int ACHIEVEMENT_BORDER = 5;
        private const int ACHIEVEMENT_BORDER_X2 = 10;
        private List<PlayerAchievement> _achievements;
        private Rect _contentRect;
        private Vector2 _scrollDelta;
        private Rect _scrollViewRect;

        protected override void Enter () {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = string.Empty;
        }
        protected override void CustomGui () {
            UpdateRects();
            //display button

            if (!Zendevex.User.LoggedIn()) {
                // Signed-out players get a REGISTER button that closes the window and starts
                // registration; the callback only logs the new nickname.
                if (GUI.Button(new Rect(ScreenCenter.x + 9, ScreenCenter.y - 160, 170, 30), "REGISTER", Gui.registerButStyle)) {
                    Zendevex.I.CloseGui();
                    UpdateSmallRects();
                    Zendevex.I.Register(loginRegisterException =>{
                        if (loginRegisterException == null && Zendevex.User.LoggedIn()) {
                            Debug.Log("User logged in: Nickname: " + Zendevex.User.Current.Nickname);
                        }
                    });
                }
            }
            // Nothing is listed until AchievementListUpdated has supplied a non-empty list.
            if (_achievements != null && _achievements.Count > 0) {
                DisplayAchievements(_achievements);
            }
        }

        private void DisplayAchievements (List<PlayerAchievement> achievements) {
            GUI.color = new Color(.8f, .8f, .8f); //the giant grey box
            GUI.Box(ContentRect, string.Empty);
            GUI.color = Color.white;
            // Scrolls the cards inside _scrollViewRect. The vertical bar is always shown, which is
            // why UpdateRects makes the content 20 pixels narrower.
            _scrollDelta = GUI.BeginScrollView(_scrollViewRect, _scrollDelta, _contentRect, false, true);

            Rect achievementRect = _contentRect;
            achievementRect.height = ACHIEVEMENT_HEIGHT;
            // Cards are stacked top to bottom, each placed 90 pixels below the one before.
            foreach (PlayerAchievement achievement in achievements) {
                DrawAchievement(achievement, achievementRect);
                achievementRect.y += (ACHIEVEMENT_HEIGHT + ACHIEVEMENT_SPACE);
            }
            GUI.EndScrollView();
        }

        private void DrawAchievement (PlayerAchievement achievement, Rect bounds) {
            // Locked achievements are drawn with GUI disabled, which dims the whole card.
            GUI.enabled = achievement.HasUserUnlocked;
            // Keeps the label font size and alignment so they can be restored at the end; the
            // label text colour is instead set to black when the card is done.
            int fontSize = GUI.skin.label.fontSize;
            TextAnchor alignment = GUI.skin.label.alignment;

            GUI.color = new Color(0.1f, 0.1f, 0.1f);
            GUI.Box(bounds, string.Empty);

            // Icon edge: 85 − 10 − 10 − 5 − 10 = 50 pixels, which leaves room under the icon for
            // the difficulty bar and the subtitle line.
            float iconSize = bounds.height - SMALL_BORDER - SMALL_BORDER - ACHIEVEMENT_SPACE - SMALL_BORDER;
            Rect iconRect = new Rect(bounds.x + ACHIEVEMENT_SPACE, bounds.y + ACHIEVEMENT_SPACE, iconSize, iconSize);
            GUI.color = Color.white;
            GUI.Box(iconRect, achievement.IconTexture); // Display achievement texture

            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.fontSize = 12;

            GUI.color = Color.white;
            float dataXOffset = iconSize + SMALL_BORDER;
            Rect titleRect = new Rect(bounds.x + dataXOffset, bounds.y + ACHIEVEMENT_SPACE, bounds.width - dataXOffset - ACHIEVEMENT_SPACE, 20);
            GUI.Label(titleRect, achievement.achievement);

            GUI.skin.label.normal.textColor = achievement.HasUserUnlocked ? Color.white : Color.white;
            GUI.skin.label.fontSize = 10;
            Rect detailRect = titleRect;
            detailRect.height = 50;
            detailRect.y += 20;
            GUI.Label(detailRect, achievement.description);


            Color difficultyColor = AchievementColor(achievement.DifficultyValue);

            // A 5-pixel bar in the difficulty colour, as wide as the icon and 5 pixels below it.
            Rect difficultyRect = new Rect(bounds.x + ACHIEVEMENT_SPACE, iconRect.y + iconRect.height + ACHIEVEMENT_SPACE, iconRect.width, ACHIEVEMENT_SPACE);
            GUI.color = difficultyColor;
            GUI.Box(difficultyRect, string.Empty);
            GUI.color = Color.white;

            Rect subTitleRect = new Rect(bounds.x + 5, bounds.y + (bounds.height - 20), bounds.width - SMALL_BORDER, 20);
            GUI.skin.label.fontSize = 10;
            GUI.skin.label.normal.textColor = difficultyColor;
            // Both labels share one rect: the difficulty name is left-aligned, then the lock
            // status is drawn right-aligned on the same line.
            GUI.Label(subTitleRect, achievement.DifficultyValue.ToString());
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.alignment = TextAnchor.MiddleRight;
            GUI.Label(subTitleRect, achievement.HasUserUnlocked ? "Unlocked" : "Locked");

            GUI.skin.label.fontSize = fontSize;
            GUI.skin.label.alignment = alignment;
            GUI.skin.label.normal.textColor = Color.black;
        }

        /// <summary>
        /// Maps each known difficulty to a colour; any other value throws, which would break
        /// drawing the whole list.
        /// </summary>
        private static Color AchievementColor (PlayerAchievement.Difficulty difficultyValue) {
            switch (difficultyValue) {
            case PlayerAchievement.Difficulty.Easy:
                return Color.green;
            case PlayerAchievement.Difficulty.Medium:
                return Color.yellow;
            case PlayerAchievement.Difficulty.Hard:
                return Color.red;
            case PlayerAchievement.Difficulty.Unknown:
                return Color.grey;
            default:
                throw new InvalidOperationException("No color for Difficulty " + difficultyValue);
            }
        }

        /// <summary>
        /// Extends the shared layout with the scroll geometry: the viewport is ContentRect inset by
        /// 10 pixels on every side. Its content height is 90 pixels per achievement of the current
        /// user, but never less than the viewport height; e.g. 5 achievements need 450 pixels.
        /// </summary>
        public override void UpdateRects () {
            base.UpdateRects();
            _scrollViewRect = ReduceByBorder(ContentRect, SMALL_BORDER);
            _contentRect = _scrollViewRect;
            _contentRect.width -= 20;
            _contentRect.height = Mathf.Max(Zendevex.User.Current.Achievements.Count * 90, _scrollViewRect.height);
        }

        /// <summary>
        /// Shrinks a rect by the same border on all four sides, e.g. a border of 10 moves the
        /// origin by (10, 10) and takes 20 off the width and height.
        /// </summary>
        private Rect ReduceByBorder (Rect startingRect, float border) {
            float bothBorders = border * 2;
            return new Rect(startingRect.x + border, startingRect.y + border, startingRect.width - bothBorders, startingRect.height - bothBorders);
        }

        /// <summary>
        /// Stores the new list and starts caching each achievement's data through the GUI
        /// component. It also counts how many are unlocked and writes a matching status line.
        /// </summary>
        public void AchievementListUpdated (List<PlayerAchievement> achievements) {
            _achievements = achievements;
            int unlockedAchievementCount = 0;
            foreach (PlayerAchievement achievement in _achievements) {
                achievement.AsyncCache(Gui);
                unlockedAchievementCount = achievement.HasUserUnlocked ? unlockedAchievementCount + 1 : unlockedAchievementCount;
            }
            UpdateRects();
            Gui.StatusTextColor = Color.grey;
            // One unlocked achievement gives the singular wording, any other count above zero the
            // plural. Signed-out players get no message, and an empty list says none were set up.
            if (achievements.Count > 0) {

                if (unlockedAchievementCount == 0) {
                    Gui.StatusText = "No Achievements unlocked. ";
                }
                else if (unlockedAchievementCount == 1) {
                    Gui.StatusText = "Congratulations! You have unlocked " + unlockedAchievementCount + " achievement.";
                }
                else {
                    Gui.StatusText = "Congratulations! You have unlocked " + unlockedAchievementCount + " achievements.";
                }
                if (!Zendevex.User.LoggedIn()) {
                    Gui.StatusText = string.Empty;
                }
            }
            else {
                Gui.StatusText = "The developer has not set up any achievements.";
            }

        }
    }

    public class ListUserLevelsState : GuiState {
        public override string Title { get { return "User Levels"; } }
        public ListUserLevelsState (ZendevexGui gui) : base(gui) { }

        private int _pageIndex = 0;

        protected override void Enter () {
            Gui.StatusTextColor = Color.grey;
            Gui.StatusText = "Loading worldwide user maps...";

            // Each time this screen opens it starts again at the first page.
            _pageIndex = 0;
        }

        protected override void CustomGui () {
            ListUserLevels(Zendevex.User.Current.Achievements, _pageIndex);
        }

        private void ListUserLevels (List<PlayerAchievement> achievements, int startIndex) {
        }
    }

    /// <summary>
    /// GuiState for displaying the Zendevex GUI's closed state.
    /// </summary>
    public class ClosedState : GuiState {
        public override string Title { get { return string.Empty; } }

        public ClosedState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {
            // With useGUILayout off, OnGUI stops right after the shortcut checks, so no state is
            // drawn while closed; Exit turns it back on.
            Gui.useGUILayout = false;
            Zendevex.I.CloseGui();
        }

        protected override void Exit () {
            Gui.useGUILayout = true;
        }

        protected override void CustomGui () { }
    }

    /// <summary>
    /// GuiState for displaying the Zendevex GUI's closing state.
    /// </summary>
    public class ClosingState : GuiState {
        public override string Title { get { return "Zendevex"; } }

        public ClosingState (ZendevexGui gui) : base(gui) { }

        protected override void Enter () {
            // Appends to the current message, so "Logged out" becomes "Logged out. Closing" and
            // then gains three more dots.
            Gui.StatusText += ". Closing";
            Gui.Interactable = true;
            Gui.StartCoroutine(CR_MoveToClosedState());
        }

        /// <summary>
        /// Adds one dot every 0.1 seconds, three times, then switches to ClosedState, about 0.3
        /// seconds after entering. It runs as a coroutine on the GUI component.
        /// </summary>
        private IEnumerator CR_MoveToClosedState () {
            for (int i = 0; i < 3; ++i) {
                yield return new WaitForSeconds(0.1f);
                Gui.StatusText += ".";
            }

            Gui.Cfsm.SetState<ClosedState>();
        }

        protected override void CustomGui () { }
    }

    /// <summary>
    /// Base Gui Class, used for defining the constant values of how Zendevex appears on screen.
    /// </summary>
    public abstract class GuiState : State {
        /// <summary>
        /// Size of the large window. The small-window height constant is 420, and UpdateSmallRects
        /// takes 120 off it to get 300.
        /// </summary>
        public const float GUI_WIDTH = 390;
        public const float GUI_HEIGHT = 390;
        public const float GUI_WIDTH_SmallRect = GUI_WIDTH + 10;
        public const float GUI_HEIGHT_SmallRect = GUI_HEIGHT + 30;
        public const float CLOSE_BUTTON_WIDTH_HEIGHT = 25;
        /// <summary>
        /// Space kept at the top of the window for the title bar and status text (25 + 40 = 65);
        /// ContentRect starts 10 pixels below it.
        /// </summary>
        public const float STATUS_TEXT_END_OFFSET = CLOSE_BUTTON_WIDTH_HEIGHT + 40;
        public abstract string Title { get; }
        protected readonly ZendevexGui Gui;
        /// <summary>
        /// Static, like BoxRect and ContentRect, so every state shares the same geometry; whichever
        /// state last called UpdateRects or UpdateSmallRects decides it.
        /// </summary>
        public static Vector2 ScreenCenter;

        protected abstract void CustomGui ();

        protected GuiState (ZendevexGui gui) : base(null, null, null) {
            Gui = gui;
        }

        public static Rect BoxRect { get; private set; }
        public static Rect ContentRect { get; private set; }

        /// <summary>
        /// Returns true only when the screen size has changed the centre. The centre is offset by
        /// −95, −3: on a 1280×720 screen it is (545, 357).
        /// </summary>
        public static bool RefreshScreenCenter () {
            Vector2 center = new Vector2(Screen.width * 0.5f - 95f, Screen.height * 0.5f - 3f);
            if (center == ScreenCenter) { return false; }
            ScreenCenter = center;
            return true;
        }

        /// <summary>
        /// Draws the email field, the optional nickname field and the password field from the given
        /// offset down in 40-pixel steps. With the default 65 they land at centre −65, −25 and +15.
        /// In read-only mode the typed text is ignored and no password row is drawn. The returned
        /// rect is only an estimate of where the fields end.
        /// </summary>
        protected Rect EmailNicknamePasswordFields (int yOffset = 65, bool includeNicknameField = false, bool readOnly = false) {

            GUI.enabled = Gui.Interactable;
            GUI.skin.label.fontSize = 15;
            Rect fieldsRect = new Rect(ContentRect.x, ContentRect.y, ContentRect.width, 30);
            GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 95, 22), "Email");
            fieldsRect.y += CLOSE_BUTTON_WIDTH_HEIGHT;
            // The field always shows User.Current.Email; it is only written back when readOnly is
            // false.
            string email = GUI.TextField(new Rect(ScreenCenter.x + 40, ScreenCenter.y - yOffset, 170, 22), Zendevex.User.Current.Email);
            if (!readOnly) { Zendevex.User.Current.Email = email; }

            yOffset -= 40;
            fieldsRect.y += 40;
            if (includeNicknameField) {
                GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 95, 22), "Nickname");
                fieldsRect.y += CLOSE_BUTTON_WIDTH_HEIGHT;
                string nickname = GUI.TextField(new Rect(ScreenCenter.x + 40, ScreenCenter.y - yOffset, 170, 22), Zendevex.User.Current.Nickname);
                fieldsRect.y += 40;
                if (!readOnly) { Zendevex.User.Current.Nickname = nickname; }
                yOffset -= 40;
            }

            if (!readOnly) {
                GUI.Label(new Rect(ScreenCenter.x - 50, ScreenCenter.y - yOffset, 95, 22), "Password");
                fieldsRect.y += CLOSE_BUTTON_WIDTH_HEIGHT;
                Gui.PasswordField = GUI.PasswordField(new Rect(ScreenCenter.x + 40, ScreenCenter.y - yOffset, 170, 22), Gui.PasswordField, '*');
            }

            fieldsRect.y += 55f;
            //after the fields, back to the default font size for the next state.
            GUI.skin.label.fontSize = 0;

            return fieldsRect;
        }

        /// <summary>
        /// Draws one frame of the window: skin and frame first, then the state's own controls, then
        /// the status text, the close button and the logo on top. The frame box is drawn with
        /// BoxRect as it stood before CustomGui ran, while the parts after it use the value
        /// CustomGui leaves behind.
        /// </summary>
        public void ShowGui () {
            GUI.skin = Gui.Skin;
            GUI.skin.font = Gui.Font;
            GUI.skin.settings.cursorColor = Color.black;
            GUI.color = Color.white;

            // Draw main window
            GUI.Box(BoxRect, Title);
            // States draw with input switched off while a request is pending; GUI.enabled is set
            // back to true afterwards, so the status text and close button always work.
            GUI.enabled = Gui.Interactable;
            CustomGui();
            GUI.color = Color.white;
            GUI.enabled = true;
            //Loading Gif
            if (!Gui.Interactable) { GUI.DrawTexture(new Rect(ScreenCenter.x + 70, ScreenCenter.y, 60, 60), Gui.LoadingImage); }

            // Draw status text
            GUI.TextArea(new Rect(BoxRect.x + 33f, BoxRect.y + 33f + 5, BoxRect.width - 46f - 0.2f, 60), Gui.StatusText, Gui.responseStyle);

            // Draw close button
            if (GUI.Button(new Rect(BoxRect.x + BoxRect.width - CLOSE_BUTTON_WIDTH_HEIGHT - 6, BoxRect.y + 3, CLOSE_BUTTON_WIDTH_HEIGHT, CLOSE_BUTTON_WIDTH_HEIGHT), Gui.CloseButtonTexture, GUIStyle.none)) {
                // Closing the window also clears the timer and reverse leaderboard flags, so the
                // next leaderboard opens in plain score mode.
                Zendevex.I.CloseGui();
                Zendevex.I.TimerLeaderboard = false;
                Zendevex.I.ReverseLeaderboard = false;
            }
            //Zendevex Company Logo URL upkeep
            Event e = Event.current;
            // The logo rect sits in the bottom-right corner of the window. As with the other
            // links, the site opens on mouse-down inside it, and the button drawn after only shows
            // the texture.
            Rect rect = new Rect(BoxRect.x + (BoxRect.width - Gui.CompanyLogo.width - 6), BoxRect.y + (BoxRect.height - Gui.CompanyLogo.height - 3.3f), Gui.CompanyLogo.width, Gui.CompanyLogo.height);
            if (e.type == EventType.MouseDown && rect.Contains(e.mousePosition)) {
                Application.OpenURL("https://www.id.net");
            }
            // Draw zendevex company logo
            GUI.Button(new Rect(BoxRect.x + (BoxRect.width - Gui.CompanyLogo.width - 6), BoxRect.y + (BoxRect.height - Gui.CompanyLogo.height - 3.3f), Gui.CompanyLogo.width, Gui.CompanyLogo.height), Gui.CompanyLogo, Gui.linkStyle);
        }

        /// <summary>
        /// When the screen centre moves, both layouts are recomputed. The small one runs second, so
        /// it is what stays in the shared rects until a state picks its own layout while drawing.
        /// </summary>
        protected override void Update () {
            if (RefreshScreenCenter()) {
                UpdateRects();
                UpdateSmallRects();
            }
        }

        /// <summary>
        /// Large layout: a 390×390 box with its top-left at centre (−101, −194). ContentRect is
        /// inset 10 pixels at the sides and starts 75 pixels below the top; its height is 390 − 65
        /// − 35 = 290, so on 1280×720 it is (454, 238, 370, 290).
        /// </summary>
        public virtual void UpdateRects () {
            BoxRect = new Rect(ScreenCenter.x - 101f, ScreenCenter.y - 194f, GUI_WIDTH, GUI_HEIGHT);
            ContentRect = new Rect(BoxRect.x + 10, BoxRect.y + STATUS_TEXT_END_OFFSET + 10, BoxRect.width - 20, BoxRect.height - STATUS_TEXT_END_OFFSET - (CLOSE_BUTTON_WIDTH_HEIGHT + 10));
        }

        /// <summary>
        /// Small layout: a 333.33×300 box with its top-left at centre (−71, −150). ContentRect is
        /// 313.33 wide and 300 − 65 − 35 = 200 high.
        /// </summary>
        public virtual void UpdateSmallRects () {
            BoxRect = new Rect(ScreenCenter.x - 71f, ScreenCenter.y - 150f, 333.3333f, GUI_HEIGHT_SmallRect - 120);
            ContentRect = new Rect(BoxRect.x + 10, BoxRect.y + STATUS_TEXT_END_OFFSET + 10, BoxRect.width - 20, BoxRect.height - STATUS_TEXT_END_OFFSET - (CLOSE_BUTTON_WIDTH_HEIGHT + 10));
        }
    }
}
