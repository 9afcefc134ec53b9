/*
 * Drives the table-lobby screen: on start it asks the server for the tables in StaticData.zoneId,
 * parses them into AduQTableData, and rebuilds one row per table, sorted by seated players in
 * descending order. Four sort buttons re-sort listTableDataLocal and rebuild the rows, and
 * selecting a table fills the seat panel. Joining a table first polls the session endpoint until
 * the player is reported inactive. It then opens a socket to the table's socketUrl, polls that
 * socket until it connects or raises an error, and loads the in-game scene for the zone's game
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.UI;
using Sherbert.Framework.Generic;

using CasinoMiniJSON;
using EnumData;

public class AduQTableSystem : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Start and cleared in OnDestroy, so it is null before the lobby starts and after
	/// it is destroyed.
	/// </summary>
	public static AduQTableSystem instance;

	//Controller
	public GameObject prefabTable;
	public GameObject prefabPlayer;
	public GameObject tableAvailable;
	public GameObject tableNoAvailable;
	public GameObject aduQTableHeader;
	public GameObject scrollIndicator;
	public GameObject bandarQNormalHeader;
	public GameObject cantJoinTable;

	public Transform parentTable;
	public Transform parentPlayer;

	public HUDManager hud;

	/// <summary>
	/// Parsed table data that every sort reorders in place. The stakes sort replaces the list
	/// instead. This list is the source that CreateListTable builds rows from.
	/// </summary>
	public List<AduQTableData> listTableDataLocal = new List<AduQTableData>();
	/// <summary>
	/// One row component per entry of listTableDataLocal, in the same order; rebuilt in full by
	/// CreateListTable.
	/// </summary>
	public List<AduQTable> listTable = new List<AduQTable>();
	public List<AduQTablePlayer> listPlayer = new List<AduQTablePlayer>();
	public List<Sprite> listSpriteSpectator = new List<Sprite>();

	public SortTableButton buttonTableID;
	public SortTableButton buttonPlayer;
	public SortTableButton buttonCapacity;
	public SortTableButton buttonStakes;

	public Button btnDeposit;
	public Button btnWithdraw;

	public ScrollViewManipulator scrollManager;

	/// <summary>
	/// The table request is asynchronous, so the rows appear only when GetTableDataCallBack runs,
	/// after the rest of Start has finished.
	/// </summary>
	void Start() 
	{
		instance = this;

		InitHUD();
		SetHeader ();
		GetTableData (StaticData.zoneId);
		buttonStakes.status = SortStatus.Ascending;

		GlobalSystem.instance.SetReconnectCallback (OnNetworkReconnected);

		if (StaticData.isWDDisabled) 
		{
			btnDeposit.gameObject.SetActive (false);
			btnWithdraw.gameObject.SetActive (false);
		}
	}

	void Update()
	{
		// Escape goes back a scene only when no popup is open. With the profile popup open it only
		// closes that popup, and with any other popup it does nothing.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.NotPopUp)
			{
				SceneUtility.BackToPreviousScene();
			}
			else if(GlobalSystem.instance.popUpFlag == GlobalSystem.PopUpType.ProfilePopUp)
			{
				HideProfilePopUp();
			}
		}
	}

	void OnDestroy()
	{
		// Unregistering the reconnect callback keeps a later reconnect from calling back into this
		// destroyed screen.
		instance = null;

		GlobalSystem.instance.SetReconnectCallback (null);
	}

	void OnNetworkReconnected()
	{
		// Reloads the tables and re-checks the session after a reconnect. The sort-button status
		// set next is what BtnSortTableID reads when the reload's callback arrives.
		GetTableData (StaticData.zoneId);

		buttonTableID.status = SortStatus.Ascending;

		UpdatePlayerChip ();
	}

	void SetHeader()
	{
		// The isBandar flag of the selected zone picks which of the two column headers is shown;
		// exactly one is active.
		if (StaticData.selectedZoneData.isBandar == false) 
		{
			aduQTableHeader.SetActive (true);
			bandarQNormalHeader.SetActive (false);
		}
		else 
		{
			aduQTableHeader.SetActive (false);
			bandarQNormalHeader.SetActive (true);
		}
	}

	//Start: HUD
	public void InitHUD() 
	{
		hud.Init();
	}

	public void UpdateHUDSignal(int signalLevel) 
	{
		hud.UpdateSignal(signalLevel);
	}
	//Finish: HUD

	//Start: List Table
	void ClearListTable()
	{
		for(int i = 0, j = listTable.Count; i < j; i++)
		{
			// Destroy only takes effect at the end of the frame, but the list is cleared at once,
			// so no code keeps using the old rows.
			Destroy (listTable [i].gameObject);
		}

		listTable.Clear ();
	}

	void CreateListTable()
	{
		// Rows are always rebuilt from scratch, so any row highlighted as selected is lost after a
		// sort or a reload.
		ClearListTable ();

		GameObject newObject;
		int count = listTableDataLocal.Count;

		if (count == 0) 
		{
			tableAvailable.SetActive (false);
			tableNoAvailable.SetActive (true);
		} 
		else 
		{
			for (int i = 0; i < count; i++) 
			{
				newObject = Instantiate (prefabTable) as GameObject;
				newObject.transform.ResetTransform (parentTable);

				// The flag is true for the 2nd, 4th, 6th… rows (i = 1, 3, 5…), so rows alternate
				// between the two states passed to Init.
				if ((i + 1) % 2 == 0) 
				{
					newObject.GetComponent<AduQTable>().Init(listTableDataLocal[i], true);
				}
				else 
				{
					newObject.GetComponent<AduQTable>().Init(listTableDataLocal[i], false);
				}

				listTable.Add(newObject.GetComponent<AduQTable>());
			}

			tableAvailable.SetActive (true);
			tableNoAvailable.SetActive (false);
		}

		// Runs even when there are no tables, so the scroll manager is set up with a count of 0 in
		// that case.
		Invoke ("InitScrollManager", 0.05f);
	}

	public void ResetSelectedTable()
	{
		for(int i = 0, j = listTable.Count; i < j; i++)
		{
			listTable [i].HideSelected ();
		}
	}
	//Finish: List Table

	//Start: List Player
	void ClearListPlayer()
	{
		for(int i = 0, j = listPlayer.Count; i < j; i++)
		{
			Destroy (listPlayer [i].gameObject);
		}

		listPlayer.Clear ();
	}

	void CreateListPlayer(AduQTableData data)
	{
		// The panel always shows a fixed number of seat slots for the game type, not the table's
		// totalPlayer.
		ClearListPlayer ();

		GameObject newObject;
		// Dice shows 8 slots and SaKong 6; every other game type, QQ included, shows 9.
		int count = 9;

		switch (StaticData.selectedZoneData.gameType) 
		{
		case GameVariantType.Dice:
			count = 8;
			break;
		case GameVariantType.SaKong:
			count = 6;
			break;
		default:
			count = 9;
			break;
		}


		bool isTableFull = false;
		// Example: a 6-player QQ table with 6 seated players is full, so the 3 extra slots out of
		// 9 are built as empty with the full flag set.
		if (data.currentPlayer >= data.totalPlayer) 
		{
			isTableFull = true;
		} 

		// A single empty-seat object is shared by all empty slots; its isAvailable is false,
		// unlike the parsed players, which have it set to true.
		AduQTablePlayerData emptyData = new AduQTablePlayerData ();
		emptyData.isAvailable = false;

		for (int i = 0; i < count; i++) 
		{
			newObject = Instantiate (prefabPlayer) as GameObject;
			newObject.transform.ResetTransform (parentPlayer);

			// Seat positions are 1-based, so slot i shows the player whose playerSeatPosition is i
			// + 1. A player with a position outside 1..count is not shown.
			int value = data.listCurrentPlayer.FindIndex(x => x.playerSeatPosition == i + 1);

			if (value >= 0) 
			{
				newObject.GetComponent<AduQTablePlayer>().Init(data.listCurrentPlayer[value], false);
			}
			else 
			{
				newObject.GetComponent<AduQTablePlayer>().Init(emptyData, isTableFull);
			}

			listPlayer.Add(newObject.GetComponent<AduQTablePlayer>());
		}
	}

	public void TableSelection(AduQTableData data)
	{
		CreateListPlayer (data);
	}
	//Finish: List Player

	//Start: Join Table
	public void JoinTable(AduQTableData data)
	{
		// In a bandar zone a join is refused when it would take the last seat while the table has
		// no dealer and the player lacks the dealer buy-in. Example: 7 of 8 seats taken,
		// dealerCount 0, maxBlind 10000 × dealerRatio 5 = 50000 and chip 40000, so the join is
		// blocked.
		bool canJoin = true;

		if (StaticData.selectedZoneData.isBandar && ((data.currentPlayer + 1) == data.totalPlayer) && (data.dealerCount == 0) && StaticData.playerData.chip < data.dealerBuyIn) 
		{
			Debug.Log ("Can not join table, not possible to become dealer");

			canJoin = false;
			cantJoinTable.SetActive (true);
		}

		if (canJoin) 
		{
			// Empties the same seat List object that the row in listTableDataLocal holds, so that
			// table's seat data is gone until the next reload.
			data.listCurrentPlayer.Clear ();

			StaticData.selectedTableData = data;

			GlobalSystem.instance.ShowPopUpOverlay ();
			GlobalSystem.instance.ShowMiniLoading ();

			// Kept for CheckActiveStatusCallback, which opens the socket only after the session
			// check allows it.
			targetSocketUrl = data.socketUrl;

			Debug.Log("Socket : " + targetSocketUrl);

			// Polls the session every 3 seconds, starting after 0.5 seconds.
			// CheckActiveStatusCallback stops the polling once the player is inactive or the
			// session fails.
			InvokeRepeating("CheckSession", 0.5f, 3f);
		}
	}

	void HideProfilePopUp()
	{
		GlobalSystem.instance.HideProfilePopUp();
		GlobalSystem.instance.popUpFlag = GlobalSystem.PopUpType.NotPopUp;
	}
	//Finish: Join Table

	//Start: Button
	public void HideCanTJoinPopUp()
	{
		cantJoinTable.SetActive (false);
	}

	public void BtnRefresh()
	{
		GetTableData (StaticData.zoneId);
	}

	public void BtnDeposit()
	{
		StaticData.shopType = ShopType.Deposit;
		GlobalSystem.instance.ShowBankAccoutnPopUp();
	}

	public void BtnWithdraw()
	{
		StaticData.shopType = ShopType.Withdraw;
		GlobalSystem.instance.ShowBankAccoutnPopUp();
	}

	//Sor by Table ID
	public void BtnSortTableID()
	{
		// Each sort button toggles the same way: Normal or Descending switches to ascending
		// (passing 1), and Ascending switches to descending (passing 2). The other three buttons
		// are then reset with 0.
		if (buttonTableID.status == SortStatus.Normal) 
		{
			buttonTableID.ChangeSpriteAndStatus (1);
			sortById (true);

			Debug.Log ("Sort ASCENDING Table ID");
		} 
		else if (buttonTableID.status == SortStatus.Descending) 
		{
			buttonTableID.ChangeSpriteAndStatus (1);
			sortById (true);

			Debug.Log ("Sort ASCENDING Table ID");
		}
		else if (buttonTableID.status == SortStatus.Ascending) 
		{
			buttonTableID.ChangeSpriteAndStatus (2);
			sortById (false);

			Debug.Log ("Sort DESCENDING Table ID");
		}

		SetOtherStatusOff (0);
	}

	//Sort By Player
	public void BtnSortPlayer()
	{
		if (buttonPlayer.status == SortStatus.Normal) 
		{
			buttonPlayer.ChangeSpriteAndStatus (1);
			sortByPlayer (true);

			Debug.Log ("Sort ASCENDING Player");
		} 
		else if (buttonPlayer.status == SortStatus.Descending) 
		{
			buttonPlayer.ChangeSpriteAndStatus (1);
			sortByPlayer (true);

			Debug.Log ("Sort ASCENDING Player");
		}
		else if (buttonPlayer.status == SortStatus.Ascending) 
		{
			buttonPlayer.ChangeSpriteAndStatus (2);
			sortByPlayer (false);

			Debug.Log ("Sort DESCENDING Player");
		}

		SetOtherStatusOff (1);
	}

	//Sort By Capacity
	public void BtnSortCapacity()
	{
		if (buttonCapacity.status == SortStatus.Normal) 
		{
			buttonCapacity.ChangeSpriteAndStatus (1);
			sortByCapacity (true);

			Debug.Log ("Sort ASCENDING Capacity");
		} 
		else if (buttonCapacity.status == SortStatus.Descending) 
		{
			buttonCapacity.ChangeSpriteAndStatus (1);
			sortByCapacity (true);

			Debug.Log ("Sort ASCENDING Capacity");
		}
		else if (buttonCapacity.status == SortStatus.Ascending) 
		{
			buttonCapacity.ChangeSpriteAndStatus (2);
			sortByCapacity (false);

			Debug.Log ("Sort DESCENDING Capacity");
		}

		SetOtherStatusOff (2);
	}

	//Sort by Stakes
	public void BtnSortStakes()
	{
		if (buttonStakes.status == SortStatus.Normal) 
		{
			buttonStakes.ChangeSpriteAndStatus (1);
			sortByStakes (true);

			Debug.Log ("Sort ASCENDING Stakes");
		} 
		else if (buttonStakes.status == SortStatus.Descending) 
		{
			buttonStakes.ChangeSpriteAndStatus (1);
			sortByStakes (true);

			Debug.Log ("Sort ASCENDING Stakes");
		}
		else if (buttonStakes.status == SortStatus.Ascending) 
		{
			buttonStakes.ChangeSpriteAndStatus (2);
			sortByStakes (false);

			Debug.Log ("Sort DESCENDING Stakes");
		}

		SetOtherStatusOff (3);
	}

	//Set Status of type Button (OTHER than the current type) to NORMAL
	public void SetOtherStatusOff(int id)
	{
		// Ids 0 to 3 mean table ID, player, capacity and stakes; any other id resets nothing.
		if (id == 0) 
		{
			buttonPlayer.ChangeSpriteAndStatus (0);
			buttonCapacity.ChangeSpriteAndStatus (0);
			buttonStakes.ChangeSpriteAndStatus (0);
		} 
		else if (id == 1) 
		{
			buttonTableID.ChangeSpriteAndStatus (0);
			buttonCapacity.ChangeSpriteAndStatus (0);
			buttonStakes.ChangeSpriteAndStatus (0);
		}
		else if (id == 2) 
		{
			buttonTableID.ChangeSpriteAndStatus (0);
			buttonPlayer.ChangeSpriteAndStatus (0);
			buttonStakes.ChangeSpriteAndStatus (0);
		}
		else if (id == 3) 
		{
			buttonTableID.ChangeSpriteAndStatus (0);
			buttonPlayer.ChangeSpriteAndStatus (0);
			buttonCapacity.ChangeSpriteAndStatus (0);
		}
	}

	//Sort list based Table ID
	void sortById(bool isAscending) 
	{
		if (isAscending)
		{
			// Table names are compared as strings, so "Table 10" sorts before "Table 2".
			listTableDataLocal.Sort((x, y) => x.tableName.CompareTo(y.tableName));
		} 
		else 
		{
			listTableDataLocal.Sort((x, y) => y.tableName.CompareTo(x.tableName));
		}

		// Every sort clears the seat panel and rebuilds all rows, so the rows always follow the
		// new order of listTableDataLocal.
		ClearListPlayer ();
		CreateListTable ();
	}

	//Sort list based on current Player
	void sortByPlayer(bool isAscending) 
	{
		if (isAscending)
		{
			// Compares by subtracting counts; the same pattern is used for totalPlayer in
			// sortByCapacity.
			listTableDataLocal.Sort((x, y) => (x.currentPlayer) - (y.currentPlayer));
		} 
		else 
		{
			listTableDataLocal.Sort((x, y) => (y.currentPlayer) - (x.currentPlayer));
		}

		ClearListPlayer ();
		CreateListTable ();
	}

	//Sort list based on Stakes
	void sortByStakes(bool isAscending) 
	{
		if (isAscending)
		{
			// Ties on blind are ordered by name ascending even in the descending sort. For
			// example, blinds 500/A, 1000/B, 1000/A sorted descending give 1000/A, 1000/B, 500/A.
			listTableDataLocal = listTableDataLocal.OrderBy(x => x.blind).ThenBy(x => x.tableName).ToList();
		} 
		else 
		{
			listTableDataLocal = listTableDataLocal.OrderByDescending(x => x.blind).ThenBy(x => x.tableName).ToList();
		}

		ClearListPlayer ();
		CreateListTable ();
	}

	//Sort list based on Capacity
	void sortByCapacity(bool isAscending) 
	{
		if (isAscending)
		{
			listTableDataLocal.Sort((x, y) => (x.totalPlayer) - (y.totalPlayer));
		} 
		else 
		{
			listTableDataLocal.Sort((x, y) => (y.totalPlayer) - (x.totalPlayer));
		}

		ClearListPlayer ();
		CreateListTable ();
	}

	void CheckSocketConnection()
	{
		// Polled every 2 seconds after the socket is created. A socket error removes the
		// connection, and a successful connection loads the game scene 0.75 seconds later. Until
		// one of these happens, polling continues.
		if(SocketManager.instance != null)
		{
			if (isSocketError) 
			{
				CancelInvoke ("CheckSocketConnection");
				CancelInvoke ("ChangeToGameScene");

				GlobalSystem.instance.RemoveSocketConnection ();
			} 
			else 
			{
				if (SocketManager.instance.IsConnected) 
				{
					Debug.Log("Game is connected");

					CancelInvoke ("CheckSocketConnection");
					Invoke ("ChangeToGameScene", 0.75f);
				} 
			}
		}
	}

	void ChangeToGameScene()
	{
		GlobalSystem.instance.HidePopUpOverlay();
		GlobalSystem.instance.HidePopUpDisconnected();

		GlobalSystem.instance.HideMiniLoading ();

		// Any game type other than QQ, Dice or SaKong loads the AduQ game scene.
		switch (StaticData.selectedZoneData.gameType)
		{
		case EnumData.GameVariantType.QQ:
			SceneUtility.ChangeScene(Application.loadedLevelName, "InGame AduQ");
			break;
		case EnumData.GameVariantType.Dice:
			SceneUtility.ChangeScene(Application.loadedLevelName, "InGame Adu Dadu");
			break;
		case EnumData.GameVariantType.SaKong:
			SceneUtility.ChangeScene(Application.loadedLevelName, "InGame SaKong");
			break;
		default:
			SceneUtility.ChangeScene(Application.loadedLevelName, "InGame AduQ");
			break;
		}
	}

	string targetSocketUrl = string.Empty;

	void CheckSession()
	{
		// The second argument to SendRequestToServer is false here and in UpdatePlayerChip.
		CheckSessionAPI.Instance.SendRequestToServer(CheckActiveStatusCallback, false);
	}

	void CheckActiveStatusCallback(APIResponse response)
	{
		// When the request did not connect, nothing is done and the repeating CheckSession call
		// simply tries again.
		if (response.isConnect) 
		{
			if (response.isError) 
			{
				CancelInvoke("CheckSession");

				GlobalSystem.instance.HidePopUpOverlay();
				GlobalSystem.instance.HideMiniLoading();

				GlobalSystem.instance.ShowPopUpSession(response.errorMessage);
				SceneUtility.ChangeScene(Application.loadedLevelName, "Login AduQ");
			} 
			else 
			{
				// While the player is still active, polling continues. Once the player is
				// inactive, polling stops and the socket to the chosen table is opened.
				if (!StaticData.playerData.isActive) 
				{
					CancelInvoke("CheckSession");

					GlobalSystem.instance.CreateNewSocketConnection (targetSocketUrl);
					SocketManager.instance.RegisterEvent ("error", SocketError);

					// Cleared before polling starts, so an error left over from an earlier join
					// attempt does not cancel this one.
					isSocketError = false;

					InvokeRepeating("CheckSocketConnection", 1f, 2f);		
				} 
			}
		}
	}

	bool isSocketError = false;

	void SocketError(UnitySocketIO.Events.SocketIOEvent e)
	{
		// Raised by the socket's "error" event and read by CheckSocketConnection on its next poll.
		isSocketError = true;
	}

	void UpdatePlayerChip()
	{
		// Repeats the session request and re-initialises the HUD only when it succeeds.
		CheckSessionAPI.Instance.SendRequestToServer(CheckSessionCallback, false);
	}

	void CheckSessionCallback(APIResponse response)
	{
		if (!response.isError) 
		{
			InitHUD ();
		}
	}

	void GetTableData(string zoneId)
	{
		APIRequest request = new APIRequest ();

		// The scroll indicator stays hidden until the table data has loaded successfully.
		scrollIndicator.SetActive (false);

		request.apiName = "axhOpenTable.php";
		request.AddData ("zoneId", zoneId);
		request.callback = GetTableDataCallBack;
		request.parser = GetTableDataResponseParser;

		StartCoroutine (CoreAPI.instance.SendRequestToServer (request));
	}

	void GetTableDataCallBack(APIResponse response)
	{
		// Runs before the error check, so a failed reload still re-sorts and rebuilds the tables
		// already in listTableDataLocal.
		BtnSortTableID ();

		if (response.isError) 
		{
			Debug.Log (response.errorMessage);
			return;
		}

		APITableDataResponse tableDataResponse = (APITableDataResponse)response;

		listTableDataLocal = tableDataResponse.listTableData;

		// Setting Ascending makes the next BtnSortPlayer call flip to descending, so fresh data is
		// always shown with the busiest tables first.
		buttonPlayer.status = SortStatus.Ascending;

		BtnSortPlayer ();

		scrollIndicator.SetActive (true);
	}

	APIResponse GetTableDataResponseParser(string jsonText)
	{
		APITableDataResponse tableDataResponse = new APITableDataResponse();

		// The response must be a JSON object holding an "arrData" array of tables, each with its
		// own "arrPlayer" array.
		Dictionary<string, object> jsonResult = Json.Deserialize(jsonText) as Dictionary<string, object>;

		List<object> zoneTableListObject = jsonResult["arrData"] as List<object>;

		for(int i = 0, j = zoneTableListObject.Count; i < j; i++)
		{
			//Count the total player
			int playerCount = 0;

			//Start: Table Data
			Dictionary<string, object> zoneTable = zoneTableListObject[i] as Dictionary<string, object>;

			AduQTableData tableData = new AduQTableData ();
			tableData.tableID = GLXJSONUtility.GetInt(zoneTable, "tableId");

			tableData.tableName = GLXJSONUtility.GetString(zoneTable, "tableName");
			tableData.minBuyIn = GLXJSONUtility.GetInt(zoneTable, "buyin");
			tableData.blind = GLXJSONUtility.GetInt(zoneTable, "blind");
			tableData.maxBlind = GLXJSONUtility.GetInt(zoneTable, "maxBlind");
			tableData.totalPlayer = GLXJSONUtility.GetInt(zoneTable, "maxPlayer");
			tableData.totalSpectator = GLXJSONUtility.GetInt(zoneTable, "crowdLevel");
			tableData.dealerCount = GLXJSONUtility.GetInt(zoneTable, "dealerCount");
			tableData.dealerRatio = GLXJSONUtility.GetInt(zoneTable, "dealerRatio");
			// The dealer buy-in is derived rather than sent. Example: maxBlind 2000 × dealerRatio
			// 10 = 20000.
			tableData.dealerBuyIn = tableData.maxBlind * tableData.dealerRatio;
			tableData.tableState = (TableState)GLXJSONUtility.GetInt(zoneTable, "tableState");

			tableData.streamUrl = GLXJSONUtility.GetString (zoneTable, "streamUrl");
			tableData.streamSwf = GLXJSONUtility.GetString (zoneTable, "streamSwf");
			tableData.socketUrl = GLXJSONUtility.GetString (zoneTable, "socketUrl");
			//Finish: Table Data

			//Start: Table Player
			List<object> arrPlayerList = zoneTable["arrPlayer"] as List<object>;

			for(int a = 0, b = arrPlayerList.Count; a < b; a++)
			{
				//Create temporary object
				Dictionary<string, object> currentPlayer = arrPlayerList[a] as Dictionary<string, object>;
				AduQTablePlayerData playerData = new AduQTablePlayerData ();

				playerData.playerID = GLXJSONUtility.GetInt(currentPlayer, "playerId");
				playerData.playerSeatPosition = GLXJSONUtility.GetInt(currentPlayer, "seatPosition");
				playerData.urlPlayerProfilePicture = GLXJSONUtility.GetString(currentPlayer, "avatar");

				playerData.playerName = GLXJSONUtility.GetString(currentPlayer, "nickName");
				playerData.playerChip = GLXJSONUtility.GetInt(currentPlayer, "chips");

				// Parsed players are marked available, unlike the shared empty-seat data in
				// CreateListPlayer; currentPlayer below becomes the number of entries in
				// arrPlayer.
				playerData.isAvailable = true;
				tableData.listCurrentPlayer.Add(playerData);

				//Increment to count player in the list
				playerCount++;
			}
			//Finish: Table Player

			tableData.currentPlayer = playerCount;

			// Keeps the seat list in seat order no matter what order the server sends.
			tableData.listCurrentPlayer.Sort ((x, y) => (x.playerSeatPosition) - (y.playerSeatPosition));

			tableDataResponse.listTableData.Add(tableData);
		}

		return tableDataResponse;
	}
	//Finish: Button

	void InitScrollManager()
	{
		// Runs on a delay from CreateListTable and passes the number of rows built at that point.
		scrollManager.Init (listTable.Count);
	}

	public void ScrollUp()
	{
		scrollManager.MoveUp ();
	}

	public void ScrollDown()
	{
		scrollManager.MoveDown ();
	}

	public void StopScrolling()
	{
		scrollManager.StopMovement ();
	}
}
