/*
 * Keeps the player's campaign progress per difficulty, kill and tower counters, crystals, four
 * equipped and sixteen inventory item slots and 151 level scores on one scene object, reachable
 * through the static Instance. Awake allocates the arrays and then reads everything from
 * PlayerPrefs. LoadProfile and SaveProfile map each field to its own PlayerPrefs key. When called
 * with online set and a logged-in user, they also read or post a PlayerData snapshot through
 * Zendevex, and a fetched snapshot is merged in with PlayerData.SaveToProfile. Item methods move
 * id and level pairs between slots by value, with id -1 marking an empty slot, and level
 * completion advances progress one level at a time.
 */
using UnityEngine;
using System;

public class PlayerProfile : MonoBehaviour {

	/// <summary>
	/// Set in Awake; if several PlayerProfile objects wake, Instance refers to the last one.
	/// </summary>
	public static PlayerProfile Instance;

	/// <summary>
	/// Set true at the end of the online fetch callback, whether it brought data or an error;
	/// nothing here sets it back to false.
	/// </summary>
	public bool playerProfileLoadedOnline;

	/// <summary>
	/// Of these three, only SelectedDifficulty is stored in PlayerPrefs; the campaign and level
	/// choice last only for the session.
	/// </summary>
	[NonSerialized] public int SelectedDifficulty;
	[NonSerialized] public int SelectedCampaign;
	[NonSerialized] public int SelectedLevel;

	/// <summary>
	/// Progress per campaign (One, Two and Three are campaign types 0, 1 and 2) and difficulty (D1
	/// to D3 are 0 to 2): the index of the next level to beat, so 0 means none completed.
	/// </summary>
	[NonSerialized] public int CampaignOneProgressD1;
	[NonSerialized] public int CampaignTwoProgressD1;
	[NonSerialized] public int CampaignThreeProgressD1;
	[NonSerialized] public int CampaignOneProgressD2;
	[NonSerialized] public int CampaignTwoProgressD2;
	[NonSerialized] public int CampaignThreeProgressD2;
	[NonSerialized] public int CampaignOneProgressD3;
	[NonSerialized] public int CampaignTwoProgressD3;
	[NonSerialized] public int CampaignThreeProgressD3;
	
	public int Crystals;
	public int ArrowTowersBuilt;
	public int EnemiesKilled;
	public int DragonsKilled;
	public int MagesKilled;
	public int WarriorsKilled;
	public int AchievementsClaimed;

	/// <summary>
	/// One item slot as an id and level pair; id -1 marks it empty, and IsEmpty looks at the id
	/// only.
	/// </summary>
	[Serializable]
	public class ProfileItem {
		public int itemId = -1;
		public int itemLevel = -1;
		public	ProfileItem(int id, int level){
			itemId 		= id;
			itemLevel 	= level;
		}
		public ProfileItem(){
			itemId 		= -1;
			itemLevel 	= -1;
		}
		public void Set(int id, int level){
			itemId 		= id;
			itemLevel 	= level;
		}
		public void Clear(){
			itemId 		= -1;
			itemLevel 	= -1;
		}
		public bool IsEmpty(){
			return itemId == -1;
		}
	}

	/// <summary>
	/// After Awake every element is a ProfileItem object rather than null, and the methods below
	/// change those objects in place.
	/// </summary>
	public ProfileItem[] EquipedItems;
	public ProfileItem[] InventoryItems;


	//SCORE BOARD
	public int[] levelScores;
	
	
	void Awake () {

		Instance = this;

		// The arrays must exist before LoadProfile, which writes into the existing elements
		// instead of creating them.
		EquipedItems 		= new ProfileItem[4];
		for (int i = 0; i < EquipedItems.Length; i++){
			EquipedItems[i] = new ProfileItem();
		}

		InventoryItems 		= new ProfileItem[16];
		for (int i = 0; i < InventoryItems.Length; i++){
			InventoryItems[i] = new ProfileItem();
		}

		// 151 scores, kept under the keys LevelScore0 to LevelScore150.
		levelScores		= new int[151];
		for (int i = 0; i < levelScores.Length; i++){
			levelScores[i] = 0;
		}

		// Called without arguments, so Awake reads only local PlayerPrefs; the online fetch needs
		// LoadProfile(true).
		LoadProfile();
	}

	void Start () {
	}

	void Update () {
	}
	
	/// <summary>
	/// Missing keys fall back to 0, or to -1 for item slots so that they read as empty;
	/// SelectedCampaign and SelectedLevel are not loaded.
	/// </summary>
	public void LoadProfile(bool online = false){
        SelectedDifficulty			= PlayerPrefs.GetInt("SelectedDifficulty",0);

		CampaignOneProgressD1		= PlayerPrefs.GetInt("CampaignOneProgressD1",0);
		CampaignTwoProgressD1		= PlayerPrefs.GetInt("CampaignTwoProgressD1",0);
		CampaignThreeProgressD1		= PlayerPrefs.GetInt("CampaignThreeProgressD1",0);

		CampaignOneProgressD2		= PlayerPrefs.GetInt("CampaignOneProgressD2",0);
		CampaignTwoProgressD2		= PlayerPrefs.GetInt("CampaignTwoProgressD2",0);
		CampaignThreeProgressD2		= PlayerPrefs.GetInt("CampaignThreeProgressD2",0);

		CampaignOneProgressD3		= PlayerPrefs.GetInt("CampaignOneProgressD3",0);
		CampaignTwoProgressD3		= PlayerPrefs.GetInt("CampaignTwoProgressD3",0);
		CampaignThreeProgressD3		= PlayerPrefs.GetInt("CampaignThreeProgressD3",0);
		
		Crystals					= PlayerPrefs.GetInt("Crystals",0);
		ArrowTowersBuilt			= PlayerPrefs.GetInt("ArrowTowersBuilt",0);
		EnemiesKilled				= PlayerPrefs.GetInt("EnemiesKilled",0);
		DragonsKilled				= PlayerPrefs.GetInt("DragonsKilled",0);
		MagesKilled					= PlayerPrefs.GetInt("MagesKilled",0);
		WarriorsKilled				= PlayerPrefs.GetInt("WarriorsKilled",0);

		AchievementsClaimed			= PlayerPrefs.GetInt("AchievementsClaimed",0);
		
		// Each slot uses two keys with the index appended, for example EquipedItemsID0 and
		// EquipedItemsLVL0 for the first equipped slot.
		for (int i = 0; i < EquipedItems.Length; i++){
			EquipedItems[i].itemId		= PlayerPrefs.GetInt("EquipedItemsID" + i,-1);
			EquipedItems[i].itemLevel	= PlayerPrefs.GetInt("EquipedItemsLVL" + i,-1);
		}

		for (int i = 0; i < InventoryItems.Length; i++){
			InventoryItems[i].itemId	= PlayerPrefs.GetInt("InventoryItemsID" + i,-1);
			InventoryItems[i].itemLevel	= PlayerPrefs.GetInt("InventoryItemsLVL" + i,-1);
		}

		//SCORE BOARD
		for (int i = 0; i < levelScores.Length; i++){
			levelScores[i] = PlayerPrefs.GetInt("LevelScore" + i, 0);
		}




		// The callback can run after this method has returned, so the local values are in place
		// first and the merged online values replace them later.
		if(online && Zendevex.User.LoggedIn()) {
			Zendevex.I.Get<PlayerData> ("PlayerData", (keyValuePair, getException) => {
				if(getException  != null) {
					// A missing online key while nothing has been claimed is handled as a first
					// online session: the flag is set, the global handler is called and the local
					// profile is posted as the online copy. This depends on the exception message
					// text.
					if(getException.Message.Contains("Key not found") && AchievementsClaimed == 0) {
						AchievementsClaimed = 1;
						GlobalManager.Instance.OnAchievementsClaim();
						SaveProfile(true);
					}
				} else if(!string.IsNullOrEmpty(keyValuePair.Key)) {
					Debug.Log("Retrieved '" + keyValuePair.Key	
					          + "' with value '" + keyValuePair.Value);
					// The merge changes only memory; the merged values reach PlayerPrefs on a
					// later SaveProfile.
					keyValuePair.Value.SaveToProfile(this);
					// Marks the local profile as joined, so later merges keep local crystals and
					// items.
					if(AchievementsClaimed == 0) {
						AchievementsClaimed = 1;
					}
				}
				playerProfileLoadedOnline = true;
			});
		}
	}
	
	/// <summary>
	/// Writes under exactly the keys LoadProfile reads, so the two must change together; a key
	/// renamed in only one of them would load its default.
	/// </summary>
	public void SaveProfile(bool online = false){
        PlayerPrefs.SetInt("SelectedDifficulty",SelectedDifficulty);

		PlayerPrefs.SetInt("CampaignOneProgressD1",CampaignOneProgressD1);
		PlayerPrefs.SetInt("CampaignTwoProgressD1",CampaignTwoProgressD1);
		PlayerPrefs.SetInt("CampaignThreeProgressD1",CampaignThreeProgressD1);

		PlayerPrefs.SetInt("CampaignOneProgressD2",CampaignOneProgressD2);
		PlayerPrefs.SetInt("CampaignTwoProgressD2",CampaignTwoProgressD2);
		PlayerPrefs.SetInt("CampaignThreeProgressD2",CampaignThreeProgressD2);

		PlayerPrefs.SetInt("CampaignOneProgressD3",CampaignOneProgressD3);
		PlayerPrefs.SetInt("CampaignTwoProgressD3",CampaignTwoProgressD3);
		PlayerPrefs.SetInt("CampaignThreeProgressD3",CampaignThreeProgressD3);
		
		PlayerPrefs.SetInt("Crystals",Crystals);
		PlayerPrefs.SetInt("ArrowTowersBuilt",ArrowTowersBuilt);
		PlayerPrefs.SetInt("EnemiesKilled",EnemiesKilled);
		PlayerPrefs.SetInt("DragonsKilled",DragonsKilled);
		PlayerPrefs.SetInt("MagesKilled",MagesKilled);
		PlayerPrefs.SetInt("WarriorsKilled",WarriorsKilled);
		
		PlayerPrefs.SetInt("AchievementsClaimed",AchievementsClaimed);
		
		for (int i = 0; i < EquipedItems.Length; i++){
			PlayerPrefs.SetInt("EquipedItemsID" 	+ i, EquipedItems[i].itemId);
			PlayerPrefs.SetInt("EquipedItemsLVL" 	+ i, EquipedItems[i].itemLevel);
		}

		for (int i = 0; i < InventoryItems.Length; i++){
			PlayerPrefs.SetInt("InventoryItemsID" 	+ i, InventoryItems[i].itemId);
			PlayerPrefs.SetInt("InventoryItemsLVL" 	+ i, InventoryItems[i].itemLevel);
		}

		//SCORE BOARD
		for (int i = 0; i < levelScores.Length; i++){
			PlayerPrefs.SetInt("LevelScore" + i, levelScores[i]);
		}

		
		
		
		if(online && Zendevex.User.LoggedIn()) {
			// Posts a new snapshot with no callback, so a failed post is not reported here.
			Zendevex.I.Post<PlayerData>("PlayerData", new PlayerData(this), null);
		}
	}

	/// <summary>
	/// Clears fields in memory only; PlayerPrefs keep the old values until SaveProfile runs, and
	/// levelScores are left as they are.
	/// </summary>
	public void ResetAll(bool online = false){
        SelectedDifficulty          = 0;

		CampaignOneProgressD1		= 0;
		CampaignTwoProgressD1		= 0;
		CampaignThreeProgressD1		= 0;

		CampaignOneProgressD2		= 0;
		CampaignTwoProgressD2		= 0;
		CampaignThreeProgressD2		= 0;

		CampaignOneProgressD3		= 0;
		CampaignTwoProgressD3		= 0;
		CampaignThreeProgressD3		= 0;
		
		Crystals					= 0;
		ArrowTowersBuilt			= 0;
		EnemiesKilled				= 0;
		DragonsKilled				= 0;
		MagesKilled					= 0;
		WarriorsKilled				= 0;

		AchievementsClaimed			= 0;
		
		// New arrays replace the old ones, so references held to the former arrays or their items
		// no longer follow the profile.
		EquipedItems 		= new ProfileItem[4];
		for (int i = 0; i < EquipedItems.Length; i++){
			EquipedItems[i] = new ProfileItem();
		}

		InventoryItems 		= new ProfileItem[16];
		for (int i = 0; i < InventoryItems.Length; i++){
			InventoryItems[i] = new ProfileItem();
		}
		
		
		
		if(online && Zendevex.User.LoggedIn()) {
			// Deletes the online copy with no callback.
			Zendevex.I.DeleteKey("PlayerData", null);
		}
	}


	/// <summary>
	/// Sets every campaign to its full level count on all three difficulties (20, 20 and 10) and
	/// does not save.
	/// </summary>
	public void UnlockAll(){
		CampaignOneProgressD1		= GetMaxLevelsFromCampaignType(0);
		CampaignTwoProgressD1		= GetMaxLevelsFromCampaignType(1);
		CampaignThreeProgressD1		= GetMaxLevelsFromCampaignType(2);
		
		CampaignOneProgressD2		= GetMaxLevelsFromCampaignType(0);
		CampaignTwoProgressD2		= GetMaxLevelsFromCampaignType(1);
		CampaignThreeProgressD2		= GetMaxLevelsFromCampaignType(2);
		
		CampaignOneProgressD3		= GetMaxLevelsFromCampaignType(0);
		CampaignTwoProgressD3		= GetMaxLevelsFromCampaignType(1);
		CampaignThreeProgressD3		= GetMaxLevelsFromCampaignType(2);
	}




	/// <summary>
	/// Returns the lowest index whose id is -1, or -1 when all sixteen slots are taken; for ids 7,
	/// -1, -1 it returns 1.
	/// </summary>
	int GetEmptySlotFromInventory(){
		int emptySlot = -1;
		for (int i = 0; i < InventoryItems.Length; i++){
			if(InventoryItems[i].itemId == -1){
				emptySlot = i;
				break;
			}
		}
		return emptySlot;
	}
	
	/// <summary>
	/// Same search over the four equipped slots.
	/// </summary>
	public int GetEmptySlotFromEquipped(){
		int emptySlot = -1;
		for (int i = 0; i < EquipedItems.Length; i++){
			if(EquipedItems[i].itemId == -1){
				emptySlot = i;
				break;
			}
		}
		return emptySlot;
	}

	public bool IsInventoryFull(){
		return GetEmptySlotFromInventory() == -1;
	}
	
	/// <summary>
	/// Returns the slot the item went into, or -1 when the inventory is full, in which case the
	/// item is dropped; nothing is saved here.
	/// </summary>
	public int ReceiveItem(int itemId, int itemLvl){
		int emptySlot = GetEmptySlotFromInventory();
		if(emptySlot != -1){
			InventoryItems[emptySlot].Set(itemId, itemLvl);
		}
		return emptySlot;
	}

	/// <summary>
	/// Returns the stored object itself, so changes made through it alter the inventory.
	/// </summary>
	public ProfileItem GetProfileItemFromInventory(int slot){
		return InventoryItems[slot];
	}


	//Return slotIndex
	public string EquipItemFromInventory(int slotIndex){
		// On success it saves and returns the equipped index as text, such as "2" when slots 0 and
		// 1 are taken; otherwise it returns a message, so callers must tell digits from text. An
		// index outside 0 to 15 throws instead of returning a message.
		int itemId	= InventoryItems[slotIndex].itemId;
		int itemLvl	= InventoryItems[slotIndex].itemLevel;
		
		if(itemId != -1){
			int emptySlot = GetEmptySlotFromEquipped();
			
			if(emptySlot != -1){
				// Clearing the source before setting the target moves the pair, so the item ends
				// up in exactly one slot.
				InventoryItems[slotIndex].Clear();
				EquipedItems[emptySlot].Set(itemId, itemLvl);
				SaveProfile();
				return string.Empty + emptySlot;
			}else{
				return "You have to unequip an item first";
			}
		}else{
			return "Invalid slot";
		}
	}

	//Return slotIndex
	public string UnEquipItem(int equippedSlotIndex){
		// Mirrors EquipItemFromInventory: returns the inventory index as text or a message, and
		// saves only on success.
		int itemId	= EquipedItems[equippedSlotIndex].itemId;
		int itemLvl	= EquipedItems[equippedSlotIndex].itemLevel;
		
		if(itemId != -1){
			int emptySlot = GetEmptySlotFromInventory();
			
			if(emptySlot != -1){
				EquipedItems[equippedSlotIndex].Clear();
				InventoryItems[emptySlot].Set(itemId, itemLvl);
				SaveProfile();
				return string.Empty + emptySlot;
			}else{
				return "There is no more space";
			}
		}else{
			return "Invalid slot";
		}
	}



	/// <summary>
	/// Exchanges values, so each ProfileItem object stays in its array; it works within or across
	/// both arrays, moves empty slots like items, and does not save.
	/// </summary>
	public void SwapItems(bool equippedFrom, int indexFrom, bool equippedTo, int indexTo){
		ProfileItem from 	= equippedFrom ? EquipedItems[indexFrom] : InventoryItems[indexFrom];
		ProfileItem to 		= equippedTo ? EquipedItems[indexTo] : InventoryItems[indexTo];

		int itemIdFrom 	= from.itemId;
		int itemLvlFrom	= from.itemLevel;

		from.Set(to.itemId, to.itemLevel);
		to.Set(itemIdFrom, itemLvlFrom);
	}

	/// <summary>
	/// Empties the slot without saving.
	/// </summary>
	public void RemoveItem(bool equipped, int index){
		if(equipped){
			EquipedItems[index].Clear();
		}else{
			InventoryItems[index].Clear();
		}
	}




	public void ReceiveCrystals(int _crystals){
		Crystals += _crystals;
	}
	
	/// <summary>
	/// Clamps at zero: 5 crystals minus 8 leaves 0, not -3.
	/// </summary>
	public void GiveCrystals(int _crystals){
		Crystals -= _crystals;
		if(Crystals < 0){
			Crystals = 0;
		}
	}
	
	/// <summary>
	/// Every call counts toward EnemiesKilled; only these exact, case-sensitive names also raise a
	/// type counter.
	/// </summary>
	public void AddKill(string enemy){
		EnemiesKilled++;

		if(enemy == "Dragon"){
			DragonsKilled++;
		}
		if(enemy == "Mage"){
			MagesKilled++;
		}
		if(enemy == "Warrior"){
			WarriorsKilled++;
		}
	}

	/// <summary>
	/// Only the exact, case-sensitive name "Arrow Tower" is counted.
	/// </summary>
	public void BuildTower(string towerName){
		if(towerName == "Arrow Tower"){
			ArrowTowersBuilt++;
		}
	}

	public bool OnCompleteCurrentLevel(){
		return OnCompleteLevel(SelectedDifficulty, SelectedCampaign, SelectedLevel);
	}

	/// <summary>
	/// Advances only when level equals the stored progress, that is, the next unbeaten level. With
	/// progress 3, completing level 3 sets 4, saves locally and returns true, while level 2 or 5
	/// returns false. A difficulty or campaign outside 0 to 2 returns false.
	/// </summary>
	public bool OnCompleteLevel(int difficulty, int campaignType, int level){
		if(difficulty == 0){
			if(campaignType == 0){
				if(CampaignOneProgressD1 == level){
					CampaignOneProgressD1 = level + 1;
					SaveProfile();
					
					return true;
				}
			}else if(campaignType == 1){
				if(CampaignTwoProgressD1 == level){
					CampaignTwoProgressD1 = level + 1;
					SaveProfile();
					
					return true;
				}
			}else if(campaignType == 2){
				if(CampaignThreeProgressD1 == level){
					CampaignThreeProgressD1 = level + 1;
					SaveProfile();
					
					return true;
				}
			}
		}else if(difficulty == 1){
			if(campaignType == 0){
				if(CampaignOneProgressD2 == level){
					CampaignOneProgressD2 = level + 1;
					SaveProfile();
					
					return true;
				}
			}else if(campaignType == 1){
				if(CampaignTwoProgressD2 == level){
					CampaignTwoProgressD2 = level + 1;
					SaveProfile();
					
					return true;
				}
			}else if(campaignType == 2){
				if(CampaignThreeProgressD2 == level){
					CampaignThreeProgressD2 = level + 1;
					SaveProfile();
					
					return true;
				}
			}
		}else if(difficulty == 2){
			if(campaignType == 0){
				if(CampaignOneProgressD3 == level){
					CampaignOneProgressD3 = level + 1;
					SaveProfile();
					
					return true;
				}
			}else if(campaignType == 1){
				if(CampaignTwoProgressD3 == level){
					CampaignTwoProgressD3 = level + 1;
					SaveProfile();
					
					return true;
				}
			}else if(campaignType == 2){
				if(CampaignThreeProgressD3 == level){
					CampaignThreeProgressD3 = level + 1;
					SaveProfile();
					
					return true;
				}
			}
		}
		
		return false;
		
	}
	
	public int GetSelectedCampaignProgress(){

		int progress = 0;

		// A difficulty or campaign outside 0 to 2 leaves 0, the same as a campaign with no
		// progress.
		if(SelectedDifficulty == 0){
			if(SelectedCampaign == 0){
				progress = CampaignOneProgressD1;
			}else if(SelectedCampaign == 1){
				progress = CampaignTwoProgressD1;
			}else if(SelectedCampaign == 2){
				progress = CampaignThreeProgressD1;
			}
		}else if(SelectedDifficulty == 1){
			if(SelectedCampaign == 0){
				progress = CampaignOneProgressD2;
			}else if(SelectedCampaign == 1){
				progress = CampaignTwoProgressD2;
			}else if(SelectedCampaign == 2){
				progress = CampaignThreeProgressD2;
			}
		}else if(SelectedDifficulty == 2){
			if(SelectedCampaign == 0){
				progress = CampaignOneProgressD3;
			}else if(SelectedCampaign == 1){
				progress = CampaignTwoProgressD3;
			}else if(SelectedCampaign == 2){
				progress = CampaignThreeProgressD3;
			}
		}


		return progress;
	}

	/// <summary>
	/// 20 levels for campaign types 0 and 1, 10 for type 2, and 0 for any other value.
	/// </summary>
	public static int GetMaxLevelsFromCampaignType(int campaignType){
		
		int maxLevel = 0;
		
		if(campaignType == 0 || campaignType == 1){
			maxLevel = 20;
		}else if(campaignType == 2){
			maxLevel = 10;
		}
		
		return maxLevel;
		
	}


	//SCORE BOARD
	public class PlayerData {

		/// <summary>
		/// Snapshot sent to and read from the online store; it holds no selection fields, so
		/// SelectedDifficulty stays local.
		/// </summary>
		public int CampaignOneProgressD1;
		public int CampaignTwoProgressD1;
		public int CampaignThreeProgressD1;
		public int CampaignOneProgressD2;
		public int CampaignTwoProgressD2;
		public int CampaignThreeProgressD2;
		public int CampaignOneProgressD3;
		public int CampaignTwoProgressD3;
		public int CampaignThreeProgressD3;
		
		public int Crystals;
		public int ArrowTowersBuilt;
		public int EnemiesKilled;
		public int DragonsKilled;
		public int MagesKilled;
		public int WarriorsKilled;
		
		public int AchievementsClaimed;
		
		public ProfileItem[] EquipedItems;
		public ProfileItem[] InventoryItems;
		
		//SCORE BOARD
		public int[] levelScores;


		/// <summary>
		/// Builds an empty snapshot whose arrays are null.
		/// </summary>
		public PlayerData() {}

		public PlayerData(PlayerProfile profile) {
			LoadFromProfile(profile);
		}
		
		/// <summary>
		/// Copies item values into new ProfileItem objects instead of sharing the profile's own, so
		/// later slot changes leave an existing snapshot unchanged; the profile arrays must hold at
		/// least 4, 16 and 151 entries.
		/// </summary>
		public void LoadFromProfile(PlayerProfile profile){
			CampaignOneProgressD1		= profile.CampaignOneProgressD1;
			CampaignTwoProgressD1		= profile.CampaignTwoProgressD1;
			CampaignThreeProgressD1		= profile.CampaignThreeProgressD1;
			CampaignOneProgressD2		= profile.CampaignOneProgressD2;
			CampaignTwoProgressD2		= profile.CampaignTwoProgressD2;
			CampaignThreeProgressD2		= profile.CampaignThreeProgressD2;
			CampaignOneProgressD3		= profile.CampaignOneProgressD3;
			CampaignTwoProgressD3		= profile.CampaignTwoProgressD3;
			CampaignThreeProgressD3		= profile.CampaignThreeProgressD3;
			Crystals					= profile.Crystals;
			ArrowTowersBuilt			= profile.ArrowTowersBuilt;
			EnemiesKilled				= profile.EnemiesKilled;
			DragonsKilled				= profile.DragonsKilled;
			MagesKilled					= profile.MagesKilled;
			WarriorsKilled				= profile.WarriorsKilled;
			AchievementsClaimed			= profile.AchievementsClaimed;
			
			EquipedItems 		= new ProfileItem[4];
			for (int i = 0; i < EquipedItems.Length; i++){
				EquipedItems[i] = new ProfileItem();
				EquipedItems[i].itemId = profile.EquipedItems[i].itemId;
				EquipedItems[i].itemLevel = profile.EquipedItems[i].itemLevel;
			}

			InventoryItems 		= new ProfileItem[16];
			for (int i = 0; i < InventoryItems.Length; i++){
				InventoryItems[i] = new ProfileItem();
				InventoryItems[i].itemId = profile.InventoryItems[i].itemId;
				InventoryItems[i].itemLevel = profile.InventoryItems[i].itemLevel;
			}

			levelScores		= new int[151];
			for (int i = 0; i < levelScores.Length; i++){
				levelScores[i] = profile.levelScores[i];
			}
		}

		public void SaveToProfile(PlayerProfile profile){
			// Merge keeps the higher of local and online values, so progress and counters only
			// ever grow when an online profile is applied; a local 5 and an online 3 stays 5.
			// Crystals and items change both ways and are saved locally at once, while the online
			// copy is posted only after a won level: a local profile already joined to the online
			// one (AchievementsClaimed set) keeps its own, so spent crystals or sold items do not
			// come back.
			bool joined = profile.AchievementsClaimed != 0;
			profile.CampaignOneProgressD1		= Mathf.Max(profile.CampaignOneProgressD1,		CampaignOneProgressD1);
			profile.CampaignTwoProgressD1		= Mathf.Max(profile.CampaignTwoProgressD1,		CampaignTwoProgressD1);
			profile.CampaignThreeProgressD1		= Mathf.Max(profile.CampaignThreeProgressD1,	CampaignThreeProgressD1);

			profile.CampaignOneProgressD2		= Mathf.Max(profile.CampaignOneProgressD2,		CampaignOneProgressD2);
			profile.CampaignTwoProgressD2		= Mathf.Max(profile.CampaignTwoProgressD2,		CampaignTwoProgressD2);
			profile.CampaignThreeProgressD2		= Mathf.Max(profile.CampaignThreeProgressD2,	CampaignThreeProgressD2);

			profile.CampaignOneProgressD3		= Mathf.Max(profile.CampaignOneProgressD3,		CampaignOneProgressD3);
			profile.CampaignTwoProgressD3		= Mathf.Max(profile.CampaignTwoProgressD3,		CampaignTwoProgressD3);
			profile.CampaignThreeProgressD3		= Mathf.Max(profile.CampaignThreeProgressD3,	CampaignThreeProgressD3);

			profile.Crystals					= joined ? profile.Crystals : Mathf.Max(profile.Crystals,		Crystals);
			profile.ArrowTowersBuilt			= Mathf.Max(profile.ArrowTowersBuilt,		ArrowTowersBuilt);
			profile.EnemiesKilled				= Mathf.Max(profile.EnemiesKilled,		EnemiesKilled);
			profile.DragonsKilled				= Mathf.Max(profile.DragonsKilled,		DragonsKilled);
			profile.MagesKilled					= Mathf.Max(profile.MagesKilled,		MagesKilled);
			profile.WarriorsKilled				= Mathf.Max(profile.WarriorsKilled,		WarriorsKilled);
			profile.AchievementsClaimed			= Mathf.Max(profile.AchievementsClaimed,	AchievementsClaimed);
			
			// For a profile not yet joined, only occupied online slots overwrite the local slot at
			// the same index; an empty online slot leaves the local item in place, so a local item
			// can survive next to online ones.
			for (int i = 0; i < EquipedItems.Length; i++){
				if(EquipedItems[i].itemId != -1 && !joined){
					profile.EquipedItems[i].itemId = EquipedItems[i].itemId;
					profile.EquipedItems[i].itemLevel = EquipedItems[i].itemLevel;
				}
			}
			
			for (int i = 0; i < InventoryItems.Length; i++){
				if(InventoryItems[i].itemId != -1 && !joined){
					profile.InventoryItems[i].itemId = InventoryItems[i].itemId;
					profile.InventoryItems[i].itemLevel = InventoryItems[i].itemLevel;
				}
			}

			// Runs over this snapshot's score count, so the profile's array must be at least that
			// long.
			for (int i = 0; i < levelScores.Length; i++){
				profile.levelScores[i] = Mathf.Max(profile.levelScores[i],		levelScores[i]);
			}
			
		}
	}

	/// <summary>
	/// Adds up all 151 scores; levels never scored hold 0 and add nothing.
	/// </summary>
	public int GetTotalGameScore(){
		int totalScore = 0;
		for (int i = 0; i < levelScores.Length; i++){
			totalScore += levelScores[i];
		}
		return totalScore;
	}

}
