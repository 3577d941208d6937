/*
 * Runs the career garage screen, where the player stocks item slots and seats characters in the
 * player car before a race. Start loads the saved data for the current career mode (police or
 * wanted), copies each item's saved count into its ItemUI, applies the extra-slot and extra-seat
 * unlocks, hides seats the wave's car lacks, and rebuilds the player car. Buying items or
 * characters lowers data.Money and writes the data back through SaveData. Before racing,
 * CheckWarnings compares the slots and seated characters with the current wave's CareerData, and
 * AddItemsToCar turns the filled slots into components on the Player object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Implements IEzSaver so the WriteToFile and ReadFromFile extension calls can be made on this
/// instance, and ILocalizeKeys through GetKeys.
/// </summary>
public class CareerGarageUIManager : MonoBehaviour, IEzSaver, ILocalizeKeys
{
	public enum State
	{
		ShowCar = 0,
		ShowItems = 1,
		ShowPeople = 2
	}

	public enum PopUpType
	{
		MaxSlot = 0,
		NotEnoughMoney = 1,
		BuySuccess = 2,
		CharacterWarning = 3,
		ItemWarning = 4,
		SlotFull = 5,
		ItemOnOtherSlot = 6
	}

	/// <summary>
	/// The last element is the extra slot. Start and OnMarketBuy reach it as itemSlots.Length - 1,
	/// so the array must not be empty.
	/// </summary>
	public ItemSlot[] itemSlots;

	public MenuControlBase ItemsMenu;

	public MenuControlBase CharactersMenu;

	public RecommendPanel recommendPanel;

	/// <summary>
	/// Locked unless data.ExtraPeople is set; OnMarketBuy unlocks it.
	/// </summary>
	public CharacterSlot LastCharSlot;

	public Transform SelectedPos;

	[HideInInspector]
	public CharacterSlot SelectedCharacterSlot;

	/// <summary>
	/// Start replaces this through LoadData with a WantedItemsData or CopItemsData. SaveData casts
	/// it back to the type that matches careerGameMode, so the two must stay paired.
	/// </summary>
	public BaseCareerItemsData data;

	public GameObject UIroot;

	public GameObject CharactersSlotRoot;

	/// <summary>
	/// Gathered in Start including inactive children, so HandleCharacterSlotsShowing can find each
	/// seat whatever its active state.
	/// </summary>
	[HideInInspector]
	public CharacterSlot[] charSlots;

	public AudioClip usedItemInGameClip;

	public AudioClip failedItemInGameClip;

	public RaceButton raceButton;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check.
	/// </summary>
	public Action OnEnergyOfCharactersChanged = delegate
	{
	};

	public Action OnCharacterUnlocked = delegate
	{
	};

	[HideInInspector]
	public ItemSlot SelectedItem
	{
		get
		{
			return selectedItem;
		}
		set
		{
			if (selectedItem != value)
			{
				selectedItem = value;
				OnSelectedSlotChanged();
			}
		}
	}

	/// <summary>
	/// Raised by AddCharacterToCar for each character placed on the car; CheckWarnings compares it
	/// with CharactersCountRequired.
	/// </summary>
	public safeInt charactersBorrowed { get; private set; }

	public Texture2D CashTexture;

	public Color CashColor;

	/// <summary>
	/// Defaults to ShowCar (0), so the OnSwitchState call in Start clears the selection and closes
	/// both menus.
	/// </summary>
	private State state;

	private ItemUI[] items;

	public CharacterCard[] CharacterCards;

	public float SelectScale = 1.1f;

	/// <summary>
	/// Per-slot cap.
	/// </summary>
	private const int MaxPerSlot = 5;

	private ItemSlot selectedItem;

	/// <summary>
	/// selectedParent and selectedLocalPos record where the selected slot came from, so
	/// OnSelectedSlotChanged can reparent it and animate it back there.
	/// </summary>
	private Transform selectedParent;

	private Transform selectedSlotTr;

	private Vector3 selectedLocalPos;

	/// <summary>
	/// The order matters. LoadData must run before SetInitialValues and the unlock checks, which
	/// all read data, and charSlots must be filled before HandleCharacterSlotsShowing searches it.
	/// </summary>
	public void Start()
	{
		items = UnityEngine.Object.FindObjectsOfType<ItemUI>();
		charSlots = CharactersSlotRoot.GetComponentsInChildren<CharacterSlot>(true);
		LoadData();
		SetInitialValues();
		if (!data.ExtraSlot)
		{
			itemSlots[itemSlots.Length - 1].Lock();
		}
		else
		{
			itemSlots[itemSlots.Length - 1].UnLock();
		}
		if (!data.ExtraPeople)
		{
			LastCharSlot.Locked = true;
		}
		else
		{
			LastCharSlot.Locked = false;
		}
		HandleCharacterSlotsShowing();
		OnSwitchState();
		SetUpPlayerCar();
		SetSlotsstate();

	}

	private void Update()
	{
	}

	/// <summary>
	/// Searches the scene on every call.
	/// </summary>
	public static CareerGarageUIManager GetMenager()
	{
		return UnityEngine.Object.FindObjectOfType<CareerGarageUIManager>();
	}

	public State GetState()
	{
		return state;
	}

	public void CombineMeshes()
	{
		GameObject gameObject = GameObject.FindWithTag("Player");
		MeshCombiner.ResolveGameObject(gameObject);
	}

	/// <summary>
	/// Persists the unlock for the two handled types. BuySuccess is shown for every type, including
	/// ones the switch does not handle.
	/// </summary>
	public void OnMarketBuy(ItemBuyWithMarket.Type type)
	{
		switch (type)
		{
		case ItemBuyWithMarket.Type.CharacterSlot:
			data.ExtraPeople = true;
			LastCharSlot.Locked = false;
			SaveData();
			break;
		case ItemBuyWithMarket.Type.ItemSlot:
			data.ExtraSlot = true;
			itemSlots[itemSlots.Length - 1].UnLock();
			SaveData();
			break;
		}
		ShowPopUp(PopUpType.BuySuccess);
	}

	/// <summary>
	/// A request for the current state is ignored, so the menus are not reopened or closed again.
	/// </summary>
	public void SetState(State newState)
	{
		if (state != newState)
		{
			state = newState;
			OnSwitchState();
		}
	}

	/// <summary>
	/// The checks run in order. The item's type is already in another filled slot: ItemOnOtherSlot.
	/// The selected slot holds a different type: SlotFull. There is room below MaxPerSlot: the item
	/// is bought if none is in stock, otherwise one unit moves from stock. Any other case: MaxSlot.
	/// </summary>
	public void AddItem(ItemUI item, string IconName = "", string Text = null)
	{
		// The slot found here may be the selected slot itself, and then adding continues.
		ItemSlot itemSlot = Array.Find(itemSlots, (ItemSlot p) => p.Filled > 0 && p.type == item.type);
		if (itemSlot != null && selectedItem != itemSlot)
		{
			ShowPopUp(PopUpType.ItemOnOtherSlot);

			return;
		}
		if (SelectedItem.Filled > 0 && SelectedItem.type != item.type)
		{
			ShowPopUp(PopUpType.SlotFull);
			return;
		}
		if (SelectedItem.Filled < MaxPerSlot)
		{
			// With nothing in stock, Buy asks for confirmation and on yes puts the bought unit
			// into the slot.
			if (item.Amount <= 0)
			{
				Buy(item, IconName, Text);
				return;
			}
			FinalizeAddItem(item, IconName, Text);
			return;
		}
		ShowPopUp(PopUpType.MaxSlot);
	}

	/// <summary>
	/// Puts one unit of the type back into its ItemUI stock and reloads items if the array is
	/// empty. Both branches return true.
	/// </summary>
	public bool MinesItem(ItemUI.Type type)
	{
		if (items == null || items.Length == 0)
		{
			items = UnityEngine.Object.FindObjectsOfType<ItemUI>();
		}
		ItemUI itemUI = Array.Find(items, (ItemUI p) => p.type == type);
		if ((bool)itemUI)
		{
			itemUI.Amount++;
			return true;
		}
		return true;
	}

	/// <summary>
	/// Example: with Amount 0, buying raises Amount to 1 and the saved count by one and saves, then
	/// FinalizeAddItem moves that unit into the slot, leaving Amount at 0 and Filled one higher.
	/// </summary>
	private void FinalizeBuying(ItemUI item, string IconName = "", string Text = null)
	{
		data.Money -= item.Price;
		item.Amount++;
		data[item.type]++;
		SaveData();
		FinalizeAddItem(item, IconName, Text);
	}

	/// <summary>
	/// Moves one unit from the item's stock into the selected slot. The icon and text change only
	/// for non-empty arguments. Nothing is saved here.
	/// </summary>
	private void FinalizeAddItem(ItemUI item, string IconName = "", string Text = null)
	{
		SelectedItem.type = item.type;
		SelectedItem.Filled++;
		if (!string.IsNullOrEmpty(IconName))
		{
			SelectedItem.ChangeIcon(IconName);
		}
		if (!string.IsNullOrEmpty(Text))
		{
			SelectedItem.ChangeText(Text);
		}
		item.Amount--;
	}

	/// <summary>
	/// A price equal to the money is allowed. The purchase completes later, in the OnResult
	/// callback, and only when the yes button is pressed.
	/// </summary>
	public void Buy(ItemUI item, string IconName = "", string Text = null)
	{
		if (item.Price > data.Money)
		{
			ShowPopUp(PopUpType.NotEnoughMoney);
		}
		else
		{
			EzMessageBox.Show(Localization.Get("DOYOUWANTTOBUY"), Localization.Get("BUY"), CashColor, EzMessageBox.ButtonsModes.YesNo, CashTexture, item.Price.ToString(), IconName).OnResult = delegate(EzMessageBox.buttons Button)
			{
				if (Button == EzMessageBox.buttons.yesButton)
				{
					FinalizeBuying(item, IconName, Text);
				}
			};
		}
	}

	/// <summary>
	/// Shows the matching card and hides every other one; a card not in the array leaves all of
	/// them hidden.
	/// </summary>
	public void ShowCard(CharacterCard card)
	{
		for (int i = 0; i < CharacterCards.Length; i++)
		{
			if (card == CharacterCards[i])
			{
				card.Show();
			}
			else
			{
				CharacterCards[i].Hide();
			}
		}
	}

	public BaseCareerItemsData.CharacterData GetCharacterData(CharacterPlace place)
	{
		return data.GetCharacterData(place);
	}

	/// <summary>
	/// A character already bought is seated again at no charge. Otherwise it is charged Price or
	/// given free. Lacking the money returns false with nothing changed. SelectedCharacterSlot must
	/// be set before the call.
	/// </summary>
	public bool BuyCharacter(CharacterCard card, bool GiveForFree = false)
	{
		BaseCareerItemsData.CharacterData characterData = data.GetCharacterData(card.PlaceType);
		if (!characterData.bought)
		{
			if (!GiveForFree)
			{
				if (card.Price > data.Money)
				{
					ShowPopUp(PopUpType.NotEnoughMoney);
					return false;
				}
				data.Money -= card.Price;
				characterData.bought = true;
				AnalyticsIntegration.Instance.LogInGameBuy(card.CharacterPrefab.name, "CareerCharacter", card.Price, "Eskenas", GameManager.Instance.UserName);
				OnCharacterUnlocked();
			}
			else
			{
				characterData.bought = true;
				OnCharacterUnlocked();
			}
		}
		// Runs for characters already bought, newly bought and given free alike: the slot is
		// marked, the data is saved and the character is spawned on the car.
		SelectedCharacterSlot.Purchased = true;
		SelectedCharacterSlot.GunnerPrefab = card.CharacterPrefab;
		SaveData();
		AddCharacterToCar(SelectedCharacterSlot.GunnerPrefab, card.PlaceType);
		return true;
	}

	/// <summary>
	/// Uses the current wave's CareerData. The character check runs first; then each required item
	/// needs a slot of its type with Filled at least its count. The first failure opens the
	/// recommend panel and returns false.
	/// </summary>
	public bool CheckWarnings()
	{
		CareerJobs carerjobs = UnityEngine.Object.FindObjectOfType<CareerJobs>();
		CareerData careerData = carerjobs.datas[GameManager.Instance.CareerModeWaveIndex];
		if (careerData.CharacterRecommended && careerData.CharactersCountRequired > charactersBorrowed)
		{
			ShowPopUp(PopUpType.CharacterWarning);
			return false;
		}
		if (careerData.ItemRecommended)
		{
			for (int i = 0; i < careerData.RequiredItems.Length; i++)
			{
				if (!HasItem(careerData.RequiredItems[i]))
				{
					ShowPopUp(PopUpType.ItemWarning);
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Removes the CareerItemBase components the car already has, then finds every subclass of
	/// CareerItemBase in the executing assembly by reflection. It reuses or adds the
	/// CareerItemsInGameManager, emptying its Items list, and adds one item component for each
	/// filled slot.
	/// </summary>
	public void AddItemsToCar()
	{
		GameObject gameObject = GameObject.FindWithTag("Player");
		CareerItemBase[] components = gameObject.GetComponents<CareerItemBase>();
		for (int i = 0; i < components.Length; i++)
		{
			UnityEngine.Object.Destroy(components[i]);
		}
		Type[] allCareerItems = Array.FindAll(Assembly.GetExecutingAssembly().GetTypes(), (Type p) => p.IsSubclassOf(typeof(CareerItemBase)));
		CareerItemsInGameManager careerItemsInGameManager = gameObject.GetComponent<CareerItemsInGameManager>();
		if (careerItemsInGameManager == null)
		{
			careerItemsInGameManager = gameObject.AddComponent<CareerItemsInGameManager>();
		}
		else
		{
			careerItemsInGameManager.Items = new List<CareerItemBase>();
		}
		careerItemsInGameManager.data = data;
		careerItemsInGameManager.usedClip = usedItemInGameClip;
		careerItemsInGameManager.failedClip = failedItemInGameClip;
		for (int j = 0; j < itemSlots.Length; j++)
		{
			if (itemSlots[j].Filled <= 0)
			{
				continue;
			}
			// Each candidate type is instantiated with Activator.CreateInstance and its
			// GetItemType method invoked. The returned type is compared with the slot's type, so
			// every subclass needs a public parameterless constructor and a GetItemType method.
			Type type = Array.Find(allCareerItems, (Type p) => (ItemUI.Type)p.GetMethod("GetItemType").Invoke(Activator.CreateInstance(p), null) == itemSlots[j].type);
			// A slot whose type matches no subclass adds nothing.
			if (type != null)
			{
				CareerItemBase careerItemBase = (CareerItemBase)gameObject.AddComponent(type);
				careerItemBase.Amount = itemSlots[j].Filled;
				careerItemBase.IconSpriteName = itemSlots[j].Icon.spriteName;
				careerItemsInGameManager.Items.Add(careerItemBase);
			}
		}
	}

	/// <summary>
	/// CharacterWarning and ItemWarning both open the same recommend panel. A yes on NotEnoughMoney
	/// opens the cash shop.
	/// </summary>
	public void ShowPopUp(PopUpType type)
	{
		switch (type)
		{
		case PopUpType.MaxSlot:
			EzMessageBox.Show(Localization.Get("MAXSLOT"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly);
			break;
		case PopUpType.NotEnoughMoney:
		{
			EzMessageBox ezMessageBox = EzMessageBox.Show(Localization.Get("NOT_ENOUGH_ESKENAS"), Localization.Get("TOTAL_CASH"), CashColor, EzMessageBox.ButtonsModes.YesNo, "cash");
			ezMessageBox.OnResult = delegate(EzMessageBox.buttons buttonType)
			{
				switch (buttonType)
				{
				case EzMessageBox.buttons.yesButton:
					ShopMenu.Show("cash");
					break;
				case EzMessageBox.buttons.noButton:
					break;
				}
			};
			break;
		}
		case PopUpType.BuySuccess:
			EzMessageBox.Show(Localization.Get("BUY_SUCCESS"), string.Empty, Color.white, EzMessageBox.ButtonsModes.OkOnly, "chekboxFG");
			break;
		case PopUpType.CharacterWarning:
			recommendPanel.Show(this);
			break;
		case PopUpType.ItemWarning:
			recommendPanel.Show(this);
			break;
		case PopUpType.SlotFull:
			EzMessageBox.Show(Localization.Get("SLOT_FULL"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly);
			break;
		case PopUpType.ItemOnOtherSlot:
			EzMessageBox.Show(Localization.Get("ITEM_IN_OTHER_SLOT"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly);
			break;
		}
	}

	/// <summary>
	/// Police mode writes CopCareerData.data as CopItemsData; any other mode writes
	/// WantedCareerData.data as WantedItemsData. The cast throws InvalidCastException if data is
	/// the other subtype.
	/// </summary>
	public void SaveData()
	{
		if (GameManager.Instance.careerGameMode == CareerGameMode.police)
		{
			string fileAddrPhone = "CopCareerData.data";
			this.WriteToFile((CopItemsData)data, fileAddrPhone);
			return;
		}
		string fileAddrPhone2 = "WantedCareerData.data";
		this.WriteToFile((WantedItemsData)data, fileAddrPhone2);
	}

	/// <summary>
	/// Static form for callers without a manager. A null gameMode falls back to GameManager's
	/// current mode, and null is passed as the saver.
	/// </summary>
	public static void SaveData(BaseCareerItemsData data, CareerGameMode? gameMode = null)
	{
		CareerGameMode careerGameMode = ((!gameMode.HasValue) ? GameManager.Instance.careerGameMode : gameMode.Value);
		if (careerGameMode == CareerGameMode.police)
		{
			string fileAddrPhone = "CopCareerData.data";
			EzSaverExtension.WriteToFile(null, (CopItemsData)data, fileAddrPhone, false);
			return;
		}
		string fileAddrPhone2 = "WantedCareerData.data";
		EzSaverExtension.WriteToFile(null, (WantedItemsData)data, fileAddrPhone2, false);
	}

	/// <summary>
	/// Ignored while a level is loading.
	/// </summary>
	public void ShopButtuon()
	{
		if (!LevelChange.isLoadingLevel)
		{
			ShopMenu.Show("Cash");
		}
	}

	/// <summary>
	/// The tag list passed to CarFactory.AddCharacter gains Copter only in wanted mode. The spawned
	/// character is registered in the car's CharacterHolder, which is added if missing.
	/// </summary>
	private void AddCharacterToCar(GameObject CharPrefab, CharacterPlace Place)
	{
		CarFactory carFactory = CarFactory.GetCarFactory();
		GameObject gameObject = GameObject.FindWithTag("Player");
		string characterCarFactoryTags = "Enemy,Scort";
		if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
		{
			characterCarFactoryTags = "Enemy,Scort,Copter";
		}
		GameObject gameObject2 = carFactory.AddCharacter(gameObject, Place, characterCarFactoryTags, false, CharPrefab);
		CharacterHolder characterHolder = gameObject.GetComponent<CharacterHolder>();
		if (characterHolder == null)
		{
			characterHolder = gameObject.AddComponent<CharacterHolder>();
		}
		characterHolder.AddCharacterToCollection(Place, gameObject2, this);
		charactersBorrowed++;
	}

	/// <summary>
	/// The file name is chosen by testing for police and the data type by testing for wanted. For
	/// those two modes each pairs the Cop file with CopItemsData and the Wanted file with
	/// WantedItemsData.
	/// </summary>
	private void LoadData()
	{
		string fileAddrPhone = "WantedCareerData.data";
		if (GameManager.Instance.careerGameMode == CareerGameMode.police)
		{
			fileAddrPhone = "CopCareerData.data";
		}
		if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
		{
			data = this.ReadFromFile<WantedItemsData>(fileAddrPhone);
		}
		else
		{
			data = this.ReadFromFile<CopItemsData>(fileAddrPhone);
		}
	}

	/// <summary>
	/// Static counterpart of LoadData. It returns the data instead of storing it, and a null
	/// gameMode uses the current mode.
	/// </summary>
	public static BaseCareerItemsData LoadDataExternal(CareerGameMode? gameMode = null)
	{
		CareerGameMode careerGameMode = ((!gameMode.HasValue) ? GameManager.Instance.careerGameMode : gameMode.Value);
		string fileAddrPhone = "WantedCareerData.data";
		if (careerGameMode == CareerGameMode.police)
		{
			fileAddrPhone = "CopCareerData.data";
		}
		return (careerGameMode != CareerGameMode.wanted) ? EzSaverExtension.ReadFromFile<CopItemsData>(null, fileAddrPhone) : EzSaverExtension.ReadFromFile<WantedItemsData>(null, fileAddrPhone);
	}

	/// <summary>
	/// Falls back to ItemsMenu's children, inactive ones included, when the scene search found no
	/// ItemUI. Each Amount is then set from the saved count for its type.
	/// </summary>
	private void SetInitialValues()
	{
		if (items == null || items.Length == 0)
		{
			items = ItemsMenu.GetComponentsInChildren<ItemUI>(true);
		}
		for (int i = 0; i < items.Length; i++)
		{
			items[i].Amount = data[items[i].type];
		}
	}

	/// <summary>
	/// Clearing SelectedItem sends any raised slot back; the items view below keeps the selection.
	/// </summary>
	private void DoShowCarChanges()
	{
		SelectedItem = null;
		ItemsMenu.Close();
		CharactersMenu.Close();
	}

	private void DoShowItemsChanges()
	{
		ItemsMenu.Show();
		CharactersMenu.Close();
	}

	private void DoShowCharactersChanges()
	{
		SelectedItem = null;
		ItemsMenu.Close();
		CharactersMenu.Show();
	}



	/// <summary>
	/// Reads the seat flags of the current wave's car; only the FR, RL and RR seats can be hidden.
	/// The result of each Array.Find is used directly, so a slot for each of those places must
	/// exist in charSlots.
	/// </summary>
	private void HandleCharacterSlotsShowing()
	{
		CareerJobs carjobs = UnityEngine.Object.FindObjectOfType<CareerJobs>();
		CarFactory carFactory = CarFactory.GetCarFactory();
		CareerCarData playerCareCarData = carFactory.CarDatas[carjobs.datas[GameManager.Instance.CareerModeWaveIndex].PlayerCarIndex];
		if (!playerCareCarData.CharacterFrontRightEnabled)
		{
			Array.Find(charSlots, (CharacterSlot p) => p.type == CharacterPlace.CharacterFR)
				.gameObject.SetActive(false);
		}
		if (!playerCareCarData.CharacterRearLeftEnabled)
		{
			Array.Find(charSlots, (CharacterSlot p) => p.type == CharacterPlace.CharacterRL).gameObject.SetActive(false);
		}
		if (!playerCareCarData.CharacterRearRightEnabled)
		{
			Array.Find(charSlots, (CharacterSlot p) => p.type == CharacterPlace.CharacterRR).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys any existing Player object and creates the wave's car through CarFactory. Its
	/// rigidbody is put to sleep, then every DozdMoveMentAI targets the new car and is deactivated.
	/// </summary>
	private void SetUpPlayerCar()
	{
		GameObject gameObject = GameObject.FindWithTag("Player");
		if (gameObject != null)
		{
			gameObject.GetComponent<Rigidbody>().Sleep();
			UnityEngine.Object.Destroy(gameObject);
		}
		CareerJobs carjobs = UnityEngine.Object.FindObjectOfType<CareerJobs>();
		CarFactory carFactory = CarFactory.GetCarFactory();
		CareerCarData playerCareCarData = carFactory.CarDatas[carjobs.datas[GameManager.Instance.CareerModeWaveIndex].PlayerCarIndex];
		gameObject = carFactory.CreatePlayerCar(playerCareCarData);
		gameObject.GetComponent<Rigidbody>().Sleep();
		gameObject.AddComponent<CareerCarSpecsData>().Init(playerCareCarData);
		DozdMoveMentAI[] array = UnityEngine.Object.FindObjectsOfType<DozdMoveMentAI>();
		for (int i = 0; i < array.Length; i++)
		{
			array[i].Target = gameObject.transform;
			GameManagerAgent.SetEnemyAdtiveState(array[i].gameObject, false);
		}
	}

	/// <summary>
	/// Example: a requirement of count 2 is met by a slot of that type with Filled 3.
	/// </summary>
	public bool HasItem(CareerData.ItemData itemData)
	{
		for (int i = 0; i < itemSlots.Length; i++)
		{
			if (itemSlots[i].type == itemData.itemType && (safeInt)itemSlots[i].Filled >= itemData.count)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first filled slot of the type, or null.
	/// </summary>
	public ItemSlot GetItemSlot(ItemUI.Type itemType)
	{
		for (int i = 0; i < itemSlots.Length; i++)
		{
			if (itemSlots[i].type == itemType && itemSlots[i].Filled > 0)
			{
				return itemSlots[i];
			}
		}
		return null;
	}

	/// <summary>
	/// On hostage levels the whole character slot area is hidden.
	/// </summary>
	private void SetSlotsstate()
	{
		if (GameManager.Instance.careerState.HostageLevel)
		{
			CharactersSlotRoot.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates every object tagged Enemy through GameManagerAgent.
	/// </summary>
	private void DeActiveEnemies()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < array.Length; i++)
		{
			GameManagerAgent.SetEnemyAdtiveState(array[i], false);
		}
	}

	private void OnSwitchState()
	{
		switch (state)
		{
		case State.ShowCar:
			DoShowCarChanges();
			break;
		case State.ShowItems:
			DoShowItemsChanges();
			break;
		case State.ShowPeople:
			DoShowCharactersChanges();
			break;
		}
	}

	/// <summary>
	/// Returns the slot's units to stock one at a time; Filled 3 makes three MinesItem calls.
	/// </summary>
	private void ClearSlot(ItemSlot Slot)
	{
		while (Slot.Filled > 0)
		{
			MinesItem(Slot.type);
			Slot.Filled--;
		}
	}

	/// <summary>
	/// The previous slot is reparented first and then animated in local space to its remembered
	/// position. The new slot's parent and position are stored before it moves under SelectedPos
	/// and animates there in world space.
	/// </summary>
	private void OnSelectedSlotChanged()
	{
		if (selectedSlotTr != null)
		{
			selectedSlotTr.SetParent(selectedParent);
			StartCoroutine(AnimateSlotComingBack(selectedSlotTr, selectedSlotTr.localPosition, selectedLocalPos, 2f));
		}
		if (selectedItem != null)
		{
			selectedSlotTr = selectedItem.transform;
			selectedParent = selectedSlotTr.parent;
			selectedLocalPos = selectedSlotTr.localPosition;
			selectedSlotTr.SetParent(SelectedPos);
			StartCoroutine(AnimateSlotGoingUp(selectedSlotTr, selectedSlotTr.position, SelectedPos.position, 2f));
		}
		else
		{
			selectedSlotTr = null;
		}
	}

	/// <summary>
	/// w grows by deltaTime × speed, so with speed 2 the move takes about half a second. The
	/// collider stays disabled until AnimateSlotComingBack re-enables it.
	/// </summary>
	private IEnumerator AnimateSlotGoingUp(Transform tr, Vector3 a, Vector3 b, float speed = 1f)
	{
		tr.GetComponent<Collider>().enabled = false;
		float w = 0f;
		Vector3 scale = tr.localScale;
		while (w < 1f)
		{

			tr.position = Vector3.Lerp(a, b, w);
			tr.localScale = Vector3.Lerp(scale, Vector3.one, w);
			w += Time.deltaTime * speed;
			yield return null;
		}
		tr.position = b;
	}

	/// <summary>
	/// Animates in local space because the slot has already been reparented to its original parent.
	/// </summary>
	private IEnumerator AnimateSlotComingBack(Transform tr, Vector3 a, Vector3 b, float speed = 1f)
	{
		float w = 0f;
		Vector3 scale = tr.localScale;
		while (w < 1f)
		{

			tr.localPosition = Vector3.Lerp(a, b, w);
			tr.localScale = Vector3.Lerp(scale, Vector3.one, w);
			w += Time.deltaTime * speed;
			yield return null;
		}
		tr.localPosition = b;
		tr.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Localization keys this screen needs.
	/// </summary>
	public string[] GetKeys()
	{
		return new string[]
		{
			"PICK_CHARACTER",
			"PICKUP_ITEM"
		};
	}
}
