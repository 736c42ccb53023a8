/*
 * Runs the front-end menu scene. On first load it creates the global manager and restores the
 * audio, sensitivity and quality settings, then switches between NGUI windows as the player
 * clicks. Every panel change goes through the SetPanel coroutine. SetPanel hides the old window,
 * shows the new one, records the current and previous panels, and runs that panel's refresh:
 * campaign locks, inventory icons, shop rows, achievements or difficulty marks. Button clicks
 * arrive in OnClick and are routed by the button's name and its parent's name to per-panel
 * handlers. One shared popup, keyed by the popupBoxState string, carries the confirm and message
 * dialogs. Login runs asynchronously: TryRegisterOrLogin raises a flag that Update polls until
 * GlobalManager reports success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GalraTix;

public class MainMenu : MonoBehaviour {
     
	public GameObject globalManagerPrefab;
	
	public GameObject adsManagerPrefab;
	private static GameObject adsManagerInstance;
	/// <summary>
	/// Static, so it outlives this component. When the menu scene loads again, the check in Awake
	/// finds it set and does not create a second global manager.
	/// </summary>
	private static GameObject globalManagerInstance = null;

	public UILabel welcomeLabelMainPanel;
	public GameObject mainPanelLoginButton;

	public UIWindow loginPanel;
	public UIWindow mainPanel;
	public UIWindow levelSelectPanel;
	public UIWindow campaignOnePanel;
	public UIWindow campaignTwoPanel;
	public UIWindow campaignThreePanel;
	public UIWindow inventoryPanel;
	public UIWindow shopPanel;
	public UIWindow achievementsPanel;
	public UIWindow loadingPanel;
	public UIWindow optionsPanel;
	public UIWindow skillsPanel;
	public UIWindow difficultyPanel;
    public UIWindow exitPanel;
    /// <summary>
    /// Made the current panel while the Zendevex overlay is active, so Escape handling and panel
    /// transitions treat the overlay like any other panel.
    /// </summary>
    public UIWindow zendeVexPanel;

	/// <summary>
	/// Cloned once per profile item by MakeItemUIElement. It needs a UITexture on the root and a
	/// first child with a UITexture, which MenuItem uses as the selection highlight.
	/// </summary>
	public GameObject itemInterfacePrefab;
	/// <summary>
	/// UpdateInventoryFlagElements shows either this item detail area or the general description
	/// area below, never both.
	/// </summary>
	public GameObject inventoryFlagItem;
	public GameObject inventoryFlagDesc;
	public GameObject inventorySellButton;
	public GameObject inventoryEquipButton;
	public GameObject inventoryUnEquipButton;
	
	/// <summary>
	/// Awake turns the children of these roots, in hierarchy order, into the slot arrays, so child
	/// i is slot i of the profile's equipped or inventory array.
	/// </summary>
	public GameObject inventoryEquippedSlotsRoot;
	public GameObject inventoryUnequippedSlotsRoot;
	public GameObject inventoryPlayButton;
	
	public GameObject itemsRoot;
	public GameObject popupBoxRoot;

	/// <summary>
	/// UpdateCampaignSelectButtons shows at most one of these hints: the Hard one on difficulty 1
	/// and the Impossible one on difficulty 2.
	/// </summary>
	public GameObject campaignSelectHardDifTextObj;
	public GameObject campaignSelectImpossibleDifTextObj;
	
	/// <summary>
	/// Each child named Button followed by a number is a level button. The Update*Buttons methods
	/// read the level number from that name.
	/// </summary>
	public GameObject campaignOneButtonsRoot;
	public GameObject campaignTwoButtonsRoot;
	public GameObject campaignThreeButtonsRoot;

	/// <summary>
	/// Child 0 of each quality button is its active marker, lit only when the current quality level
	/// matches that button.
	/// </summary>
	public GameObject optionsLowQualityButton;
	public GameObject optionsMediumQualityButton;
	public GameObject optionsHighQualityButton;
	public UISlider optionsVolumeSlider;
	public UISlider optionsSensitivitySlider;
	
	public UILabel shopCrystalsLabel;
	
	/// <summary>
	/// Template row. It is cloned for each shop entry and left inactive between refreshes, so only
	/// the clones are visible.
	/// </summary>
	public GameObject shopElement;
	/// <summary>
	/// Template row for achievements, used the same way as shopElement.
	/// </summary>
	public GameObject achievementElement;
	
	/// <summary>
	/// Shown over the achievements list when no Zendevex user is logged in.
	/// </summary>
	public GameObject achievementWarningPopup;

	/// <summary>
	/// Slot objects built in Awake. Their lengths set the boundary between equipped and inventory
	/// ids in the combined slot numbering.
	/// </summary>
	private GameObject[] inventoryEquippedSlots;
	private GameObject[] inventoryUnequippedSlots;
    /// <summary>
    /// Copy of QualitySettings.names taken in Awake. Its length defines the low, medium and high
    /// levels as 0, Length/2 and Length-1.
    /// </summary>
    private string[] QualityNames;
    /// <summary>
    /// Says what the popup's Confirm does: "sell item", "buy item N", "quit", "message" or a link
    /// state. ClosePopupBox resets it to empty, and Escape closes the popup only while it is
    /// non-empty.
    /// </summary>
    private string popupBoxState;

    /// <summary>
    /// Written only by SetPanel after the new panel is shown. previousPanel is where Back returns
    /// to from the shop and the inventory.
    /// </summary>
    private UIWindow currentPanel;
    private UIWindow previousPanel;
    
    private AsyncOperation loadingLevelAsync;
    
    /// <summary>
    /// Set the first time the level select panel warns about a full inventory, so that warning
    /// appears once for the life of this component.
    /// </summary>
    private bool inventoryFullWarningSent;

	public AudioClip[] introMusic;
	/// <summary>
	/// Index 0 plays for question popups and index 1 for message popups, so this array needs at
	/// least two clips.
	/// </summary>
	public AudioClip[] messageSound;
	public AudioClip buttonClickSound;
	public AudioClip equipSound;
	public AudioClip campaignClickSound;
	
	/// <summary>
	/// Raised by TryRegisterOrLogin and cleared by Update on the first frame GlobalManager reports
	/// a login.
	/// </summary>
	private bool connectingProfile = false;
	/// <summary>
	/// The panel that was current when the Zendevex overlay opened, restored when the overlay
	/// closes.
	/// </summary>
	private UIWindow panelUnderOverlay;

	void Awake () {

		// ----------- INITIALIZE CONNECTION ---

		ExampleGame_LoadSave.m_isInEditor = false;

		// ----------- INITIALIZE GLOBAL MANAGER ---
		if (globalManagerInstance == null)
		{
			// Only the first MainMenu to wake with a prefab assigned creates the global manager
			// and initializes Zendevex. Later loads of the menu skip both.
			if (globalManagerPrefab)
			{
				// DontDestroyOnLoad keeps the instance across scene changes, matching the static
				// reference that guards this block.
				globalManagerInstance = Instantiate(globalManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				DontDestroyOnLoad(globalManagerInstance);
	            Zendevex.I.Initialize("YOUR_ZENDEVEX_APP_ID", false);
			}
		}
		
		// The slot arrays are sized from the scene, so the number of slot children decides how
		// many slots exist. IsEquippedSlotId and GetRealSlotIndex rely on these lengths.
		int inventoryEquippedSlotsCount = inventoryEquippedSlotsRoot.transform.childCount;
		inventoryEquippedSlots = new GameObject[inventoryEquippedSlotsCount];
		for (int i = 0; i < inventoryEquippedSlotsCount; i++) {
			inventoryEquippedSlots[i] = inventoryEquippedSlotsRoot.transform.GetChild(i).gameObject;
		}
		
		int inventoryUnequippedSlotsCount = inventoryUnequippedSlotsRoot.transform.childCount;
		inventoryUnequippedSlots = new GameObject[inventoryUnequippedSlotsCount];
		for (int i = 0; i < inventoryUnequippedSlotsCount; i++) {
			inventoryUnequippedSlots[i] = inventoryUnequippedSlotsRoot.transform.GetChild(i).gameObject;
		}
		
		// The popup starts hidden and only appears through ShowPopupBox.
		NGUITools.SetActive(popupBoxRoot, false);
        // Read here in Awake because RefreshPlayerSettings, called from Start, indexes into this
        // array.
        QualityNames = QualitySettings.names;
	}

	// Use this for initialization
	void Start () {

		// The web checker is optional. Without one, the domain check and every logo or link
		// handler do nothing.
		WebCheckGameObject webChecker = FindObjectOfType<WebCheckGameObject>();
		if(webChecker!=null){
			webChecker.CheckDomains();
		}

		// Settings are applied before the first panel appears, so the options sliders and markers
		// already show the saved values.
		RefreshPlayerSettings();

		// Music starts half a second after Start, with one clip picked at random by DelayMusic.
		Invoke("DelayMusic",0.5f);

		// The first panel is chosen about 0.01 s later rather than inside Start.
		Invoke ("DelayStart", 0.01f);
	}
	
	void DelayCacheVideo(){
        Debug.Log("cacheRewardedVideo");
	}

	/// <summary>
	/// Maps SelectedCampaign 0, 1 or 2 to its panel. Any other value returns whatever
	/// lastLevelSelectPanel already held, which may be null. SetPanel then falls back to mainPanel.
	/// </summary>
	UIWindow GetLastLevelSelectPanel(){
		if(PlayerProfile.Instance.SelectedCampaign==0){
			lastLevelSelectPanel = campaignOnePanel;
		}
		else if(PlayerProfile.Instance.SelectedCampaign==1){
			lastLevelSelectPanel = campaignTwoPanel;
		}
		else if(PlayerProfile.Instance.SelectedCampaign==2){
			lastLevelSelectPanel = campaignThreePanel;
		}
		return lastLevelSelectPanel;
	}

	/// <summary>
	/// Chooses the first panel. Players returning with the inventory message flag, or already
	/// logged in, land on their last campaign panel. Anyone else sees the login panel while an
	/// automatic login is attempted.
	/// </summary>
	void DelayStart () {
		if(GlobalManager.Instance.showInventoryMsg){
			// The flag is consumed here, so the redirect happens only once.
			GlobalManager.Instance.showInventoryMsg = false;
			StartCoroutine(SetPanel (GetLastLevelSelectPanel(), null, true));

			// The login button and the welcome label's parent are always shown as opposites,
			// depending on whether a Zendevex user is logged in.
			if(Zendevex.User.LoggedIn()){
				NGUITools.SetActive(mainPanelLoginButton, false);
				NGUITools.SetActive (welcomeLabelMainPanel.transform.parent.gameObject, true);
			}
			else{
				NGUITools.SetActive(mainPanelLoginButton, true);
				NGUITools.SetActive (welcomeLabelMainPanel.transform.parent.gameObject, false);
			}
		}
		else if(GlobalManager.Instance.isLoggedIn){
			StartCoroutine(SetPanel (GetLastLevelSelectPanel(), null, true));

			if(Zendevex.User.LoggedIn()){
				NGUITools.SetActive(mainPanelLoginButton, false);
				NGUITools.SetActive (welcomeLabelMainPanel.transform.parent.gameObject, true);
			}
			else{
				NGUITools.SetActive(mainPanelLoginButton, true);
				NGUITools.SetActive (welcomeLabelMainPanel.transform.parent.gameObject, false);
			}

		}
		else {
			StartCoroutine(SetPanel (loginPanel, null, true));
			// Asks for autologin. Update finishes the switch to mainPanel once GlobalManager
			// reports isLoggedIn.
			TryRegisterOrLogin(true, true);
		}
	}
	
	void DelayMusic () {
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to
		// introMusic.Length-1.
		AudioManager.Play(introMusic[UnityEngine.Random.Range(0, introMusic.Length)]);
	}
	
	/// <summary>
	/// Applies saved preferences: volume from "Volume", sensitivity from "Sensitivity" with a
	/// default of 0.5, and quality from "Quality". It then marks the matching quality button.
	/// </summary>
	void RefreshPlayerSettings () {
		if(PlayerPrefs.HasKey("Volume")){
			optionsVolumeSlider.value = PlayerPrefs.GetFloat("Volume");
			// With no saved volume, the slider and the listener keep their scene values.
			AudioListener.volume = optionsVolumeSlider.value;
		}
		
		optionsSensitivitySlider.value = 0.5f;
		if(PlayerPrefs.HasKey("Sensitivity")){
			optionsSensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity");
		}
		
		if(PlayerPrefs.HasKey("Quality")){
			int qualityLevel = PlayerPrefs.GetInt("Quality");
			// A stored level beyond the current quality list is ignored, and the project's active
			// level stays in effect.
			if(qualityLevel < QualityNames.Length){
				QualitySettings.SetQualityLevel(qualityLevel, true);
			}
		}
		else{
            if (QualityNames.Length > 0) {
                // With no saved choice, the middle level is used. For example, six levels give 6/2
                // = 3.
                int qualityLevel = QualityNames.Length / 2;
                QualitySettings.SetQualityLevel(qualityLevel, true);
            }
		}
		
		// A marker lights only when the active level is exactly one of these three. With six
		// levels they are 0, 3 and 5, so levels 1, 2 and 4 light no marker.
		int qualityLow = 0;
		int qualityMedium = QualityNames.Length/2;
		int qualityHigh = QualityNames.Length-1;
		NGUITools.SetActive(optionsLowQualityButton.transform.GetChild(0).gameObject, qualityLow==QualitySettings.GetQualityLevel());
		NGUITools.SetActive(optionsMediumQualityButton.transform.GetChild(0).gameObject, qualityMedium==QualitySettings.GetQualityLevel());
		NGUITools.SetActive(optionsHighQualityButton.transform.GetChild(0).gameObject, qualityHigh==QualitySettings.GetQualityLevel());
	}
	
	void Update () {
		// While the id.net overlay shows a titled state, the menu switches to zendeVexPanel and
		// remembers the panel underneath in panelUnderOverlay. When the overlay closes, or Escape is
		// pressed on it, the remembered panel is restored.
		if (Zendevex.I.Gui.Cfsm != null && Zendevex.I.Gui.Cfsm.ActiveState != null &&
		    Zendevex.I.Gui.Cfsm.ActiveState.Title.Length > 0 && Zendevex.I.Gui.useGUILayout) {
			// settingPanelBusy stops this from starting a new SetPanel every frame while a
			// transition is still running. panelUnderOverlay is stored first because SetPanel
			// overwrites currentPanel.
			if (!settingPanelBusy && currentPanel != zendeVexPanel) {
				panelUnderOverlay = currentPanel;
				StartCoroutine(SetPanel(zendeVexPanel, currentPanel, false));
			}
			else if (!settingPanelBusy && currentPanel == zendeVexPanel && Input.GetKeyDown(KeyCode.Escape)) {
                // Moves the overlay's state machine to its closing state, then brings back the
                // remembered panel.
                Zendevex.I.Gui.Cfsm.SetState<ZendevexGui.ClosingState>();
				StartCoroutine(SetPanel(panelUnderOverlay, currentPanel, false));
            }
        }
		else if (!settingPanelBusy && currentPanel == zendeVexPanel) {
			StartCoroutine(SetPanel(panelUnderOverlay, currentPanel, false));
		}

		// Escape works as a Back key, but only when no transition is running. An open popup with a
		// state comes first; otherwise the listed sub-panels go to mainPanel, and the campaign and
		// difficulty panels go to levelSelectPanel.
		if(Input.GetKeyDown(KeyCode.Escape) && currentPanel!=null && !settingPanelBusy){
			if(popupBoxRoot.activeInHierarchy && popupBoxState.Length>0){
				ClosePopupBox();
			}
			else if(currentPanel==levelSelectPanel || currentPanel==loadingPanel || currentPanel==optionsPanel || currentPanel==skillsPanel
				|| currentPanel==exitPanel || currentPanel==inventoryPanel || currentPanel==shopPanel || currentPanel==achievementsPanel){
				StartCoroutine(SetPanel (mainPanel, currentPanel, false));
			}
			else if(currentPanel==campaignOnePanel || currentPanel==campaignTwoPanel || currentPanel==campaignThreePanel || currentPanel==difficultyPanel){
				StartCoroutine(SetPanel (levelSelectPanel, currentPanel, false));
			}
			else if(currentPanel == mainPanel && !Zendevex.User.LoggedIn()){
				GlobalManager.Instance.LogOut();
				StartCoroutine(SetPanel(loginPanel, currentPanel, true));
			}
		}

		// connectingProfile is set by TryRegisterOrLogin. The first frame after GlobalManager
		// reports logged in, profile data is loaded and the main panel is opened. If the id.net
		// overlay is up, mainPanel is only queued in panelUnderOverlay, so it appears when the overlay
		// closes.
		if(connectingProfile && GlobalManager.Instance.isLoggedIn){
			// Cleared first, so LoadData and the panel switch run once for each TryRegisterOrLogin
			// call.
			connectingProfile = false;
			
			GlobalManager.Instance.LoadData();
			if (currentPanel == zendeVexPanel) panelUnderOverlay = mainPanel;
			else StartCoroutine(SetPanel (mainPanel, currentPanel, true));
			
			if(Zendevex.User.LoggedIn()){
				// The welcome text uses the Zendevex nickname only when a Zendevex user is logged
				// in. Otherwise the label is reset and its parent hidden.
				welcomeLabelMainPanel.text = "Welcome, "+Zendevex.User.Current.Nickname;
				NGUITools.SetActive(mainPanelLoginButton, false);
				NGUITools.SetActive (welcomeLabelMainPanel.transform.parent.gameObject, true);
			}
			else{
				welcomeLabelMainPanel.text = "Welcome ";
				NGUITools.SetActive(mainPanelLoginButton, true);
				NGUITools.SetActive (welcomeLabelMainPanel.transform.parent.gameObject, false);
			}
		}

		// Each frame while the online profile is loaded, the label is rewritten only when the
		// nickname text differs from what it shows.
		if(PlayerProfile.Instance.playerProfileLoadedOnline){
			string welcome = "Welcome, "+Zendevex.User.Current.Nickname;
			if(welcome!=welcomeLabelMainPanel.text){
				welcomeLabelMainPanel.text = welcome;
			}
		}
	}
	
	/// <summary>
	/// Entry point for NGUI button clicks. UIButton.current is the button that fired, and routing
	/// uses its own name and its parent's name. Renaming a button or its parent in the scene
	/// changes which handler runs.
	/// </summary>
	public void OnClick (){

		GameObject clickedButton = UIButton.current.gameObject;
		GameObject parent = UIButton.current.transform.parent.gameObject;

		string buttonName = clickedButton.name;
		string parentName = parent.name;

		// -------- ZENDEVEX
		if(buttonName=="ZendeVexButton")
		{ ZendevexLink();return;}
		// The logo button sends a different menu tag depending on whether the login, main, level
		// select or any other panel is current.
		if(buttonName=="Y8Button"){
			if(currentPanel==loginPanel){
				ClickedLogoLogin();
			}
			else if(currentPanel==mainPanel){
				ClickedLogo();
			}
			else if(currentPanel==levelSelectPanel){
				ClickedLogoCampaignsSelect();
			}
			else{
				ClickedLogoOther();
			}
			return;
		}

		// Parents are matched by exact name, except shop rows, whose names end in an index.
		if(parentName=="LoginPanel"){
			HandleLoginPanelClick(buttonName);
		}
		else if(parentName=="MainPanel"){
			HandleMainPanelClick(buttonName);
		}
		else if(parentName=="LevelsPanel"){
			HandleCampaignSelectPanelClick(buttonName);
		}
		else if(parentName=="CampaignOnePanel"){
			HandleCampaignOnePanelClick(buttonName);
		}
		else if(parentName=="CampaignTwoPanel"){
			HandleCampaignTwoPanelClick(buttonName);
		}
		else if(parentName=="CampaignThreePanel"){
			HandleCampaignThreePanelClick(buttonName);
		}
		else if(parentName=="InventoryPanel"){
			HandleInventoryPanelClick(buttonName);
		}
		else if(parentName=="ShopPanel"){
			HandleShopPanelClick(buttonName);
		}
		else if(parentName.Contains("ShopPanelBuyItem")){
			HandleShopItemBuyClick(buttonName, parentName);
		}
		else if(parentName=="AchievementsPanel" || parentName=="ZendeVexLoginPopupAchievementsPanel"){
			HandleAchievementsPanelClick(buttonName);
		}
		else if(parentName=="AchievementItem"){
			HandleAchievementClaimClick(buttonName, parentName);
		}
		else if(parentName=="OptionsPanel"){
			HandleOptionsPanelClick(buttonName);
		}
		else if(parentName=="DifficultyPanel"){
			HandleDifficultyPanelClick(buttonName);
		}
		else if(parentName=="PopupBox"){
			OnPopupBoxClick(buttonName);
		}
		
		// The click sound plays after the handler, whether or not it did anything. Equip, unequip,
		// sell and buy stay silent here because they have their own sounds or popups. Campaign
		// buttons use a separate clip.
		if(buttonName!="EquipButton" && buttonName!="UnEquipButton" && buttonName!="SellButton" && buttonName!="BuyButton"){
			if(buttonName=="CampaignOneButton" || buttonName=="CampaignTwoButton" || buttonName=="CampaignThreeButton"){
				AudioSource.PlayClipAtPoint(campaignClickSound, Camera.main.transform.position, 0.6f);
			}
			else{
				AudioSource.PlayClipAtPoint(buttonClickSound, Camera.main.transform.position, 0.6f);
			}
		}
	}
	
	/// <summary>
	/// Login asks for a Zendevex login, Register passes the register flag, and Guest skips Zendevex
	/// entirely.
	/// </summary>
	void HandleLoginPanelClick (string buttonName) {
		if(buttonName=="LoginButton"){
			TryRegisterOrLogin(true);
		}
		else if(buttonName=="RegisterButton"){
			TryRegisterOrLogin(true, false, true);
		}
		else if(buttonName=="GuestButton"){
				TryRegisterOrLogin(false);
		}
	}
	
	void HandleMainPanelClick (string buttonName) {
		if(buttonName=="PlayButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="LoginButton"){
			TryRegisterOrLogin(true);
		}
		else if(buttonName=="SkillsButton"){
			StartCoroutine(SetPanel(skillsPanel, currentPanel, false));
		}
		else if(buttonName=="OptionsButton"){
			StartCoroutine(SetPanel(optionsPanel, currentPanel, false));
		}
		else if(buttonName=="InventoryButton"){
			StartCoroutine(SetPanel(inventoryPanel, currentPanel, false));
		}
		else if(buttonName=="ShopButton"){
			StartCoroutine(SetPanel(shopPanel, currentPanel, false));
		}
		else if(buttonName=="AchievementsButton"){
			StartCoroutine(SetPanel(achievementsPanel, currentPanel, false));
		}
		else if(buttonName=="LeaderboardButton"){
			Zendevex.I.Leaderboard();
		}
		else if(buttonName=="EditorButton"){
			// Set before the editor scene loads. Awake resets it to false when the menu loads
			// again.
			ExampleGame_LoadSave.m_isInEditor = true;
			LoadLevel.Load("LE_TDEditor");
		}
		else if(buttonName=="ResetSaveButton"){
			// Resets and saves the profile, then deletes every PlayerPrefs key, including the
			// stored volume, quality and username.
			PlayerProfile.Instance.ResetAll(false);
			PlayerProfile.Instance.SaveProfile(false);
			PlayerPrefs.DeleteAll();
		}
		else if(buttonName=="UnlockAllButton"){
			// Unlocks through the profile and also raises GlobalManager's UnlockAll flag.
			PlayerProfile.Instance.UnlockAll();
			GlobalManager.Instance.UnlockAll = true;
		}
		else if(buttonName=="CrystalsButton"){
			// Adds 1000 crystals to the profile without saving it here.
			PlayerProfile.Instance.ReceiveCrystals(1000);
		}
	}
	
	/// <summary>
	/// Shows the Locked child and hides the Unlocked child, or the reverse.
	/// HandleCampaignSelectPanelClick later reads whether Locked is visible to decide whether to
	/// refuse a click.
	/// </summary>
	void SetLockedCampaignButton(GameObject buttonObj, bool locked){
		GameObject lockedObj = Utils.FindGameObjectChildrenRecursively(buttonObj, "Locked");
		NGUITools.SetActive(lockedObj, locked);
		
		GameObject unlockedObj = Utils.FindGameObjectChildrenRecursively(buttonObj, "Unlocked");
		NGUITools.SetActive(unlockedObj, !locked);
	}
	
	/// <summary>
	/// Sets each campaign button's lock state from profile progress on the selected difficulty. On
	/// Normal, campaign one is always open, campaign two opens once campaign one's Normal progress
	/// reaches GetMaxLevelsFromCampaignType(0), and campaign three once campaign two reaches the
	/// maximum for type 1. A difficulty outside 0 to 2 changes nothing.
	/// </summary>
	void UpdateCampaignSelectButtons () {
		// The buttons are looked up by name under the UI root on every refresh.
		GameObject uiRoot = GameObject.Find("UI Root (2D)");
		GameObject buttonC1 = Utils.FindGameObjectChildrenRecursively (uiRoot, "CampaignOneButton");
		GameObject buttonC2 = Utils.FindGameObjectChildrenRecursively (uiRoot, "CampaignTwoButton");
		GameObject buttonC3 = Utils.FindGameObjectChildrenRecursively (uiRoot, "CampaignThreeButton");
		
		int difficulty = PlayerProfile.Instance.SelectedDifficulty;
		if(difficulty==0){
			SetLockedCampaignButton(buttonC1, false);
			// Example: with a maximum of 10 levels, progress 9 keeps campaign two locked and
			// progress 10 opens it.
			if(PlayerProfile.Instance.CampaignOneProgressD1 < PlayerProfile.GetMaxLevelsFromCampaignType(0)){
				SetLockedCampaignButton(buttonC2, true);
			}
			else{
				SetLockedCampaignButton(buttonC2, false);
			}
			
			if(PlayerProfile.Instance.CampaignTwoProgressD1 < PlayerProfile.GetMaxLevelsFromCampaignType(1)){
				SetLockedCampaignButton(buttonC3, true);
			}
			else{
				SetLockedCampaignButton(buttonC3, false);
			}

			NGUITools.SetActive(campaignSelectHardDifTextObj, false);
			NGUITools.SetActive(campaignSelectImpossibleDifTextObj, false);
		}
		else if(difficulty==1){
			// On Hard, all three campaigns stay locked until campaign three reaches its maximum on
			// Normal.
			if(PlayerProfile.Instance.CampaignThreeProgressD1 < PlayerProfile.GetMaxLevelsFromCampaignType(2)){
				SetLockedCampaignButton(buttonC1, true);
				SetLockedCampaignButton(buttonC2, true);
				SetLockedCampaignButton(buttonC3, true);
			}
			else{
				SetLockedCampaignButton(buttonC1, false);
				SetLockedCampaignButton(buttonC2, false);
				if(PlayerProfile.Instance.CampaignOneProgressD2 < PlayerProfile.GetMaxLevelsFromCampaignType(0)
				   && PlayerProfile.Instance.CampaignTwoProgressD2 < PlayerProfile.GetMaxLevelsFromCampaignType(1)){
					SetLockedCampaignButton(buttonC3, true);
				}
				else{
					SetLockedCampaignButton(buttonC3, false);
				}
			}
			
			NGUITools.SetActive(campaignSelectHardDifTextObj, true);
			NGUITools.SetActive(campaignSelectImpossibleDifTextObj, false);
		}
		else if(difficulty==2){
			// On Impossible, all three campaigns stay locked until campaign three reaches its
			// maximum on Hard.
			if(PlayerProfile.Instance.CampaignThreeProgressD2 < PlayerProfile.GetMaxLevelsFromCampaignType(2)){
				SetLockedCampaignButton(buttonC1, true);
				SetLockedCampaignButton(buttonC2, true);
				SetLockedCampaignButton(buttonC3, true);
			}
			else{
				SetLockedCampaignButton(buttonC1, false);
				SetLockedCampaignButton(buttonC2, false);
				if(PlayerProfile.Instance.CampaignOneProgressD3 < PlayerProfile.GetMaxLevelsFromCampaignType(0)
				   && PlayerProfile.Instance.CampaignTwoProgressD3 < PlayerProfile.GetMaxLevelsFromCampaignType(1)){
					SetLockedCampaignButton(buttonC3, true);
				}
				else{
					SetLockedCampaignButton(buttonC3, false);
				}
			}
			
			NGUITools.SetActive(campaignSelectHardDifTextObj, false);
			NGUITools.SetActive(campaignSelectImpossibleDifTextObj, true);
		}
	}
	
	/// <summary>
	/// A locked level button hides its background and label, shows its Locked child and disables
	/// its UIButton component. Unlocking reverses all four.
	/// </summary>
	void SetSelectLevelButtonLocked (GameObject button, bool locked) {
		GameObject backgroundObj = Utils.FindGameObjectChildrenRecursively(button, "Background");
		GameObject labelObj = Utils.FindGameObjectChildrenRecursively(button, "Label");
		GameObject lockedObj = Utils.FindGameObjectChildrenRecursively(button, "Locked");
		
		if(locked){
			NGUITools.SetActive(backgroundObj, false);
			NGUITools.SetActive(labelObj, false);
			NGUITools.SetActive(lockedObj, true);
			button.GetComponent<UIButton>().enabled = false;
		}
		else{
			NGUITools.SetActive(backgroundObj, true);
			NGUITools.SetActive(labelObj, true);
			NGUITools.SetActive(lockedObj, false);
			button.GetComponent<UIButton>().enabled = true;
		}
	}
	
	/// <summary>
	/// A child named Button followed by n is locked when n-1 is greater than the selected
	/// campaign's progress. For example, progress 2 leaves Button1 to Button3 open and locks
	/// Button4 onward. Children whose suffix is not an integer are left as they are.
	/// </summary>
	void UpdateCampaignOneButtons () {
		int progress = PlayerProfile.Instance.GetSelectedCampaignProgress();
		foreach(Transform childTrans in campaignOneButtonsRoot.transform){
			// IndexOf == 0 requires the name to start with Button. Substring(6) then removes those
			// six letters, so Button12 yields "12".
			if(childTrans.name.Contains("Button") && childTrans.name.IndexOf("Button")==0){
				string levelNumberStr = childTrans.name.Substring(6, childTrans.name.Length-6);
				int levelNumber = -1;
				if(int.TryParse(levelNumberStr, out levelNumber)){
					SetSelectLevelButtonLocked(childTrans.gameObject, (levelNumber-1 > progress));
				}
			}
		}
	}
	
	/// <summary>
	/// Same lock rule as UpdateCampaignOneButtons, applied to campaign two's level buttons.
	/// </summary>
	void UpdateCampaignTwoButtons () {
		int progress = PlayerProfile.Instance.GetSelectedCampaignProgress();
		foreach(Transform childTrans in campaignTwoButtonsRoot.transform){
			if(childTrans.name.Contains("Button") && childTrans.name.IndexOf("Button")==0){
				string levelNumberStr = childTrans.name.Substring(6, childTrans.name.Length-6);
				int levelNumber = -1;
				if(int.TryParse(levelNumberStr, out levelNumber)){
					SetSelectLevelButtonLocked(childTrans.gameObject, (levelNumber-1 > progress));
				}
			}
		}
	}
	
	/// <summary>
	/// Same lock rule as UpdateCampaignOneButtons, applied to campaign three's level buttons.
	/// </summary>
	void UpdateCampaignThreeButtons () {
		int progress = PlayerProfile.Instance.GetSelectedCampaignProgress();
		foreach(Transform childTrans in campaignThreeButtonsRoot.transform){
			if(childTrans.name.Contains("Button") && childTrans.name.IndexOf("Button")==0){
				string levelNumberStr = childTrans.name.Substring(6, childTrans.name.Length-6);
				int levelNumber = -1;
				if(int.TryParse(levelNumberStr, out levelNumber)){
					SetSelectLevelButtonLocked(childTrans.gameObject, (levelNumber-1 > progress));
				}
			}
		}
	}
	
	/// <summary>
	/// The Locked child's active state, set by UpdateCampaignSelectButtons, decides whether a
	/// campaign click is ignored. SelectedCampaign written here is also what
	/// GetLastLevelSelectPanel reads when the menu is entered again.
	/// </summary>
	void HandleCampaignSelectPanelClick (string buttonName) {
		GameObject clickedButton = UIButton.current.gameObject;
		GameObject lockedObj = Utils.FindGameObjectChildrenRecursively(clickedButton, "Locked");
		
		if(buttonName=="CampaignOneButton"){
			if(!lockedObj.activeInHierarchy){
				PlayerProfile.Instance.SelectedCampaign = 0;
				StartCoroutine(SetPanel (campaignOnePanel, currentPanel, false));
			}
		}
		else if(buttonName=="CampaignTwoButton"){
			if(!lockedObj.activeInHierarchy){
				PlayerProfile.Instance.SelectedCampaign = 1;
				StartCoroutine(SetPanel (campaignTwoPanel, currentPanel, false));
			}
		}
		else if(buttonName=="CampaignThreeButton"){
			if(!lockedObj.activeInHierarchy){
				PlayerProfile.Instance.SelectedCampaign = 2;
				StartCoroutine(SetPanel (campaignThreePanel, currentPanel, false));
			}
		}
		else if(buttonName=="BackButton"){
			StartCoroutine(SetPanel (mainPanel, currentPanel, false));
		}
		else if(buttonName=="DifficultyButton"){
			StartCoroutine(SetPanel (difficultyPanel, currentPanel, false));
		}
	}
	
	/// <summary>
	/// The named buttons are checked before the generic level branch. Names such as BackButton also
	/// contain Button and are longer than six characters, and int.Parse on their suffix would
	/// throw.
	/// </summary>
	void HandleCampaignOnePanelClick (string buttonName) {
		if(buttonName=="PlayButton"){
			// PlayButton always loads the resource file test1 rather than a numbered level.
			ExampleGame_LoadSave.m_loadFromResources = true;
			ExampleGame_LoadSave.m_fileName = "test1";
			StartCoroutine(SetPanel (loadingPanel, currentPanel, false));
			LoadLevel.Load("LE_TDGame");
		}
        else if (buttonName == "BackButton") {
            StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
        }
		else if(buttonName=="InventoryButton"){
			StartCoroutine(SetPanel(inventoryPanel, currentPanel, false));
		}
		else if(buttonName=="ShopButton"){
			StartCoroutine(SetPanel(shopPanel, currentPanel, false));
		}
		else if(buttonName.Contains("Button") && buttonName.Length>6){
			int levelNumber = int.Parse(buttonName.Substring(6));
			PlayerProfile.Instance.SelectedLevel = levelNumber-1;
			
			string levelName = "Ice/IceScene0"+levelNumber;
			// The zero pad covers only levels 1 to 9. Level 10 and above use the plain number.
			if(levelNumber>=10)
				levelName = "Ice/IceScene"+levelNumber;
		
			PlayLevel(levelName);
		}
	}
	
	void HandleCampaignTwoPanelClick (string buttonName) {
		if(buttonName=="BackButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="InventoryButton"){
			StartCoroutine(SetPanel(inventoryPanel, currentPanel, false));
		}
		else if(buttonName=="ShopButton"){
			StartCoroutine(SetPanel(shopPanel, currentPanel, false));
		}
		else if(buttonName.Contains("Button") && buttonName.Length>6){
			int levelNumber = int.Parse(buttonName.Substring(6));
			PlayerProfile.Instance.SelectedLevel = levelNumber-1;
			
			string levelName = "Green/GreenScene0"+levelNumber;
			if(levelNumber>=10)
				levelName = "Green/GreenScene"+levelNumber;
			
			PlayLevel(levelName);
		}
	}
	
	void HandleCampaignThreePanelClick (string buttonName) {
		if(buttonName=="BackButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="InventoryButton"){
			StartCoroutine(SetPanel(inventoryPanel, currentPanel, false));
		}
		else if(buttonName=="ShopButton"){
			StartCoroutine(SetPanel(shopPanel, currentPanel, false));
		}
		else if(buttonName.Contains("Button") && buttonName.Length>6){
			int levelNumber = int.Parse(buttonName.Substring(6));
			PlayerProfile.Instance.SelectedLevel = levelNumber-1;
			
			string levelName = "Dragons/DragonScene0"+levelNumber;
			if(levelNumber>=10)
				levelName = "Dragons/DragonScene"+levelNumber;
			
			PlayLevel(levelName);
		}
	}

	/// <summary>
	/// Clones the item prefab under itemsRoot with a reset transform and pairs it with a GameItem
	/// built from the profile entry's id and level. The caller must still place it on a slot and
	/// store it in an icon array.
	/// </summary>
	private MenuItem MakeItemUIElement (PlayerProfile.ProfileItem profileItem) {

		GameObject newItemObj = Instantiate(itemInterfacePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		newItemObj.transform.parent = itemsRoot.transform;
		newItemObj.transform.position = Vector3.zero;
		newItemObj.transform.rotation = Quaternion.identity;
		newItemObj.transform.localScale = Vector3.one;

		GameItem gameItem = GlobalManager.Instance.MakeGameItem(profileItem.itemId, profileItem.itemLevel);
		
		MenuItem menuItem = new MenuItem(newItemObj, gameItem);
		return menuItem;
	}

	/// <summary>
	/// Pairs an icon object with its GameItem. There is no separate selected flag: the highlight
	/// texture on child 0 being enabled is the selected state.
	/// </summary>
	class MenuItem {
		public GameObject itemObj;
		public UITexture itemTextureComp;
		public UITexture selectTextureComp;
		public GameItem gameItem;

		public MenuItem (GameObject _obj, GameItem _gameItem) {
			itemObj = _obj;
			gameItem = _gameItem;
			
			itemTextureComp = itemObj.GetComponent<UITexture>();
			// Child 0 must carry a UITexture. It is switched off here, so new icons start
			// unselected.
			selectTextureComp = itemObj.transform.GetChild(0).GetComponent<UITexture>();
			selectTextureComp.enabled = false;
			
			// The icon image is looked up in the items database by the GameItem's texture key.
			Texture itemTexture = ItemsDataBase.Instance.GetTexture(gameItem.Texture);
			itemTextureComp.mainTexture = itemTexture;
		}
		
		public void SetSelected (bool selected) {
			selectTextureComp.enabled = selected;
		}
		
		public bool GetSelected () {
			return selectTextureComp.enabled;
		}
	}

	/// <summary>
	/// Copies the slot's world position onto the icon and sizes it to 65 by 65 for equipped slots
	/// or 45 by 45 for inventory slots. slotIdx must be valid for the chosen slot array.
	/// </summary>
	private void SetMenuItemPositionOnSlot (MenuItem menuItem, bool equippedSlot, int slotIdx) {
		GameObject slotObj;
		if(equippedSlot){
			slotObj = inventoryEquippedSlots[slotIdx];
		}
		else{
			slotObj = inventoryUnequippedSlots[slotIdx];
		}
		
		menuItem.itemObj.transform.position = slotObj.transform.position;
		
		if(equippedSlot){
			menuItem.itemTextureComp.SetDimensions(65, 65);
			menuItem.selectTextureComp.SetDimensions(65, 65);
		}
		else{
			menuItem.itemTextureComp.SetDimensions(45, 45);
			menuItem.selectTextureComp.SetDimensions(45, 45);
		}
	}

	/// <summary>
	/// These arrays run parallel to the profile's equipped and inventory arrays: index i holds the
	/// icon for profile slot i, or null when that slot is empty. They are created once with 4 and
	/// 16 entries and then reused.
	/// </summary>
	private MenuItem[] equippedItemsObjs;
	private MenuItem[] inventoryItemsObjs;

	/// <summary>
	/// Destroys the icons and nulls the entries but keeps the arrays, so the next build reuses
	/// them.
	/// </summary>
	private void CleanUpInventoryItems () {
		if(equippedItemsObjs!=null){
			for(int i=0; i<equippedItemsObjs.Length; i++){
				if(equippedItemsObjs[i]!=null){
					Destroy(equippedItemsObjs[i].itemObj);
					equippedItemsObjs[i] = null;
				}
			}
		}

		if(inventoryItemsObjs!=null){
			for(int i=0; i<inventoryItemsObjs.Length; i++){
				if(inventoryItemsObjs[i]!=null){
					Destroy(inventoryItemsObjs[i].itemObj);
					inventoryItemsObjs[i] = null;
				}
			}
		}
	}

	/// <summary>
	/// Returns a combined slot id: equipped index i stays i, inventory index i becomes
	/// equippedItemsObjs.Length + i, and an object in neither array gives -1. With 4 equipped
	/// entries, inventory index 3 gives 7.
	/// </summary>
	private int GetCurrentItemSlotId (GameObject itemObj) {
		for(int i=0; i<equippedItemsObjs.Length; i++){
			if(equippedItemsObjs[i]!=null && equippedItemsObjs[i].itemObj==itemObj){
				return i;
			}
		}

		for(int i=0; i<inventoryItemsObjs.Length; i++){
			if(inventoryItemsObjs[i]!=null && inventoryItemsObjs[i].itemObj==itemObj){
				return equippedItemsObjs.Length + i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Splits the combined id by the scene's equipped slot count. This agrees with
	/// GetCurrentItemSlotId while that count equals the length of equippedItemsObjs.
	/// </summary>
	private bool IsEquippedSlotId (int slotId) {
		return (slotId < inventoryEquippedSlots.Length);
	}

	/// <summary>
	/// Reverses the combined id. With four equipped slots, 7 becomes inventory index 3, and
	/// equipped ids pass through unchanged.
	/// </summary>
	private int GetRealSlotIndex (int slotId) {
		if(slotId >= inventoryEquippedSlots.Length){
			return slotId - inventoryEquippedSlots.Length;
		}
		return slotId;
	}

	/// <summary>
	/// Finds the slot nearest the dropped icon across both slot lists, by squared world distance,
	/// and returns its combined id. The first slot checked always becomes the starting best. A drop
	/// counts only when the nearest squared distance is at most 0.1, about 0.32 world units;
	/// otherwise the result is -1.
	/// </summary>
	private int GetItemDragSlotId (Transform itemTransf) {
		int nearestSlotId = -1;
		float nearestDistSqr = 0f;
		for(int i=0; i<inventoryEquippedSlots.Length; i++){
			float distSqr = (itemTransf.position - inventoryEquippedSlots[i].transform.position).sqrMagnitude;
			if(nearestSlotId==-1 || distSqr<nearestDistSqr){
				nearestSlotId = i;
				nearestDistSqr = distSqr;
			}
		}
		
		for(int i=0; i<inventoryUnequippedSlots.Length; i++){
			float distSqr = (itemTransf.position - inventoryUnequippedSlots[i].transform.position).sqrMagnitude;
			if(nearestSlotId==-1 || distSqr<nearestDistSqr){
				nearestSlotId = inventoryEquippedSlots.Length + i;
				nearestDistSqr = distSqr;
			}
		}

		if(nearestDistSqr>0.1f){
			nearestSlotId = -1;
		}

		return nearestSlotId;
	}

	/// <summary>
	/// Scans equipped icons, then inventory icons, and a selected inventory icon replaces an
	/// equipped one found earlier. SelectItem clears all others first, so one selection is the
	/// normal case, and null means nothing is selected.
	/// </summary>
	private MenuItem GetSelectedItem () {
		MenuItem selMenuItem = null;
		for(int i=0; i<equippedItemsObjs.Length; i++){
			if(equippedItemsObjs[i]!=null && equippedItemsObjs[i].GetSelected()){
				selMenuItem = equippedItemsObjs[i];
				break;
			}
		}

		for(int i=0; i<inventoryItemsObjs.Length; i++){
			if(inventoryItemsObjs[i]!=null && inventoryItemsObjs[i].GetSelected()){
				selMenuItem = inventoryItemsObjs[i];
				break;
			}
		}
		
		return selMenuItem;
	}

	private void ClearSelectedItem () {
		for(int i=0; i<equippedItemsObjs.Length; i++){
			if(equippedItemsObjs[i]!=null && equippedItemsObjs[i].GetSelected()){
				equippedItemsObjs[i].SetSelected(false);
			}
		}
		
		for(int i=0; i<inventoryItemsObjs.Length; i++){
			if(inventoryItemsObjs[i]!=null && inventoryItemsObjs[i].GetSelected()){
				inventoryItemsObjs[i].SetSelected(false);
			}
		}
	}

	/// <summary>
	/// Returns null when the slot is empty, so callers that act on the result need an occupied
	/// slot.
	/// </summary>
	private MenuItem GetMenuItem (bool equippedSlot, int slotIdx) {
		return (equippedSlot) ? equippedItemsObjs[slotIdx] : inventoryItemsObjs[slotIdx];
	}

	private void SetMenuItem (MenuItem menuItem, bool equippedSlot, int slotIdx) {
		if(equippedSlot){
			equippedItemsObjs[slotIdx] = menuItem;
		}
		else{
			inventoryItemsObjs[slotIdx] = menuItem;
		}
	}

	/// <summary>
	/// Clearing first leaves exactly one icon highlighted after the call.
	/// </summary>
	private void SelectItem (bool equipped, int index) {
		ClearSelectedItem();
		MenuItem menuItem = GetMenuItem(equipped, index);
		menuItem.SetSelected(true);
	}
	
	/// <summary>
	/// Registered on each icon by UpdateInventoryElements. A click selects the icon or, if it was
	/// already selected, clears the selection, and the side panel is then refreshed.
	/// </summary>
	public void OnItemClicked (GameObject button) {
		int slotId = GetCurrentItemSlotId(button);
		bool equippedSlot = IsEquippedSlotId(slotId);
		int slotIdx = GetRealSlotIndex(slotId);
		
		MenuItem menuItem = GetMenuItem(equippedSlot, slotIdx);
		if(!menuItem.GetSelected()){
			SelectItem(equippedSlot, slotIdx);
		}
		else{
			ClearSelectedItem();	
		}

		UpdateInventoryFlagElements();
	}

	/// <summary>
	/// Called when a dragged icon is released. With no target slot, or when the target is its own
	/// slot, the icon snaps back. Otherwise the profile swaps the two slots and is saved, then the
	/// two icon entries swap as well.
	/// </summary>
	public void OnDragDropRelease (Transform itemTransf) {
		int currentSlotId = GetCurrentItemSlotId(itemTransf.gameObject);
		int nextSlotId = GetItemDragSlotId(itemTransf);
		if(nextSlotId==-1 || currentSlotId==nextSlotId){
			bool currentEquipped = IsEquippedSlotId(currentSlotId);
			int currentSlotIdx = GetRealSlotIndex(currentSlotId);
			MenuItem currMenuItem = GetMenuItem(currentEquipped, currentSlotIdx);
			SetMenuItemPositionOnSlot(currMenuItem, currentEquipped, currentSlotIdx);
		}
		else{
			bool currentEquipped = IsEquippedSlotId(currentSlotId);
			int currentSlotIdx = GetRealSlotIndex(currentSlotId);
			
			bool nextEquipped = IsEquippedSlotId(nextSlotId);
			int nextSlotIdx = GetRealSlotIndex(nextSlotId);

			// The profile swap and save come first, and the icon arrays are then changed to match,
			// so icon index i keeps matching profile slot i.
			PlayerProfile.Instance.SwapItems(currentEquipped, currentSlotIdx, nextEquipped, nextSlotIdx);
			PlayerProfile.Instance.SaveProfile(false);
			
			MenuItem currMenuItem = GetMenuItem(currentEquipped, currentSlotIdx);
			MenuItem nextMenuItem = GetMenuItem(nextEquipped, nextSlotIdx);
			
			if(currMenuItem!=null){
				SetMenuItem(currMenuItem, nextEquipped, nextSlotIdx);
				SetMenuItem(nextMenuItem, currentEquipped, currentSlotIdx);

				SetMenuItemPositionOnSlot(currMenuItem, nextEquipped, nextSlotIdx);
				// The target slot may be empty. Then null moves into the old slot and only the
				// dragged icon is repositioned.
				if(nextMenuItem!=null){
					SetMenuItemPositionOnSlot(nextMenuItem, currentEquipped, currentSlotIdx);
				}
			}

			// The equip sound plays for any accepted move, including a move between two inventory
			// slots.
			AudioSource.PlayClipAtPoint(equipSound, Camera.main.transform.position, 0.6f);
		}

		UpdateInventoryFlagElements();
	}
	
	/// <summary>
	/// Rebuilds every icon from PlayerProfile. Old icons are destroyed, and each non-empty equipped
	/// or inventory entry gets a new icon on slot i, matching profile index i. The profile arrays
	/// must not be longer than 4 and 16 entries, the sizes of these icon arrays.
	/// </summary>
	private void UpdateInventoryElements () {
		CleanUpInventoryItems();
		
		if(equippedItemsObjs==null){
			equippedItemsObjs = new MenuItem[4];
		}
		
		if(inventoryItemsObjs==null){
			inventoryItemsObjs = new MenuItem[16];
		}

		PlayerProfile playerProfile = PlayerProfile.Instance;
		for(int i=0; i<playerProfile.EquipedItems.Length; i++){
			if(!playerProfile.EquipedItems[i].IsEmpty()){
				MenuItem menuItem = MakeItemUIElement(playerProfile.EquipedItems[i]);
				SetMenuItemPositionOnSlot(menuItem, true, i);
				equippedItemsObjs[i] = menuItem;
				
				// Each new icon object gets a fresh listener, because the previous objects were
				// destroyed along with theirs.
				UIEventListener.Get(menuItem.itemObj).onClick += OnItemClicked;
			}
		}
		
		for(int i=0; i<playerProfile.InventoryItems.Length; i++){
			if(!playerProfile.InventoryItems[i].IsEmpty()){
				MenuItem menuItem = MakeItemUIElement(playerProfile.InventoryItems[i]);
				SetMenuItemPositionOnSlot(menuItem, false, i);
				inventoryItemsObjs[i] = menuItem;
				
				UIEventListener.Get(menuItem.itemObj).onClick += OnItemClicked;
			}
		}
		
		// The tutorial check runs after the icons exist because it counts them.
		UpdateInventoryFlagElements();
		CheckInventoryTutorial();
	}
	
	/// <summary>
	/// With nothing selected, shows the description area: the crystal count, then an "Equipped
	/// items:" header and one indented description line per equipped item. The header is added only
	/// if at least one item is equipped. With a selection, shows that item's texture, name,
	/// description and sell worth, plus Equip or UnEquip depending on which side it sits.
	/// </summary>
	public void UpdateInventoryFlagElements () {
		MenuItem selectedItem = GetSelectedItem();

		if(selectedItem==null){
			NGUITools.SetActive (inventoryFlagItem, false);
			NGUITools.SetActive (inventoryFlagDesc, true);
			NGUITools.SetActive (inventorySellButton, false);
			NGUITools.SetActive (inventoryEquipButton, false);
			NGUITools.SetActive (inventoryUnEquipButton, false);
			
			string descText = "Crystals "+PlayerProfile.Instance.Crystals+"\n";

			bool firstTime = true;
			for(int i=0; i<equippedItemsObjs.Length; i++){
				if(equippedItemsObjs[i]!=null){
					if(firstTime){
						descText += "Equipped items:\n";
						firstTime = false;
					}
					descText += " "+equippedItemsObjs[i].gameItem.Description+"\n";
				}
			}

			GameObject tempObj = Utils.FindGameObjectChildrenRecursively (inventoryFlagDesc, "Text");
			tempObj.GetComponent<UILabel>().text = descText;
		}
		else{
			int slotId = GetCurrentItemSlotId(selectedItem.itemObj);
			bool equippedSlot = IsEquippedSlotId(slotId);
				
			NGUITools.SetActive (inventoryFlagItem, true);
			NGUITools.SetActive (inventoryFlagDesc, false);
			NGUITools.SetActive (inventorySellButton, true);
			if(equippedSlot){
				NGUITools.SetActive (inventoryEquipButton, false);
				NGUITools.SetActive (inventoryUnEquipButton, true);
			}
			else{
				NGUITools.SetActive (inventoryEquipButton, true);
				NGUITools.SetActive (inventoryUnEquipButton, false);
			}
			
			// The items database is found by searching the scene on each refresh.
			ItemsDataBase itemsDataBase = FindObjectOfType (typeof(ItemsDataBase)) as ItemsDataBase;
			GameObject tempObj = Utils.FindGameObjectChildrenRecursively (inventoryFlagItem, "Texture");
			tempObj.GetComponent<UITexture>().mainTexture = itemsDataBase.GetTexture(selectedItem.gameItem.Texture);

			tempObj = Utils.FindGameObjectChildrenRecursively (inventoryFlagItem, "Title");
			tempObj.GetComponent<UILabel>().text = ""+selectedItem.gameItem.Name;

			tempObj = Utils.FindGameObjectChildrenRecursively (inventoryFlagItem, "Text");
			tempObj.GetComponent<UILabel>().text = selectedItem.gameItem.Description;
			
			UILabel textLabel = tempObj.GetComponent<UILabel>();
			// The sell worth is appended after the description. For example, a worth of 120 adds a
			// blank line and then "Sell Worth: 120".
			textLabel.text = textLabel.text + "\n\nSell Worth: "+selectedItem.gameItem.GetSellWorth();
		}
	}
	
	private void HandleInventoryPanelClick (string buttonName) {
		if(buttonName=="BackButton"){
			// Back after coming from the shop goes to the last campaign panel instead, so the shop
			// and inventory do not send the player back and forth between each other. If no
			// campaign panel was recorded, SetPanel falls back to mainPanel.
			if(previousPanel==shopPanel){
				previousPanel = lastLevelSelectPanel;
			}
			StartCoroutine(SetPanel(previousPanel, currentPanel, false));
		}
		else if(buttonName=="ShopButton"){
			StartCoroutine(SetPanel(shopPanel, currentPanel, false));
		}
		else if(buttonName=="PlayButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="SellButton") {
			MenuItem selItem = GetSelectedItem();
			string gameItemName = selItem.gameItem.Name;
			int sellWorth = selItem.gameItem.GetSellWorth();
			string popupText = "Are you sure you want to sell "+gameItemName+" for "+sellWorth+" crystals ?";
			popupBoxState = "sell item";
			ShowPopupBox(popupText, true);
		}
		else if(buttonName=="EquipButton") {
			MenuItem selItem = GetSelectedItem();
			int slotId = GetCurrentItemSlotId(selItem.itemObj);
			bool equippedSlot = IsEquippedSlotId(slotId);
			if(!equippedSlot){
				int slotIdx = GetRealSlotIndex(slotId);
				// EquipItemFromInventory returns a string. If it parses as an integer, that is the
				// equipped slot the item went to; anything else is a message shown in a popup. For
				// example, "2" moves the icon to equipped slot 2 and empties its inventory slot.
				string result = PlayerProfile.Instance.EquipItemFromInventory(slotIdx);
				int equippedSlotIdx = -1;
				if(int.TryParse(result, out equippedSlotIdx)){
					SetMenuItem(selItem, true, equippedSlotIdx);
					// The old slot is cleared so the icon arrays keep mirroring the profile.
					SetMenuItem(null, false, slotIdx);
					SetMenuItemPositionOnSlot(selItem, true, equippedSlotIdx);
					selItem.SetSelected(false);
					
					// Save profile
					PlayerProfile.Instance.SaveProfile(false);

					UpdateInventoryFlagElements();

					AudioSource.PlayClipAtPoint(equipSound, Camera.main.transform.position, 0.6f);
				}
				else{
					popupBoxState = "message";
					ShowPopupBox(result, false);
				}
			}
		}
		else if(buttonName=="UnEquipButton") {
			MenuItem selItem = GetSelectedItem();
			int slotId = GetCurrentItemSlotId(selItem.itemObj);
			bool equippedSlot = IsEquippedSlotId(slotId);
			if(equippedSlot){
				int slotIdx = GetRealSlotIndex(slotId);
				// Same string contract as equipping: an integer is the inventory slot the item
				// moved to, and any other text is shown as a message.
				string result = PlayerProfile.Instance.UnEquipItem(slotIdx);
				int inventorySlotIdx = -1;
				if(int.TryParse(result, out inventorySlotIdx)){
					SetMenuItem(selItem, false, inventorySlotIdx);
					SetMenuItem(null, true, slotIdx);
					SetMenuItemPositionOnSlot(selItem, false, inventorySlotIdx);
					selItem.SetSelected(false);
					
					// Save profile
					PlayerProfile.Instance.SaveProfile(false);
					
					UpdateInventoryFlagElements();

					AudioSource.PlayClipAtPoint(equipSound, Camera.main.transform.position, 0.6f);
				}
				else{
					popupBoxState = "message";
					ShowPopupBox(result, false);
				}
			}
		}
		
	}

	private bool Inventory_HasEquippedItem () {
		bool hasEquipped = false;
		for(int i=0; i<equippedItemsObjs.Length; i++){
			if(equippedItemsObjs[i]!=null){
				hasEquipped = true;
				break;
			}
		}
		return hasEquipped;
	}

	/// <summary>
	/// Starts the guided pulse only early in the game, while campaign one's Normal progress is 5 or
	/// less, when nothing is equipped and exactly one inventory icon exists. A running tutorial
	/// coroutine is stopped before a new one starts, so rebuilding the inventory never runs two at
	/// once.
	/// </summary>
	private void CheckInventoryTutorial () {
		if(PlayerProfile.Instance.CampaignOneProgressD1>5){
			return;
		}

		bool hasEquipped = Inventory_HasEquippedItem();
		
		int nonEquippedItems = 0;
		for(int i=0; i<inventoryItemsObjs.Length; i++){
			if(inventoryItemsObjs[i]!=null){
				nonEquippedItems += 1;
			}
		}

		if(!hasEquipped && nonEquippedItems==1){
			if(inventoryTutorial!=null){
				StopCoroutine(inventoryTutorial);
			}
			inventoryTutorial = InventoryTutorial();
			StartCoroutine(inventoryTutorial);
		}
	}

	/// <summary>
	/// Handle to the running tutorial coroutine, kept so CheckInventoryTutorial can stop it.
	/// </summary>
	private IEnumerator inventoryTutorial;

	/// <summary>
	/// Has three stages, each a 0.1 second polling loop that ends early if the player leaves the
	/// inventory. It pulses the lone item until something is selected, pulses Equip until an item
	/// is equipped, then pulses Play until the panel changes.
	/// </summary>
	private IEnumerator InventoryTutorial () {
		yield return new WaitForSeconds(0.1f);

		int inventoryItemIndex = -1;
		for(int i=0; i<inventoryItemsObjs.Length; i++){
			if(inventoryItemsObjs[i]!=null){
				inventoryItemIndex = i;
				break;
			}
		}

		if(inventoryItemIndex>=0){
			// Ten ticks of 0.1 s, so a pulse starts about once per second.
			int popupAnimDelay = 10;

			MenuItem menuItem = inventoryItemsObjs[inventoryItemIndex];
			// The base scale is captured once, so each pulse grows from and returns to the
			// original size rather than a size caught mid-tween.
			Vector3 currentScale = menuItem.itemObj.transform.localScale;
			int delayCount = 0;
			while(GetSelectedItem()==null && currentPanel==inventoryPanel){ // Wait until user selects item
				yield return new WaitForSeconds(0.1f);

				delayCount += 1;
				if(delayCount==popupAnimDelay){
					delayCount = 0;
					// Stopping the running tweens first keeps pulses from stacking. The object
					// grows by 0.085 on each axis over 0.25 s, then after a 0.2 s delay eases back
					// over 1 s.
					iTween.Stop(menuItem.itemObj);
					iTween.ScaleTo(menuItem.itemObj, iTween.Hash("scale", currentScale+new Vector3(0.085f, 0.085f, 0.085f), "time", 0.25f));
					iTween.ScaleTo(menuItem.itemObj, iTween.Hash("scale", currentScale, "time", 1f, "delay", 0.2f));
				}
			}

			currentScale = inventoryEquipButton.transform.localScale;
			delayCount = 0;
			while(!Inventory_HasEquippedItem() && currentPanel==inventoryPanel){ // Wait until user equips item
				yield return new WaitForSeconds(0.1f);
				
				delayCount += 1;
				if(delayCount==popupAnimDelay){
					delayCount = 0;
					iTween.Stop(inventoryEquipButton);
					iTween.ScaleTo(inventoryEquipButton, iTween.Hash("scale", currentScale+new Vector3(0.085f, 0.085f, 0.085f), "time", 0.25f));
					iTween.ScaleTo(inventoryEquipButton, iTween.Hash("scale", currentScale, "time", 1f, "delay", 0.2f));
				}
			}

			currentScale = inventoryPlayButton.transform.localScale;
			delayCount = 0;
			while(currentPanel==inventoryPanel){ // Wait until user goes to campaign
				yield return new WaitForSeconds(0.1f);
				
				delayCount += 1;
				if(delayCount==popupAnimDelay){
					delayCount = 0;
					iTween.Stop(inventoryPlayButton);
					iTween.ScaleTo(inventoryPlayButton, iTween.Hash("scale", currentScale+new Vector3(0.085f, 0.085f, 0.085f), "time", 0.25f));
					iTween.ScaleTo(inventoryPlayButton, iTween.Hash("scale", currentScale, "time", 1f, "delay", 0.2f));
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the shop list from shopItems. Previous rows are destroyed, and the hidden template
	/// is switched on while cloning so the clones start active, then switched off again. Row i sits
	/// at y = -78 * i, so row 3 is at -234, and is named ShopPanelBuyItem followed by i for
	/// HandleShopItemBuyClick to parse.
	/// </summary>
	private void UpdateShopElements () {
		string crystals = "You have "+PlayerProfile.Instance.Crystals+" Crystals";
		shopCrystalsLabel.text = crystals;

		shopElement.SetActive(true);
		Transform shopElementParent = shopElement.transform.parent;
		
		for(int i=0; i<shopElementsList.Count; i++){
			Destroy(shopElementsList[i]);
		}
		shopElementsList.Clear();
		
		ItemsDataBase itemsDatabase = FindObjectOfType(typeof(ItemsDataBase)) as ItemsDataBase;
		for(int i = 0; i < shopItems.Length; i++){
			GameObject newElement = (GameObject)Instantiate(shopElement, Vector3.zero, Quaternion.identity);
			newElement.transform.parent = shopElementParent;
			newElement.transform.localPosition = new Vector3(0, i*-78, 0);
			newElement.transform.localScale = new Vector3(1, 1, 1);
			newElement.name = "ShopPanelBuyItem"+i;
			ShopItem shopItem = shopItems[i];
			GameItem gameItem = GlobalManager.Instance.MakeGameItem(shopItem.itemId, shopItem.itemLvl);
			
			GameObject tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "ItemTexture");
			tempObj.GetComponent<UITexture>().mainTexture = itemsDatabase.GetTexture(gameItem.Texture);
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "ItemName");
			tempObj.GetComponent<UILabel>().text = ""+gameItem.Name;
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "ItemDescription");
			tempObj.GetComponent<UILabel>().text = ""+gameItem.Description;
			
			GameObject buyButton = Utils.FindGameObjectChildrenRecursively (newElement, "BuyButton");
			// The buy button has one child per price, each named by its number. Only the child
			// whose name equals this item's price is shown; for example, a price of 3000 shows the
			// child named 3000. If no child matches, none is shown.
			foreach(Transform child in buyButton.transform){
				string priceStr = child.name;
				int price = -1;
				if(int.TryParse(priceStr, out price)){
					if(price==shopItem.price){
						NGUITools.SetActive(child.gameObject, true);
					}
					else{
						NGUITools.SetActive(child.gameObject, false);
					}
				}
				else{
					NGUITools.SetActive(child.gameObject, false);
				}
			}
			
			shopElementsList.Add(newElement);
		}
		
		// The scrollbars are refreshed after the rows change so the scroll range fits the new
		// list.
		GameObject scrollView = Utils.FindGameObjectChildrenRecursively (shopPanel.gameObject, "ScrollView");
		scrollView.GetComponent<UIScrollView>().UpdateScrollbars();
		
		shopElement.SetActive(false);
	}
	
	private void HandleShopPanelClick (string buttonName) {
		if(buttonName=="BackButton"){
			// Back returns to whichever panel was current before the shop, as recorded by
			// SetPanel.
			StartCoroutine(SetPanel(previousPanel, currentPanel, false));
		}
		else if(buttonName=="InventoryButton"){
			StartCoroutine(SetPanel(inventoryPanel, currentPanel, false));
		}
		else if(buttonName=="PlayButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
	}
	
	/// <summary>
	/// Recovers the row index from the parent's name; for example, ShopPanelBuyItem7 gives
	/// shopItems[7]. Crystals are checked here only to choose between a confirm question and a
	/// shortfall message. The purchase happens on confirm, under the state "buy item 7".
	/// </summary>
	private void HandleShopItemBuyClick (string buttonName, string parentName) {
		string itemPrefix = "ShopPanelBuyItem";
		string indexStr = parentName.Substring(itemPrefix.Length, parentName.Length-itemPrefix.Length);
		int index = -1;
		if(int.TryParse(indexStr, out index)){
			ShopItem shopItem = shopItems[index];
			GameItem gameItem = GlobalManager.Instance.MakeGameItem(shopItem.itemId, shopItem.itemLvl);
			int price = shopItem.price;
			
			if(PlayerProfile.Instance.Crystals >= price){
				string popupText = "Are you sure you want to buy "+gameItem.Name+" for "+price+" crystals ?";
				popupBoxState = "buy item "+index;
				ShowPopupBox(popupText, true);
			}
			else{
				popupBoxState = "message";
				ShowPopupBox("You need more crystals.", false);
			}
		}
	}

	/// <summary>
	/// One shop entry: the item id and level passed to MakeGameItem and ReceiveItem, and the price
	/// in crystals.
	/// </summary>
	public class ShopItem
	{
		public int itemId = -1;
		public int itemLvl = -1;
		public int price = 10000;
		
		public ShopItem (int id, int lvl, int _price) {
			itemId = id;
			itemLvl = lvl;
			price = _price;
		}
	}
	
	private List<GameObject> shopElementsList = new List<GameObject>();
	/// <summary>
	/// The entry order sets the display order and also the index used in row names and buy popup
	/// states, so inserting an entry shifts the index of every later row.
	/// </summary>
	private ShopItem[] shopItems = new ShopItem[] {
		new ShopItem(0,10,1000),
		new ShopItem(1,10,1000),
		new ShopItem(3,20,1000),
		new ShopItem(4,40,1000),
		new ShopItem(5,50,1000),
		new ShopItem(6,40,3000),
		new ShopItem(10,35,3000),
		new ShopItem(13,35,3000),
		new ShopItem(16,35,3000),
		new ShopItem(19,35,3000),
		new ShopItem(22,35,3000),
		new ShopItem(25,35,3000),
		
		new ShopItem(6,80,10000),
		new ShopItem(10,70,10000),
		new ShopItem(13,70,10000),
		new ShopItem(16,70,10000),
		new ShopItem(19,70,10000),
		new ShopItem(22,70,10000),
		new ShopItem(25,70,10000),
		new ShopItem(28,70,10000),
		
		new ShopItem(7,100,30000),
		new ShopItem(8,100,30000),
		new ShopItem(9,100,30000)
	};

	private List<GameObject> achievementElementsList = new List<GameObject>();
	
	/// <summary>
	/// Uses the same rebuild pattern as the shop, with AchievementsManager's items after
	/// UpdateAchievementsProgress. An achievement counts as complete when progress &gt;=
	/// requirementValue: its background and icon stay white, its name turns green and the Claimed
	/// mark shows. Otherwise the background and icon are greyed.
	/// </summary>
	private void UpdateAchievementElements () {
		achievementElement.SetActive(true);
		Transform achievementElementParent = achievementElement.transform.parent;
		
		for(int i=0; i<achievementElementsList.Count; i++){
			Destroy(achievementElementsList[i]);
		}
		achievementElementsList.Clear();
		
		AchievementsManager.Instance.UpdateAchievementsProgress();
		
		ItemsDataBase itemsDatabase = FindObjectOfType(typeof(ItemsDataBase)) as ItemsDataBase;
		for(int i = 0; i < AchievementsManager.Instance.achievementItems.Length; i++){
			AchievementsManager.Achievement achievement = AchievementsManager.Instance.achievementItems[i];
			
			GameObject newElement = (GameObject)Instantiate(achievementElement, Vector3.zero, Quaternion.identity);
			newElement.transform.parent = achievementElementParent;
			newElement.transform.localPosition = new Vector3(0, i*-78, 0);
			newElement.transform.localScale = new Vector3(1, 1, 1);
			newElement.name = "AchievementItem"+i;
			
			bool achievementIsCompleted = (achievement.progress>=achievement.requirementValue);
			
			GameObject tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "Background");
			tempObj.GetComponent<UISprite>().color = (achievementIsCompleted) ? Color.white : Color.gray;
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "ItemTexture");
			// The achievement icon is looked up in the items database by the achievement's name.
			tempObj.GetComponent<UITexture>().mainTexture = itemsDatabase.GetTexture(achievement.name);
			tempObj.GetComponent<UITexture>().color = (achievementIsCompleted) ? Color.white : Color.gray;
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "ItemName");
			tempObj.GetComponent<UILabel>().text = ""+achievement.name;
			tempObj.GetComponent<UILabel>().color = (achievementIsCompleted) ? Color.green : Color.white;
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "ItemDescription");
			// Progress text is appended only for incomplete achievements whose requirement is
			// above 1. For example, progress 40 of 100 adds "(40 / 100)", formatted by
			// GetNumberToGUIString.
			tempObj.GetComponent<UILabel>().text = ""+achievement.description +
				((achievementIsCompleted || achievement.requirementValue==1) ? "" : " ("+UtilsMath.GetNumberToGUIString(achievement.progress)+" / "+UtilsMath.GetNumberToGUIString(achievement.requirementValue)+")");
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "Reward");
			tempObj.GetComponent<UILabel>().text = "Reward\n\n       "+UtilsMath.GetNumberToGUIString(achievement.rewardValue);
			
			tempObj = Utils.FindGameObjectChildrenRecursively (newElement, "Claimed");
			NGUITools.SetActive(tempObj, achievementIsCompleted);
			
			achievementElementsList.Add(newElement);
		}
		
		GameObject scrollView = Utils.FindGameObjectChildrenRecursively (achievementsPanel.gameObject, "ScrollView");
		scrollView.GetComponent<UIScrollView>().UpdateScrollbars();
		
		achievementElement.SetActive(false);
		
		// The login warning is shown whenever no Zendevex user is logged in. Clicking Cancel hides
		// it until the next refresh.
		NGUITools.SetActive(achievementWarningPopup, !Zendevex.User.LoggedIn());
	}
	
	private void HandleAchievementsPanelClick (string buttonName) {
		if(buttonName=="BackButton"){
			StartCoroutine(SetPanel(mainPanel, currentPanel, false));
		}
		else if(buttonName=="InventoryButton"){
			StartCoroutine(SetPanel(inventoryPanel, currentPanel, false));
		}
		else if(buttonName=="PlayButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="LoginButton"){
			// Uses the default arguments, so this is a Zendevex login without autologin or
			// registration.
			TryRegisterOrLogin();
		}
		else if(buttonName=="CancelButton"){
			NGUITools.SetActive(achievementWarningPopup, false);
		}
		
	}
	
	private void HandleAchievementClaimClick (string buttonName, string parentName) {
		string itemPrefix = "AchievementItem";
		string indexStr = parentName.Substring(itemPrefix.Length, parentName.Length-itemPrefix.Length);
		int index = -1;
		if(int.TryParse(indexStr, out index)){
		}
	}
	
	/// <summary>
	/// Applied at once and saved. RefreshPlayerSettings restores it at the next Start.
	/// </summary>
	public void OnVolumeSliderValueChange () {
		AudioListener.volume = optionsVolumeSlider.value;
		PlayerPrefs.SetFloat("Volume", optionsVolumeSlider.value);
	}
	
	/// <summary>
	/// Only saved here. Nothing in the menu reads the sensitivity value back except
	/// RefreshPlayerSettings.
	/// </summary>
	public void OnSensitivitySliderValueChange () {
		PlayerPrefs.SetFloat("Sensitivity", optionsSensitivitySlider.value);
	}
	
	/// <summary>
	/// The quality buttons map to 0, Length/2 and Length-1, as in RefreshPlayerSettings. Each one
	/// applies the level, stores it under "Quality", then refreshes the three markers.
	/// </summary>
	private void HandleOptionsPanelClick (string buttonName) {
		bool qualityChanged = false;
		if(buttonName=="BackButton"){
			StartCoroutine(SetPanel(mainPanel, currentPanel, false));
		}
		else if(buttonName=="LowQualityButton") {
			int qualityLevel = 0;
			QualitySettings.SetQualityLevel(qualityLevel, true);
			PlayerPrefs.SetInt("Quality", qualityLevel);
			qualityChanged = true;
		}
		else if(buttonName=="MediumQualityButton") {
			int qualityLevel = QualityNames.Length/2;
			QualitySettings.SetQualityLevel(qualityLevel, true);
			PlayerPrefs.SetInt("Quality", qualityLevel);
			qualityChanged = true;
		}
		else if(buttonName=="HighQualityButton") {
			int qualityLevel = QualityNames.Length-1;
			QualitySettings.SetQualityLevel(qualityLevel, true);
			PlayerPrefs.SetInt("Quality", qualityLevel);
			qualityChanged = true;
		}
		if(qualityChanged){
			int qualityLow = 0;
			int qualityMedium = QualityNames.Length/2;
			int qualityHigh = QualityNames.Length-1;
			NGUITools.SetActive(optionsLowQualityButton.transform.GetChild(0).gameObject, qualityLow==QualitySettings.GetQualityLevel());
			NGUITools.SetActive(optionsMediumQualityButton.transform.GetChild(0).gameObject, qualityMedium==QualitySettings.GetQualityLevel());
			NGUITools.SetActive(optionsHighQualityButton.transform.GetChild(0).gameObject, qualityHigh==QualitySettings.GetQualityLevel());
		}
	}
	
	/// <summary>
	/// Difficulty 0 is Normal, 1 is Hard and 2 is Impossible. Returning to levelSelectPanel reruns
	/// UpdateCampaignSelectButtons with the new value.
	/// </summary>
	private void HandleDifficultyPanelClick (string buttonName) {
		if(buttonName=="CancelButton"){
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="NormalButton") {
			PlayerProfile.Instance.SelectedDifficulty = 0;
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="HardButton") {
			PlayerProfile.Instance.SelectedDifficulty = 1;
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
		else if(buttonName=="ImpossibleButton") {
			PlayerProfile.Instance.SelectedDifficulty = 2;
			StartCoroutine(SetPanel(levelSelectPanel, currentPanel, false));
		}
	}
	
	/// <summary>
	/// On each difficulty button, the Selected child shows for the chosen difficulty and the Normal
	/// child for the others.
	/// </summary>
	private void UpdateDifficultyElements () {
		int selectedDif = PlayerProfile.Instance.SelectedDifficulty;
		
		GameObject normalButton = Utils.FindGameObjectChildrenRecursively (difficultyPanel.gameObject, "NormalButton");
		GameObject normalSelected = Utils.FindGameObjectChildrenRecursively (normalButton, "Selected");
		NGUITools.SetActive(normalSelected, selectedDif==0);
		GameObject normalNormal = Utils.FindGameObjectChildrenRecursively (normalButton, "Normal");
		NGUITools.SetActive(normalNormal, selectedDif!=0);
		
		GameObject hardButton = Utils.FindGameObjectChildrenRecursively (difficultyPanel.gameObject, "HardButton");
		GameObject hardSelected = Utils.FindGameObjectChildrenRecursively (hardButton, "Selected");
		NGUITools.SetActive(hardSelected, selectedDif==1);
		GameObject hardNormal = Utils.FindGameObjectChildrenRecursively (hardButton, "Normal");
		NGUITools.SetActive(hardNormal, selectedDif!=1);
		
		GameObject impossibleButton = Utils.FindGameObjectChildrenRecursively (difficultyPanel.gameObject, "ImpossibleButton");
		GameObject impossibleSelected = Utils.FindGameObjectChildrenRecursively (impossibleButton, "Selected");
		NGUITools.SetActive(impossibleSelected, selectedDif==2);
		GameObject impossibleNormal = Utils.FindGameObjectChildrenRecursively (impossibleButton, "Normal");
		NGUITools.SetActive(impossibleNormal, selectedDif!=2);
	}
	
	/// <summary>
	/// Confirm acts on popupBoxState, which the caller set when the popup was opened.
	/// </summary>
	public void OnPopupBoxClick (string buttonName) {
		if(buttonName=="CancelButton") {
			ClosePopupBox();
		}
		else if(buttonName=="ConfirmButton"){
			if(popupBoxState=="sell item") {
				// The item is read again from the current selection. Crystals are credited, the
				// profile entry is removed and saved, and every icon is rebuilt, which also leaves
				// nothing selected.
				MenuItem selItem = GetSelectedItem();
				int sellWorth = selItem.gameItem.GetSellWorth();
				PlayerProfile.Instance.ReceiveCrystals(sellWorth);
				
				int slotId = GetCurrentItemSlotId(selItem.itemObj);
				bool equippedSlot = IsEquippedSlotId(slotId);
				int slotIdx = GetRealSlotIndex(slotId);
				PlayerProfile.Instance.RemoveItem(equippedSlot, slotIdx);
				PlayerProfile.Instance.SaveProfile(false);
				
				UpdateInventoryElements();
			}
			else if(popupBoxState=="quit") {
				Application.Quit();
			}
			else if(popupBoxState.Contains("buy item ")) {
				string itemPrefix = "buy item ";
				string indexStr = popupBoxState.Substring(itemPrefix.Length, popupBoxState.Length-itemPrefix.Length);
				int index = -1;
				// ReceiveItem returning 0 or more means the item was placed. Only then is the
				// price passed to GiveCrystals and the profile saved.
				if(int.TryParse(indexStr, out index)){
					ShopItem shopItem = shopItems[index];
					if(PlayerProfile.Instance.ReceiveItem(shopItem.itemId, shopItem.itemLvl)>=0){	
						PlayerProfile.Instance.GiveCrystals(shopItem.price);
						PlayerProfile.Instance.SaveProfile(false);
						UpdateShopElements();
						
						ClosePopupBox();
						
						GameItem gameItem = GlobalManager.Instance.MakeGameItem(shopItem.itemId, shopItem.itemLvl);
						popupBoxState = "message";
						ShowPopupBox("You have bought "+gameItem.Name+".", false);
						// Both outcomes close the question and open a message popup, then return
						// so the ClosePopupBox at the end does not close that message.
						return;
					}
					else{
						ClosePopupBox();
						
						popupBoxState = "message";
						ShowPopupBox("You don't have any space.", false);
						return;
					}
				}
			}
			else if(popupBoxState=="facebook") {
				Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
			}
			else if(popupBoxState=="rategame") {
				Application.OpenURL("market://details?id=com.example.kingsguard");
			}

			ClosePopupBox();
		}
		else if(buttonName=="ConfirmMsgButton"){
			ClosePopupBox();
		}
	}
	
	/// <summary>
	/// Hides the current panel instantly and shows the shared popup. Questions show Cancel and
	/// Confirm, messages show only ConfirmMsg. Callers set popupBoxState before calling, and the
	/// sound plays at volume 0.5 unless playSound is false.
	/// </summary>
	private void ShowPopupBox (string message, bool isQuestion, bool playSound=true) {
		if(playSound){
			if(isQuestion){
				AudioSource.PlayClipAtPoint(messageSound[0], Camera.main.transform.position, 0.5f);
			}
			else{
				AudioSource.PlayClipAtPoint(messageSound[1], Camera.main.transform.position, 0.5f);
			}
		}
		
		NGUITools.SetActive(popupBoxRoot, true);
		if(currentPanel!=null){
			currentPanel.Hide(true);
		}

		GameObject tempObj = Utils.FindGameObjectChildrenRecursively (popupBoxRoot, "Message");
		tempObj.GetComponent<UILabel>().text = message;
		GameObject cancelButton = Utils.FindGameObjectChildrenRecursively (popupBoxRoot, "CancelButton");
		GameObject confirmButton = Utils.FindGameObjectChildrenRecursively (popupBoxRoot, "ConfirmButton");
		GameObject confirmMsgButton = Utils.FindGameObjectChildrenRecursively (popupBoxRoot, "ConfirmMsgButton");
		if(isQuestion){
			NGUITools.SetActive(cancelButton, true);
			NGUITools.SetActive(confirmButton, true);
			NGUITools.SetActive(confirmMsgButton, false);
		}
		else{
			NGUITools.SetActive(cancelButton, false);
			NGUITools.SetActive(confirmButton, false);
			NGUITools.SetActive(confirmMsgButton, true);
		}
	}
	
	/// <summary>
	/// Clears the state, so Escape no longer targets the popup, and shows the current panel again
	/// instantly.
	/// </summary>
	private void ClosePopupBox () {
		popupBoxState = string.Empty;
		NGUITools.SetActive(popupBoxRoot, false);
		if(currentPanel!=null){
			currentPanel.Show(true);
		}
	}
	
	/// <summary>
	/// Writes the level file name into the static ExampleGame_LoadSave fields before the scene load
	/// starts, with the loading panel fading in.
	/// </summary>
	private void PlayLevel (string levelName) {
		ExampleGame_LoadSave.m_loadFromResources = true;
		ExampleGame_LoadSave.m_fileName = levelName;
		StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
		LoadLevel.Load("LE_TDGame");
	}
	
	/// <summary>
	/// The last campaign panel opened, written by SetPanel and GetLastLevelSelectPanel. It stays
	/// null until one is set.
	/// </summary>
	private UIWindow lastLevelSelectPanel;
	/// <summary>
	/// True while a SetPanel transition runs. Update will not start another transition or handle
	/// Escape while it is set.
	/// </summary>
	private bool settingPanelBusy= false;
	/// <summary>
	/// Switches the visible panel and runs that panel's refresh. While it runs, settingPanelBusy is
	/// true, and Update ignores Escape and id.net panel changes until it clears. A null target
	/// falls back to mainPanel. Opening a campaign panel also records it in lastLevelSelectPanel, so
	/// later Back and resume paths return to the last campaign the player viewed.
	/// </summary>
	private IEnumerator SetPanel (UIWindow panel, UIWindow oldPanel=null, bool instant=false, bool waitForFade=true, bool instantHide=false, float delay=0f) {
		if(panel==null){
			panel = mainPanel;
		}

		if(panel==campaignOnePanel){
			lastLevelSelectPanel = campaignOnePanel;
		}
		else if(panel==campaignTwoPanel){
			lastLevelSelectPanel = campaignTwoPanel;
		}
		else if(panel==campaignThreePanel){
			lastLevelSelectPanel = campaignThreePanel;
		}

		settingPanelBusy = true;

		if(delay>0f){
			yield return new WaitForSeconds(delay);
		}
		
		// The old panel fades out first. In a normal transition the new panel waits for the whole
		// fade; for example, a fade of 0.3 s delays Show by 0.3 s.
		if(oldPanel){
			oldPanel.Hide (instant || instantHide);
			if(!instant && !instantHide && waitForFade){
				yield return new WaitForSeconds(oldPanel.fadeDuration);
			}
		}
		
		panel.Show (instant);
		
		// previousPanel takes the old currentPanel here, not the oldPanel argument.
		previousPanel = currentPanel;
		currentPanel = panel;
		
		// Each panel's refresh runs after it is shown, so its contents match the profile as it is
		// now.
		if(currentPanel==levelSelectPanel){
			UpdateCampaignSelectButtons();
		}
		else if(currentPanel==campaignOnePanel){
			UpdateCampaignOneButtons();
		}
		else if(currentPanel==campaignTwoPanel){
			UpdateCampaignTwoButtons();
		}
		else if(currentPanel==campaignThreePanel){
			UpdateCampaignThreeButtons();
		}
		else if(currentPanel==inventoryPanel){
			UpdateInventoryElements();
		}
		else if(currentPanel==shopPanel){
			UpdateShopElements();
		}
		else if(currentPanel==achievementsPanel){
			UpdateAchievementElements();
		}
		else if(currentPanel==difficultyPanel){
			UpdateDifficultyElements();
		}

		// On the level select panel, one pending notice is shown as a popup, and the difficulty
		// notice takes priority over the full-inventory warning. These paths clear
		// settingPanelBusy and end without waiting for the fade.
		if(currentPanel==levelSelectPanel){
			if(GlobalManager.Instance.unlockedDifficultyMsg){
				GlobalManager.Instance.unlockedDifficultyMsg = false;
				popupBoxState = "message";
				ShowPopupBox("New difficulty unlocked!", false);
				
				settingPanelBusy = false;
				yield break;
			}
			else if(PlayerProfile.Instance.IsInventoryFull() && !inventoryFullWarningSent){
				inventoryFullWarningSent = true;
				popupBoxState = "message";
				ShowPopupBox("Warning!\n"+"Your inventory is full.\nYou cannot receive new items.", false);
				
				settingPanelBusy = false;
				yield break;
			}
		}

		// In an animated transition, the busy flag stays set until the new panel's fade finishes.
		if(!instant){
			yield return new WaitForSeconds(panel.fadeDuration);
		}

		settingPanelBusy = false;
	}
	
	void OnEnable () {
	}
	
	void OnDisable () {
	}

	/// <summary>
	/// Logs out, picks the username, raises connectingProfile and starts GlobalManager's register
	/// request. Update completes the login once isLoggedIn turns true. zendevex, autologin and
	/// register are passed on unchanged.
	/// </summary>
	void TryRegisterOrLogin (bool zendevex=true, bool autologin=false, bool register=false) {
		GlobalManager.Instance.LogOut();
		
		string username = string.Empty;
		// A stored name is reused only if it contains "Shooter". Otherwise a name such as
		// Player4821 is generated, with the number from 1111 to 9998, and stored.
		if(PlayerPrefs.HasKey("Username") && PlayerPrefs.GetString("Username").Contains("Shooter")){
			username = PlayerPrefs.GetString("Username");
		}
		else{
			username = "Player"+UnityEngine.Random.Range(1111, 9999);
			PlayerPrefs.SetString ("Username", username);
		}

		connectingProfile = true;
		StartCoroutine(GlobalManager.Instance.RequestRegisterData(username, zendevex, autologin, register));
	}
	
	/// <summary>
	/// Forwards to the web checker when one exists in the scene; otherwise the click does nothing.
	/// </summary>
	public void ClickedMoreGames(){
		WebCheckGameObject webChecker = FindObjectOfType(typeof(WebCheckGameObject)) as WebCheckGameObject;
		if(webChecker!=null){
			webChecker.ClickedMoreGames();
		}
	}
	
	/// <summary>
	/// Each logo handler forwards a tag for the menu where the logo was clicked: main, campaign
	/// select, level or login.
	/// </summary>
	public void ClickedLogo() {
		 WebCheckGameObject webChecker = FindObjectOfType(typeof(WebCheckGameObject)) as WebCheckGameObject;
		 if(webChecker!=null){
		 	webChecker.ClickedLogo("g_mainmenu");
		 }
	}

	public void ClickedLogoCampaignsSelect() {
		WebCheckGameObject webChecker = FindObjectOfType(typeof(WebCheckGameObject)) as WebCheckGameObject;
		if(webChecker!=null){
			webChecker.ClickedLogo("g_campaignmenu");
		}
	}

	public void ClickedLogoOther() {
		WebCheckGameObject webChecker = FindObjectOfType(typeof(WebCheckGameObject)) as WebCheckGameObject;
		if(webChecker!=null){
			webChecker.ClickedLogo("g_levelmenu");
		}
	}

	public void ClickedLogoLogin() {
		WebCheckGameObject webChecker = FindObjectOfType(typeof(WebCheckGameObject)) as WebCheckGameObject;
		if(webChecker!=null){
			webChecker.ClickedLogo("g_loginmenu");
		}
	}
	
	/// <summary>
	/// Forwards the Zendevex link click to the web checker, if one is present.
	/// </summary>
	public void ZendevexLink() {
		WebCheckGameObject webChecker = FindObjectOfType(typeof(WebCheckGameObject)) as WebCheckGameObject;
		if(webChecker!=null){
			webChecker.ZendevexLink();
		}
	}
}
