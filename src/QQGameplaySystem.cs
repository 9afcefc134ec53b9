/*
 * Runs the client side of a table round of cards or dice. It keeps the player list, hands and
 * winners it receives, mostly through the QQSocketManager on the same GameObject, and pushes each
 * change to the AduQSystem view. A round goes from ActivateBetSession (bet panel, countdown,
 * automatic bet on timeout) through UpdateGameState and SetCardImage or SetDiceImage. The last
 * card of the last hand starts CallWinner, which leads to AnimationWinning and then EndGameRound,
 * which asks the socket manager to restart. Unity Invoke and string-named coroutines chain these
 * steps, so renaming those methods silently breaks the chain. UpdateTableState redraws a table
 * already in progress from its state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CasinoMiniJSON;
using DG.Tweening;

/// <summary>
/// A scene singleton. Its methods read AduQSystem.instance, QQSocketManager.instance and StaticData
/// freely, so all three must already be populated when the socket layer starts calling in.
/// </summary>
public class QQGameplaySystem : MonoBehaviour {
	#region static property
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null outside this scene's lifetime.
	/// </summary>
	public static QQGameplaySystem instance;
	#endregion

	#region global property
	/// <summary>
	/// True once the local player's id shows up in a server player list. Only PlayerStandUp sets it
	/// back to false, and it is passed to SetPlayer for every seat.
	/// </summary>
	[HideInInspector] public bool isSeat;
	/// <summary>
	/// When true, the bet slider and the automatic bet reuse prevBet instead of the table blind.
	/// </summary>
	public bool isSameBet = false;

	/// <summary>
	/// Lets the first SetCardImage or SetDiceImage after joining paint the cards dealt before the
	/// join. It is never set back to true.
	/// </summary>
	bool firstJoin = true;
	/// <summary>
	/// Makes CallWinner start only once per dealt state; SetCard clears it when a new state
	/// arrives.
	/// </summary>
	bool isShowWinner = false;
	/// <summary>
	/// Set when the server confirms this player's bet, so SendPreviousBet does not send a second
	/// one. AnimationWinningChip clears it.
	/// </summary>
	bool isPlacingBet = false;

	/// <summary>
	/// Only CheckSuperSpectator assigns it, and only to true. When true, every empty seat is drawn
	/// as if the viewer were seated.
	/// </summary>
	bool isSuperSpectator = false;
	/// <summary>
	/// Limits ActivateBetSession to one bet dialog per round; EndGameRound clears it.
	/// </summary>
	bool isShowBetDialog = false;

	int animationBettingCounter = 0;
	/// <summary>
	/// The pot from the latest game state. AnimationBetting shows it once the chip animations have
	/// run down.
	/// </summary>
	int tablePot = 0;
	/// <summary>
	/// Replaced from each game state. AnimationWinning hands it to ShowWinningPot, but only outside
	/// bandar zones.
	/// </summary>
	int gameFee = 1;
	/// <summary>
	/// The last top-up made while seated. UpdatePlayBuyInAndTotalChip adds it to the seat's chip.
	/// </summary>
	int totalBuyInLocal = 0;
	#endregion

	#region property
	/// <summary>
	/// Seconds left on the current countdown. InitiateTimer counts it down, and the bandar chain
	/// reads it as its delay, so the two flows share it.
	/// </summary>
	int betTime = 0;
	/// <summary>
	/// The local player's last bet. Start seeds it with the table blind and UpdateDefaultBet
	/// refreshes it; any value of zero or less falls back to the blind when used.
	/// </summary>
	int prevBet = 0;

	/// <summary>
	/// The setters and the update methods store the given list references instead of copying them.
	/// </summary>
	List<QQPlayerData> listDataPlayer = new List<QQPlayerData>();
	List<QQPlayerHandData> listPlayerHand = new List<QQPlayerHandData>();
	List<QQWinnerData> listWinner = new List<QQWinnerData>();

	QQSocketManager qqSocket;
	#endregion

	#region unity method
	/// <summary>
	/// CheckSuperSpectator reads StaticData.selectedTableData and playerData here, so both must be
	/// filled before this component wakes.
	/// </summary>
	void Awake () {
		instance = this;
		qqSocket = this.GetComponent<QQSocketManager>();
		isSeat = false;

		//Set default condition for spectator
		CheckSuperSpectator();

		//Refresh card dictionary
		CardSpriteUtility.Instance.InitData();
	}
	
	void OnDestroy () {
		// Puts back the global music when the table scene goes away.
		SoundManagerSystem.instance.SetBGM(SoundManagerSystem.instance.globalBGM);
		instance = null;
	}

	void Start () {
		// The emoticon and gift catalogue is fetched only when any of the three cached lists is
		// empty.
		if(StaticData.listTopEmot.Count == 0 || StaticData.listTopItem.Count == 0 || StaticData.listEmotItem.Count == 0)
			GetListEmoticonGiftFromServer();

		// The card count must be set before anything loops over card slots.
		SetUpCardCount();

		SoundManagerSystem.instance.SetBGM(SoundManagerSystem.instance.inGameBGM);
		prevBet = StaticData.selectedTableData.blind;
		AduQSystem.instance.StopTimer();
	}
	#endregion

	#region base method
	/// <summary>
	/// SaKong deals three cards. Every other variant uses two slots; in Dice zones those two slots
	/// hold the two dice faces.
	/// </summary>
	void SetUpCardCount(){
		switch(StaticData.selectedZoneData.gameType){
		case EnumData.GameVariantType.SaKong:
			StaticData.cardCount = 3;
			break;
		default:
			StaticData.cardCount = 2;
			break;
		}
	}

	public void SetListWinner(List<QQWinnerData> listWinner){
		this.listWinner = listWinner;
	}

	public void SetListPlayerHand(List<QQPlayerHandData> listPlayerHand){
		this.listPlayerHand = listPlayerHand;
	}

	/// <summary>
	/// Only sets isSeat to true. A list without the local player leaves the seated flag as it was.
	/// </summary>
	public void ProcessGameData(QQGameData gameData){
		listDataPlayer = gameData.listPlayer;

		QQPlayerData playerData = gameData.listPlayer.Find(x => x.id == StaticData.playerId);
		if(playerData != null){
			isSeat = true;

			AduQSystem.instance.UpdateHUDChip(playerData.totalChip);
			AduQSystem.instance.UpdateHUDStandUp(isSeat);
			AduQSystem.instance.UpdateHUDChat(isSeat);
		}

		UpdateSeatPlayer(listDataPlayer);
	}

	public void CheckSuperSpectator(){
		//Calculate
		if(StaticData.selectedTableData.minBuyIn > StaticData.playerData.chip){ 
			isSuperSpectator = true;
		}
	}

	/// <summary>
	/// Needs at least two Active players and, in bandar zones, an ActiveDealer. For example, three
	/// seated players of whom only one is Active gives false.
	/// </summary>
	bool IsGameStarted(){
		if(listDataPlayer == null) return false;

		int playerCount = 0;
		for(int i = 0; i < listDataPlayer.Count; i++){
			if(listDataPlayer[i].playerStatus == EnumData.GameStatusType.Active){
				playerCount++;
			}
		}

		if(playerCount < 2) return false;

		if(StaticData.selectedZoneData.isBandar){
			QQPlayerData dealerData = listDataPlayer.Find(x => x.dealerType == EnumData.DealerType.ActiveDealer);
			if(dealerData == null) return false;
		}

		return true;
	}

	public void SetCardBack(bool isAnimate = true){
		// The outer loop runs over card index, so every seat receives card 0 before any seat
		// receives card 1.
		for(int j = 0; j < StaticData.cardCount; j++){
			for(int i = 0; i < AduQSystem.instance.listParentPlayer.Count; i++){
				if(StaticData.selectedZoneData.gameType == EnumData.GameVariantType.Dice) {
					AduQSystem.instance.SetDiceRolling(i, j);
				}else{
					AduQSystem.instance.SetCard(i, j, AduQSystem.instance.cardBackDefault, isAnimate);
				}
			}
		}
	}

	/// <summary>
	/// SetCard stores the hands and winners before its first yield, so listPlayerHand is already
	/// updated when this method returns.
	/// </summary>
	public void UpdateGameState(QQGameStateData gameState){ 
		StartCoroutine(SetCard(gameState));
		tablePot = gameState.totalPot;
		gameFee = gameState.gameFee;
		animationBettingCounter = 0;
	}

	/// <summary>
	/// Rebuilds the whole table view from a snapshot of the table and game state. The order of the
	/// blocks matters: later blocks overwrite the chip labels set by earlier ones.
	/// </summary>
	public void UpdateTableState(QQGameData gameData, QQGameStateData gameState){
		listDataPlayer = gameData.listPlayer;
		listPlayerHand = gameState.listPlayerHand;

		AduQSystem.instance.ShowWaitingBet(false);
		AduQSystem.instance.ShowWaitingResult(false);
		AduQSystem.instance.ShowWaitingBandar(false);

		gameFee = gameState.gameFee;

		//Redisplay chip
		for(int i=0; i<listDataPlayer.Count; i++){
			QQPlayerData eachPlayerData = listDataPlayer[i];
			int tmpSeatNumber = eachPlayerData.seatNumber;
			// Seat numbers are 1-based and view indices are 0-based, hence the -1 on every seat
			// lookup.
			AduQSystem.instance.SetChip(tmpSeatNumber-1, eachPlayerData.chip);
			AduQSystem.instance.UpdatePlayerCurrentBet(tmpSeatNumber-1, GlobalUtility.ChipFormatConverter(eachPlayerData.blind));
		}

		// While cards are dealt, each hand owner's chip is redrawn. During DealingCard the blind
		// is still taken off; at DealingCardEnd the chip is shown as it is.
		if(gameData.tableState == EnumData.TableState.DealingCard ||
			gameData.tableState == EnumData.TableState.DealingCardEnd){
			listWinner = gameState.listWinner;

			//Redisplay chip
			for(int i=0; i<gameState.listPlayerHand.Count; i++){
				int tmpParticipantId = gameState.listPlayerHand[i].playerId;
				// Only hands with a positive playerId are used, and the seat comes from the hand's
				// position rather than from the player record.
				if(tmpParticipantId > 0){
					int tmpSeatNumber = gameState.listPlayerHand[i].position;
					QQPlayerData playerData = listDataPlayer.Find(x => x.id == tmpParticipantId);
					if(playerData != null){
						//Reduce reaedy bet
						int tmpChip = playerData.chip;
						if(gameData.tableState == EnumData.TableState.DealingCard){
							tmpChip -= playerData.blind;
						}
						AduQSystem.instance.SetChip(tmpSeatNumber-1, tmpChip);
					}
				}
			}
		}



		// Table states are compared by value, so this branch depends on the enum's declared order.
		if(gameData.tableState >= EnumData.TableState.EndBetting && gameData.tableState < EnumData.TableState.Play){
			//Restate
			for(int i=0; i<AduQSystem.instance.listParentPlayer.Count; i++){ 
				int seatPosition = i + 1;
				// Every seat is blurred first and only seats holding an Active player are
				// unblurred, so empty and inactive seats stay blurred.
				AduQSystem.instance.SetBlurCard(i, true);
				QQPlayerData playerData = listDataPlayer.Find(x => x.seatNumber == seatPosition);
				if(playerData != null && 
					playerData.playerStatus == EnumData.GameStatusType.Active
					){
					AduQSystem.instance.SetBlurCard(i, false);
				}
			}
		}else{
			//Hide overlay other
			HideCardBlur();
			AduQSystem.instance.SetResetCard();
		}

		// From Wait up to DealingCardEnd, each Active non-dealer with a blind shows chip minus
		// blind plus a bet label. For example, chip 5000 and blind 500 show 4500 with a bet of
		// 500.
		if(gameData.tableState >= EnumData.TableState.Wait && gameData.tableState < EnumData.TableState.DealingCardEnd){
			//Restate
			for(int i=0; i<listDataPlayer.Count; i++){
				int seatPosition = listDataPlayer[i].seatNumber;
				QQPlayerData playerData = listDataPlayer[i];
				if(playerData.playerStatus == EnumData.GameStatusType.Active && playerData.dealerType != EnumData.DealerType.ActiveDealer){
					if(playerData.blind > 0){
						AduQSystem.instance.SetChip(seatPosition-1, playerData.chip-playerData.blind);
						AduQSystem.instance.UpdatePlayerCurrentBet(seatPosition-1, GlobalUtility.ChipFormatConverter(playerData.blind));
					}
				}
			}
		}else{
			//Hide current bet
			AduQSystem.instance.HideAllCurrentBet();
		}

		AduQSystem.instance.UpdateTablePot(gameState.totalPot);

		//Reload card
		if(gameData.tableState == EnumData.TableState.EndBetting){
			AduQSystem.instance.ShowWaitingResult(true);
			SetCardBack();
		}
		// Passing the last hand index and the last card index makes RevealAllCard open every card,
		// in either reveal style.
		if(gameData.tableState == EnumData.TableState.DealingCardEnd){
			SetCardBack(false);
			RevealAllCard(listPlayerHand.Count - 1, StaticData.cardCount - 1);
		}

		//Hide card
		if(gameData.tableState >= EnumData.TableState.Play){
			AduQSystem.instance.SetResetCard();
			HideCardBlur();
		}

		//Check bandar
		if(gameData.tableState == EnumData.TableState.Restart){
			if(StaticData.selectedZoneData.isBandar){
				int index = listDataPlayer.FindIndex(x => x.dealerType == EnumData.DealerType.ActiveDealer);
				if(index < 0){
					AduQSystem.instance.ShowWaitingBandar(true);
				}
			}
		}
	}

	public void HidePlayersOverlay(){
		for(int i = 0; i < listDataPlayer.Count; i++){ 
			AduQSystem.instance.SetPlayerOverlay(listDataPlayer[i].seatNumber-1, listDataPlayer[i], false);
		}
	}

	public void HideCardBlur(){
		for(int i=0; i<AduQSystem.instance.listParentPlayer.Count; i++){ 
			AduQSystem.instance.SetBlurCard(i, false);
		}
	}

	public void ShowVoidGameNotification(float showTime){
		// HideVoidGameNotification cancels its own pending call, so hiding early does not leave a
		// second hide queued.
		AduQSystem.instance.ShowVoid(true);
		Invoke("HideVoidGameNotification", showTime);
	}

	public void HideVoidGameNotification(){
		CancelInvoke("HideVoidGameNotification");
		AduQSystem.instance.ShowVoid(false);
	}

	/// <summary>
	/// The pot label is refreshed once the counter is down to zero. UpdateGameState resets the
	/// counter to zero, so a chip landing after that takes it below zero and still refreshes it.
	/// </summary>
	public void AnimationBetting(){
		animationBettingCounter--;
		if(animationBettingCounter <= 0){
			AduQSystem.instance.UpdateTablePot(tablePot);
		}
	}

	/// <summary>
	/// In bandar zones each non-dealer winner shows winValue minus blind, and the dealer's total
	/// loses rawWinValue minus blind. For example, blind 500 and winValue 1000 show +500. A raw win
	/// of 1000 takes 500 off the dealer, and the dealer's own winValue is added if the dealer is
	/// among the winners. Players who have a hand but did not win show minus their blind.
	/// </summary>
	public void AnimationWinning() {
		int dealerWinChip = 0;
		int bandarIndex = listDataPlayer.FindIndex(x => x.dealerType == EnumData.DealerType.ActiveDealer);
		int totalPlayerWinChip = 0;

		if(StaticData.selectedZoneData.isBandar){
			if(bandarIndex >= 0){
				dealerWinChip = listDataPlayer[bandarIndex].chip;
			}
		}

		if(!StaticData.selectedZoneData.isBandar){
			// Outside bandar zones the pot is shown with the game fee, and each winner shows
			// winValue unchanged.
			AduQSystem.instance.ShowWinningPot(gameFee);
		}

		for(int i=0; i<listDataPlayer.Count; i++){
			int tmpPlayerId = listDataPlayer[i].id;
			QQWinnerData winnerData = listWinner.Find(x => x.playerId == tmpPlayerId);
			QQPlayerHandData playerHandData = listPlayerHand.Find(x => x.playerId == tmpPlayerId);

			if(winnerData != null){
				if(StaticData.selectedZoneData.isBandar){
					if(listDataPlayer[i].dealerType == EnumData.DealerType.ActiveDealer){
						totalPlayerWinChip+= winnerData.winValue; //Yang didapat (asumsi kartu dealer 4562 -> [(1000-x)+2x)]+[500+500]
					}else{
						int playerWinChip = (winnerData.winValue - listDataPlayer[i].blind); //Yang didapet (1000 - 500 = 500)
						totalPlayerWinChip-= (winnerData.rawWinValue - listDataPlayer[i].blind); 
						AduQSystem.instance.ShowWinningChip(listDataPlayer[i].seatNumber-1, playerWinChip);
					}
				}else{
					AduQSystem.instance.ShowWinningChip(listDataPlayer[i].seatNumber-1, winnerData.winValue);
				}
			}else if(playerHandData != null){
				if(StaticData.selectedZoneData.isBandar){
					if(listDataPlayer[i].dealerType != EnumData.DealerType.ActiveDealer){
						AduQSystem.instance.ShowWinningChip(listDataPlayer[i].seatNumber-1, -listDataPlayer[i].blind);
					}
				}
			}
		}

		if(StaticData.selectedZoneData.isBandar){
			if(bandarIndex >= 0){
				AduQSystem.instance.ShowWinningChip(listDataPlayer[bandarIndex].seatNumber-1, totalPlayerWinChip);
			}
		}

		// Asks the socket manager for fresh game data while the results are on screen.
		qqSocket.UpdateCurrentGameDataAndState();

		// Both follow-ups are started by method name. The chips settle after two seconds, and the
		// round ends after StaticData.winChipStayTime.
		Invoke("AnimationWinningChip", 2f);
		Invoke("EndGameRound", StaticData.winChipStayTime);
	}

	public void EndGameRound(){
		// Clears any pending call, so calling this directly does not end the round twice.
		CancelInvoke("EndGameRound");

		AduQSystem.instance.RemoveWinningChip();

		// The blur flag is cleared before the cards are reset. The restart request comes last,
		// after the view is cleared.
		QQSocketManager.instance.IsBlurCard = false;
		AduQSystem.instance.SetResetCard();
		HideCardBlur();

		QQSocketManager.instance.PrepareToRestartGame();
		QQSocketManager.instance.RequestRestartGame();
		// Lets the next round's ActivateBetSession open the bet dialog again.
		isShowBetDialog = false;
	}

	/// <summary>
	/// True when the best non-dealer net win (winValue minus blind) beats the dealer's net
	/// (winValue minus CalculateDealerBlind). For example, a dealer winValue of 800 against a
	/// dealer blind of 300 nets 500. A player with 1200 and blind 500 nets 700, so the result is
	/// true. If the dealer is not among the winners, its net stays 0.
	/// </summary>
	bool IsMultipleWinner(){
		bool isMultipleWinner = false;

		int dealerBlind = CalculateDealerBlind();
		int dealerWinner = 0;
		int highestWinner = 0;

		for(int i = 0; i < listWinner.Count; i++){
			QQPlayerData winnerPlayer = listDataPlayer.Find(x => x.id == listWinner[i].playerId);
			if(winnerPlayer != null){
				if(winnerPlayer.dealerType == EnumData.DealerType.ActiveDealer){
					dealerWinner = (listWinner[i].winValue - dealerBlind);
				}
				else {
					int tmpCalWin = (listWinner[i].winValue - winnerPlayer.blind);
					if(tmpCalWin > highestWinner){
						highestWinner = tmpCalWin;
					}
				}
			}
		}

		if(highestWinner > dealerWinner){ 
			isMultipleWinner = true;
		}else{
			isMultipleWinner = false;
		}
		
		return isMultipleWinner;
	}

	/// <summary>
	/// Adds up a share of each non-dealer winner's rawWinValue. The share is two thirds with
	/// integer division when that winner's point is 9, and half otherwise. For example, 300 gives
	/// 200 with point 9 and 150 without; 100 with point 9 gives 66. The result is 0 when there is
	/// no dealer, the dealer has no hand, or the dealer's point is 9.
	/// </summary>
	int CalculateDealerBlind(){
		int dealerBlind = 0;

		QQPlayerData dealerData = listDataPlayer.Find(x => x.dealerType == EnumData.DealerType.ActiveDealer);

		if(dealerData != null){
			int dealerId = dealerData.id;
			QQPlayerHandData playerHandData = listPlayerHand.Find(x => x.playerId == dealerId);

			if(playerHandData != null){
				if(playerHandData.point == 9){
					dealerBlind = 0;
				}else{
					for(int i = 0; i < listWinner.Count; i++){
						int winnerId = listWinner[i].playerId;
						if(winnerId != dealerId){
							QQPlayerHandData tmpPlayerHandData = listPlayerHand.Find(x => x.playerId == winnerId);
							if(tmpPlayerHandData != null){
								if(tmpPlayerHandData.point == 9){
									dealerBlind += ((listWinner[i].rawWinValue / 3) * 2);
								}else{
									dealerBlind += (listWinner[i].rawWinValue / 2);
								}
							}
						}
					}
				}
			}
		}
		return dealerBlind;
	}

	public void AnimationWinningChip(){
		QQPlayerData playerData = listDataPlayer.Find(x => x.id == StaticData.playerId);
		if(playerData != null){
			int tmpSelectedTableBlind = StaticData.selectedTableData.blind;
			int tmpSelectedTableMaxBlind = 0;

			if(playerData.dealerType == EnumData.DealerType.NotDealer){
				tmpSelectedTableMaxBlind = tmpSelectedTableBlind;
			}else{
				tmpSelectedTableMaxBlind = StaticData.selectedTableData.maxBlind * StaticData.selectedTableData.dealerRatio;
			}
		}
		// Lets SendPreviousBet place an automatic bet again in the next round.
		isPlacingBet = false;
	}

	public IEnumerator CallWinner(List<QQWinnerData> winnerPlayer){
		// listWinner is replaced at once. The win markers appear only after the two-second wait,
		// and only for winners still in the player list.
		listWinner = winnerPlayer;

		yield return new WaitForSeconds(2f);

		for(int i = 0; i < winnerPlayer.Count; i++){
			QQPlayerData playerData = listDataPlayer.Find(x => x.id == winnerPlayer[i].playerId);
			if(playerData != null){ 
				AduQSystem.instance.ShowPlayerWin(playerData.seatNumber-1, winnerPlayer[i], playerData.dealerType);
			}
		}

		AduQSystem.instance.ShowConfirmBet(false, 0);
		AduQSystem.instance.HideAllCurrentBet();
		// AnimationWinning runs three seconds after the markers appear, by method name.
		Invoke("AnimationWinning", 3f);
	}

	public void PlayerStandUp(int playerId){
		// For the local player: unseat, fetch the chip balance from the server, update the HUD
		// and, in bandar zones, turn the same-bet toggle off.
		if(playerId == StaticData.playerId){
			isSeat = false;

			UpdateUserChip();
			AduQSystem.instance.UpdateHUDStandUp(isSeat);
			AduQSystem.instance.UpdateHUDChat(isSeat);

			if(StaticData.selectedZoneData.isBandar){
				AduQSystem.instance.hud.SetToggleSameGame(isOn:false);
			}
		}

		//Find existing player
		int index = listDataPlayer.FindIndex(x => x.id == playerId);
		// The player is removed before the redraw, so their seat shows as empty.
		if(index > -1){
			listDataPlayer.RemoveAt(index);
		}

		UpdateSeatPlayer(listDataPlayer);
	}

	/// <summary>
	/// Goes through the view's seats and matches players by 1-based seatNumber. A seat with an
	/// Active player has its overlay hidden.
	/// </summary>
	public void UpdateSeatPlayer(List<QQPlayerData> players){ 
		for(int i = 0; i < AduQSystem.instance.listPlayer.Count; i++){ 
			int seatPosition = i + 1;
			QQPlayerData playerTmpData = players.Find(x => x.seatNumber == seatPosition);
			bool isBlurCard = QQSocketManager.instance.IsBlurCard;

			if(playerTmpData != null){
				bool isOverlayPlayerEnable = true; 
				//Check player status
				if(playerTmpData.playerStatus == EnumData.GameStatusType.Active){
					isOverlayPlayerEnable = false;
					isBlurCard = false;
				}else{
					isBlurCard = (isBlurCard == true ? true : false);
				}

				AduQSystem.instance.SetPlayerOverlay(i, playerTmpData, isOverlayPlayerEnable);
				AduQSystem.instance.SetPlayer(i, playerTmpData, isSeat);

			}else{
				// Empty seats get true for super spectators and for full tables, and the current
				// isSeat otherwise. For example, a table of six with four players passes isSeat.
				if(isSuperSpectator){
					AduQSystem.instance.SetPlayer(i, null, true);
				}else{
					if(StaticData.selectedTableData.totalPlayer > players.Count){
						AduQSystem.instance.SetPlayer(i, null, isSeat);
					}else{
						AduQSystem.instance.SetPlayer(i, null, true);
					}
				}
			}
		}

		if(StaticData.selectedZoneData.isBandar){
			// Any dealer type other than NotDealer counts here as a present bandar.
			QQPlayerData dealerData = players.Find(x => x.dealerType != EnumData.DealerType.NotDealer);
			if(dealerData != null){
				AduQSystem.instance.ShowWaitingBandar(false);
			}else{
				AduQSystem.instance.ShowWaitingBandar(true);
			}
		}
	}

	public IEnumerator SetCard(QQGameStateData gameStateData){
		// All the work happens before the wait: the hands and winners are stored and the winner
		// trigger is re-armed for this state.
		listPlayerHand = gameStateData.listPlayerHand;
		listWinner = gameStateData.listWinner;
		isShowWinner = false;

		yield return new WaitForSeconds(1);
	}

	/// <summary>
	/// Called once per dealt card, with indices into listPlayerHand.
	/// </summary>
	public void SetCardImage(int playerIndex, int cardIndex, int cardId) {
		//Set already played game
		if(firstJoin){
			for(int c=0; c<StaticData.cardCount; c++){
				for(int p=0; p<listPlayerHand.Count; p++){ 
					AduQSystem.instance.SetCard(p, c, AduQSystem.instance.cardBackDefault, false);
				}
			}
			RevealAllCard(playerIndex, cardIndex);
			firstJoin = false;
		}
		//Set normal
		AduQSystem.instance.SetCardImage(playerIndex, cardIndex, CardSpriteUtility.Instance.LoadCardSprite(cardId.ToString()));

		// The hand's strength is shown as soon as its last card lands.
		if(cardIndex == StaticData.cardCount - 1){ 
			int point = listPlayerHand[playerIndex].point;
			AduQSystem.instance.SetCardStrength(playerIndex, point, listPlayerHand[playerIndex].displayType);
		}

		//Call date when done
		if(cardIndex == (StaticData.cardCount - 1) && playerIndex == listPlayerHand.Count-1 && !isShowWinner){
			isShowWinner = true;
			StartCoroutine(CallWinner(listWinner));
		}
	}

	/// <summary>
	/// Both dice of a hand arrive in one call, so the strength is shown immediately. The winners
	/// are called after the last hand.
	/// </summary>
	public void SetDiceImage(int playerIndex, int diceId1, int diceId2){
		//Set already played game
		if(firstJoin){
			for(int c=0; c<StaticData.cardCount; c++){
				for(int p=0; p<listPlayerHand.Count; p++){ 
					AduQSystem.instance.SetDiceRolling(p, c);
				}
			}
			firstJoin = false;
			// Paints only the hands before playerIndex; this call then paints the current hand.
			RevealAllDice(playerIndex);
		}

		//Set normal
		AduQSystem.instance.SetCardImage(playerIndex, 0, CardSpriteUtility.Instance.LoadCardSprite(diceId1.ToString()));
		AduQSystem.instance.SetCardImage(playerIndex, 1, CardSpriteUtility.Instance.LoadCardSprite(diceId2.ToString()));

		int point = listPlayerHand[playerIndex].point;
		AduQSystem.instance.SetCardStrength(playerIndex, point, listPlayerHand[playerIndex].displayType);

		//Call date when done
		if(playerIndex == listPlayerHand.Count-1 && !isShowWinner){
			isShowWinner = true;
			StartCoroutine(CallWinner(listWinner));
		}
	}

	/// <summary>
	/// OneByOne opens every card of hands 0 to playerIndex. Otherwise cards open round by round:
	/// every hand gets the earlier card indices, and at cardIndex only hands up to playerIndex. For
	/// example, three cards, four hands, playerIndex 1 and cardIndex 2 open cards 0 and 1 for all
	/// four hands and card 2 for hands 0 and 1. Each listCardId must hold at least cardCount
	/// entries.
	/// </summary>
	public void RevealAllCard(int playerIndex, int cardIndex){
		if(StaticData.revealCardSytle == EnumData.RevealCardStyle.OneByOne){
			for(int pIndex=0; pIndex<=playerIndex; pIndex++){
				for(int cIndex=0; cIndex<StaticData.cardCount; cIndex++){ 
					AduQSystem.instance.SetCardImage(pIndex, cIndex, CardSpriteUtility.Instance.LoadCardSprite(listPlayerHand[pIndex].listCardId[cIndex].ToString()));

					if(cIndex == StaticData.cardCount - 1){ 
						int point = listPlayerHand[pIndex].point;
						AduQSystem.instance.SetCardStrength(pIndex, point, listPlayerHand[pIndex].displayType);
					}
				}
			}
		}else{
			for(int cIndex=0; cIndex<=cardIndex; cIndex++){
				for(int pIndex=0; pIndex<listPlayerHand.Count; pIndex++){
					if(cIndex < cardIndex || pIndex <= playerIndex){
						AduQSystem.instance.SetCardImage(pIndex, cIndex, CardSpriteUtility.Instance.LoadCardSprite(listPlayerHand[pIndex].listCardId[cIndex].ToString()));

						if(cIndex == StaticData.cardCount - 1){ 
							int point = listPlayerHand[pIndex].point; 
							AduQSystem.instance.SetCardStrength(pIndex, point, listPlayerHand[pIndex].displayType);
						}
					}
				}
			}
		}
	}

	public void RevealAllDice(int playerIndex){
		// The upper bound is exclusive, so the hand at playerIndex is left for the caller.
		for(int pIndex=0; pIndex < playerIndex; pIndex++){ 
			List<string> tmpListCard = listPlayerHand[pIndex].listCardId;
			for(int cIndex=0; cIndex<tmpListCard.Count; cIndex++){ 
				AduQSystem.instance.SetCardImage(pIndex, cIndex, CardSpriteUtility.Instance.LoadCardSprite(tmpListCard[cIndex].ToString()));
			}

			int point = listPlayerHand[pIndex].point; 
			AduQSystem.instance.SetCardStrength(pIndex, point, listPlayerHand[pIndex].displayType);
		}
	}

	/// <summary>
	/// listEmotItem holds both emoticons and gifts, so the type cast from the int is part of the
	/// lookup key. Both player ids must be in the player list, because their seat numbers are read
	/// directly.
	/// </summary>
	public void SendEmoticonGift(int fromPlayerId, int toPlayerId, int emoticonId, int emoticonType){
		AduQEmotData dataEmotGift = new AduQEmotData();
		EnumData.EmotType tmpEmoType = (EnumData.EmotType)emoticonType;

		if(tmpEmoType == EnumData.EmotType.Emot)
			dataEmotGift = StaticData.listEmotItem.Find(x=>x.emotID == emoticonId && x.emotType == tmpEmoType);
		else
			dataEmotGift = StaticData.listEmotItem.Find(x=>x.emotID == emoticonId  && x.emotType == tmpEmoType);

		QQPlayerData fromPlayerData = listDataPlayer.Find(x => x.id == fromPlayerId);
		QQPlayerData toPlayerData = listDataPlayer.Find(x => x.id == toPlayerId);

		AduQSystem.instance.ShowEffectEmot(fromPlayerData.seatNumber-1, toPlayerData.seatNumber-1, dataEmotGift);
	}

	public void SendChatToServer(string chatMessage){
		// The local player must be seated; their seat index goes with the message.
		QQPlayerData playerData = listDataPlayer.Find(x => x.id == StaticData.playerId);
		QQSocketManager.instance.SendChat(playerData.seatNumber-1, chatMessage);
	}

	public void SetProfileImage(string profileImage){
		if(isSeat){
			QQPlayerData playerData = listDataPlayer.Find(x => x.id == StaticData.playerId);
			if(playerData != null){ 
				// Updates the cached player record in place before redrawing that seat's profile.
				playerData.avatar = profileImage;
				AduQSystem.instance.SetPlayerProfile(playerData.seatNumber-1, playerData);
			}
		}
	}

	/// <summary>
	/// An unseated player asks for a seat with this amount. A seated player tops up, and the amount
	/// is kept for UpdatePlayBuyInAndTotalChip.
	/// </summary>
	public void buyIn(int totalBuyIn){
		if(!isSeat){
			QQSocketManager.instance.RequestSeat(totalBuyIn);
		}else{
			totalBuyInLocal = totalBuyIn;
			QQSocketManager.instance.AddBuyIn(totalBuyIn);
		}
	}

	public int GetCurrentPlayerBuyIn(){
		// Returns 0 when the local player is not in the player list.
		int chip = 0;
		QQPlayerData playerData = listDataPlayer.Find(x => x.id == StaticData.playerId);
		if(playerData != null){
			chip = playerData.chip;
		}
		return chip;
	}
	#endregion

	#region base ServerDataProcessor
	public void PrepareAduQGame(int betTime){
		AduQSystem.instance.StopTimer();

		// Both calls run after betTime seconds, by method name.
		Invoke("EndAduQPreparation", betTime);
		Invoke("ShowWaitResult", betTime);
	}

	void ShowWaitResult(){
		AduQSystem.instance.ShowWaitingResult(true);
		AduQSystem.instance.UpdateHUDPeriod(qqSocket.GamePeriod);
	}

	public void EndAduQPreparation(){
		CancelInvoke("EndAduQPreparation");
		AduQSystem.instance.StopTimer();
	}

	/// <summary>
	/// Starts a timed chain. After one second MoveLabelComplete waits betTime plus two seconds,
	/// then EndBandarBetSession asks the server to calculate. For example, a betTime of 10
	/// calculates after about 13 seconds.
	/// </summary>
	public void RestartBandarGame(QQGameData prevGameData, QQGameData newGameData, int betTime){
		AduQSystem.instance.StopTimer();
		this.betTime = betTime;

		MoveBandarLabel(prevGameData, newGameData);
	}

	void MoveBandarLabel(QQGameData prevGameData, QQGameData newGameData){
		Invoke("MoveLabelComplete", 1.0f);
	}

	void MoveLabelComplete(){
		Invoke("EndBandarBetSession", betTime + 2.0f);
	}

	/// <summary>
	/// Cancels only the final calculation step of the bandar chain.
	/// </summary>
	public void CancelCalculate(){
		CancelInvoke("EndBandarBetSession");
	}

	void EndBandarBetSession() {
		ShowWaitResult();
		qqSocket.CalculateBandarBet();
	}

	/// <summary>
	/// Acts once per round, only once the game has started and the local player is seated. An
	/// Active non-dealer gets the slider, the bet panel, a countdown and an automatic bet after
	/// betTime. The dealer gets the waiting-bet label. Other players see nothing, but the flag is
	/// still set.
	/// </summary>
	public void ActivateBetSession(int betTime) {
		if(IsGameStarted()){
			QQPlayerData playerData = listDataPlayer.Find(x => x.id == StaticData.playerId);
			if(playerData != null){
				if(!isShowBetDialog){
					isShowBetDialog = true;
					if(playerData.playerStatus == EnumData.GameStatusType.Active){
						if(playerData.dealerType != EnumData.DealerType.ActiveDealer){ 
							CheckSameBetToggle();
							AduQSystem.instance.ShowBandarBet();
							this.betTime = betTime;
							// Started by name so that StopBetTimer can stop it with StopCoroutine
							// by the same name.
							StartCoroutine("InitiateTimer");
							Invoke("SendPreviousBet", betTime);
						}else{
							AduQSystem.instance.ShowWaitingBet(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the table blind, or prevBet when the same-bet toggle is on. Nothing is sent once a bet
	/// has already been confirmed for this player.
	/// </summary>
	void SendPreviousBet(){
		if(IsGameStarted()){
			QQPlayerData playerData = listDataPlayer.Find(x => x.id == StaticData.playerId);
			if(playerData != null){
				if(playerData.playerStatus == EnumData.GameStatusType.Active){ 
					if(!isPlacingBet){
						int bet = StaticData.selectedTableData.blind;
						if(prevBet <= 0)
							prevBet = StaticData.selectedTableData.blind;

						if(isSameBet) bet = Mathf.RoundToInt(prevBet);
						
						QQSocketManager.instance.PlaceBet(bet);
					}
				}
			}
		}
	}

	/// <summary>
	/// A betTime of 3 shows 3, 2 and 1 one second apart, then closes the bet panel.
	/// </summary>
	IEnumerator InitiateTimer(){ 
		while(betTime > 0) {
			AduQSystem.instance.SetTimerValue(this.betTime);
			betTime-=1;
			yield return new WaitForSeconds(1f);
		}
		StopBetTimer();
	}


	/// <summary>
	/// Runs when the countdown ends or when the server confirms the local player's bet.
	/// </summary>
	public void StopBetTimer(){
		StopCoroutine("InitiateTimer");
		AduQSystem.instance.SetTimerValue(0);
		AduQSystem.instance.HideBandarBet();
	}

	/// <summary>
	/// Asynchronous. AuthenticateCallBack later updates the stored chips, the HUD, the spectator
	/// flag and the seats.
	/// </summary>
	public void UpdateUserChip(){
		APIRequest request = new APIRequest();
		request.apiName = "axhCheckSession.php";
		request.callback = AuthenticateCallBack;
		request.parser = AuthenticationParser;
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}
	#endregion

	#region Authentication
	void AuthenticateCallBack(APIResponse response){
		if(!response.isError)
		{
			AuthenticationAPIResponse resp = (AuthenticationAPIResponse)response;
			StaticData.playerData.chip = (int)resp.chip;
			AduQSystem.instance.UpdateHUDChip(resp.chip);
			CheckSuperSpectator();
			UpdateSeatPlayer(listDataPlayer);
		}
	}

	public void RedisplayPlayerChip(){
		for(int i=0; i<listDataPlayer.Count; i++){
			QQPlayerData playerData = listDataPlayer[i];
			int seatIndex = playerData.seatNumber-1;
			AduQSystem.instance.SetChip(seatIndex, playerData.chip); 
		}
	}

	/// <summary>
	/// The dealer gets no bet label and no chip change. For the local player, even as dealer, the
	/// countdown stops and the bet confirmation appears.
	/// </summary>
	public void UpdatePlayerBet(int playerId, int blind) {
		QQPlayerData playerData = listDataPlayer.Find(QQPlayerData=> QQPlayerData.id == playerId);
		if(playerData != null && playerData.dealerType != EnumData.DealerType.ActiveDealer) {
			AduQSystem.instance.UpdatePlayerCurrentBet(playerData.seatNumber-1, GlobalUtility.ChipFormatConverter(blind)); 
			AduQSystem.instance.SetChip(playerData.seatNumber-1, playerData.chip-blind);
		}

		if(playerId == StaticData.playerId) {
			isPlacingBet = true;
			StopBetTimer();
			AduQSystem.instance.ShowConfirmBet(true, blind);
		}
	}

	public void UpdateDefaultBet(QQGameData gameData){
		for(int i=0, count=gameData.listPlayer.Count; i<count; i++){
			if(gameData.listPlayer[i].dealerType != EnumData.DealerType.ActiveDealer){ 
				UpdatePlayerBet(gameData.listPlayer[i].id, gameData.listPlayer[i].blind);
				if(gameData.listPlayer[i].id == StaticData.playerId){
					// Remembers the local player's default bet so the same-bet option can repeat
					// it.
					prevBet = gameData.listPlayer[i].blind;
				}
			}
		}
	}

	/// <summary>
	/// A remembered bet larger than the current seat chip falls back to the blind and turns the HUD
	/// toggle off. For example, prevBet 2000, chip 1500 and blind 100 set the slider to 100.
	/// </summary>
	public void CheckSameBetToggle(){
		if(isSameBet){
			if(prevBet > GetCurrentPlayerBuyIn()){
				prevBet = StaticData.selectedTableData.blind;
				AduQSystem.instance.hud.SetToggleSameGame(isOn:false);
			}

			if(prevBet <= 0)
				prevBet = StaticData.selectedTableData.blind;

			AduQSystem.instance.SetSliderBetValue(prevBet);
		}else{
			AduQSystem.instance.SetSliderBetValue(StaticData.selectedTableData.blind);
		}
	}

	/// <summary>
	/// Only the "chips" value of the session response is read.
	/// </summary>
	APIResponse AuthenticationParser(string jsonText){
		Dictionary<string, object> dict = Json.Deserialize(jsonText) as Dictionary<string, object>;
		AuthenticationAPIResponse resp = new AuthenticationAPIResponse();
		resp.chip = GLXJSONUtility.GetInt(dict, "chips");

		return resp;
	}
	#endregion

	#region history data
	public void UpdateHistoryList(List<HistoryData> listHistoryData){
		// A null list leaves the history as it is. Otherwise the history is cleared and each entry
		// is added as both a summary and a detail.
		if(listHistoryData != null){
			AduQSystem.instance.ClearHistory();
			for(int i=0; i<listHistoryData.Count; i++){
				AduQSystem.instance.AddHistorySummary(listHistoryData[i]);
				AduQSystem.instance.AddHistoryDetail(listHistoryData[i]);
			}
		}
	}
	#endregion

	/// <summary>
	/// For example, chip 1000 with a top-up of 500 shows 1500 on the seat and stores 1500 in the
	/// cached record. The HUD shows totalChip minus 500.
	/// </summary>
	public void UpdatePlayBuyInAndTotalChip(){ 
		int index = listDataPlayer.FindIndex(x => x.id == StaticData.playerId);
		if(index >= 0){
			QQPlayerData playerData = listDataPlayer[index];
			AduQSystem.instance.SetChip(playerData.seatNumber-1, playerData.chip+totalBuyInLocal);

			listDataPlayer[index].chip += totalBuyInLocal;
			AduQSystem.instance.UpdateHUDChip(playerData.totalChip - totalBuyInLocal);
		}
	}

	#region Get item list
	void GetListEmoticonGiftFromServer(){
		APIRequest request = new APIRequest();
		request.apiName = "emotGift.php";
		request.callback = ListEmoticonGiftCallBack;
		request.parser = ListEmoticonGiftResponseParser;
		StartCoroutine(CoreAPI.instance.SendRequestToServer(request));
	}

	/// <summary>
	/// Replaces all three static lists at once, so Start will not fetch them again while they are
	/// filled.
	/// </summary>
	void ListEmoticonGiftCallBack(APIResponse response){
		if(!response.isError)
		{
			QQEmoticonGiftAPIResponse resp = (QQEmoticonGiftAPIResponse)response;
			StaticData.listTopEmot = resp.listTopEmot;
			StaticData.listTopItem = resp.listTopItem;
			StaticData.listEmotItem = resp.listEmotItem;
		}
	}

	/// <summary>
	/// Expects an emotList and a giftList object, each holding a top array and an all array. A
	/// missing key makes the dictionary indexer throw.
	/// </summary>
	APIResponse ListEmoticonGiftResponseParser (string jsonText){
		QQEmoticonGiftAPIResponse resp = new QQEmoticonGiftAPIResponse();
		Dictionary<string, object> dict = Json.Deserialize(jsonText) as Dictionary<string, object>;
		Dictionary<string, object> dictEmot = dict["emotList"] as Dictionary<string, object>;
		Dictionary<string, object> dictGift = dict["giftList"] as Dictionary<string, object>;

		List<object> listEmotTop = dictEmot["emotTop"] as List<object>;
		for(int i=0, count=listEmotTop.Count; i<count; i++){
			Dictionary<string, object> dictFav = listEmotTop[i] as Dictionary<string, object>;
			AduQEmotData data = new AduQEmotData();
			data.emotID = GLXJSONUtility.GetInt(dictFav, "emotId");
			data.emotName = GLXJSONUtility.GetString(dictFav, "emotName");
			data.emotPrefab = GLXJSONUtility.GetString(dictFav, "keywordPrefab");
			data.emotPrice = GLXJSONUtility.GetInt(dictFav, "price");
			data.emotSprite = GLXJSONUtility.GetString(dictFav, "keywordIcon");
			data.showTime = GLXJSONUtility.GetInt(dictFav, "showTime");
			data.emotType = EnumData.EmotType.Emot;
			resp.listTopEmot.Add(data);
		}

		List<object> listEmotAll = dictEmot["emotAll"] as List<object>;
		for(int i=0, count=listEmotAll.Count; i<count; i++){
			Dictionary<string, object> dictAll = listEmotAll[i] as Dictionary<string, object>;
			AduQEmotData data = new AduQEmotData();
			data.emotID = GLXJSONUtility.GetInt(dictAll, "emotId");
			data.emotName = GLXJSONUtility.GetString(dictAll, "emotName");
			data.emotPrefab = GLXJSONUtility.GetString(dictAll, "keywordPrefab");
			data.emotPrice = GLXJSONUtility.GetInt(dictAll, "price");
			data.emotSprite = GLXJSONUtility.GetString(dictAll, "keywordIcon");
			data.showTime = GLXJSONUtility.GetInt(dictAll, "showTime");
			data.emotType = EnumData.EmotType.Emot;
			// Every emoticon goes into the shared item list that SendEmoticonGift searches.
			resp.listEmotItem.Add(data);
		}

		List<object> listGiftTop = dictGift["giftTop"] as List<object>;
		for(int i=0, count=listGiftTop.Count; i<count; i++){
			Dictionary<string, object> dictFav = listGiftTop[i] as Dictionary<string, object>;
			AduQEmotData data = new AduQEmotData();
			data.emotID = GLXJSONUtility.GetInt(dictFav, "giftId");
			data.emotName = GLXJSONUtility.GetString(dictFav, "giftName");
			data.emotPrefab = GLXJSONUtility.GetString(dictFav, "keywordPrefab");
			data.emotPrice = GLXJSONUtility.GetInt(dictFav, "price");
			data.emotSprite = GLXJSONUtility.GetString(dictFav, "keywordIcon");
			data.showTime = GLXJSONUtility.GetInt(dictFav, "showTime");
			data.emotType = EnumData.EmotType.Gift;
			resp.listTopItem.Add(data);
		}

		List<object> listGiftAll = dictGift["giftAll"] as List<object>;
		for(int i=0, count=listGiftAll.Count; i<count; i++){
			Dictionary<string, object> dictAll = listGiftAll[i] as Dictionary<string, object>;
			AduQEmotData data = new AduQEmotData();
			data.emotID = GLXJSONUtility.GetInt(dictAll, "giftId");
			data.emotName = GLXJSONUtility.GetString(dictAll, "giftName");
			data.emotPrefab = GLXJSONUtility.GetString(dictAll, "keywordPrefab");
			data.emotPrice = GLXJSONUtility.GetInt(dictAll, "price");
			data.emotSprite = GLXJSONUtility.GetString(dictAll, "keywordIcon");
			data.showTime = GLXJSONUtility.GetInt(dictAll, "showTime");
			data.emotType = EnumData.EmotType.Gift;
			// Gifts go into the same list as emoticons and are told apart by emotType.
			resp.listEmotItem.Add(data);
		}

		// Sorts by price, highest first; prices 50, 200 and 100 become 200, 100 and 50.
		resp.listEmotItem.Sort((x, y) => (y.emotPrice - x.emotPrice));
		return resp;
	}
	#endregion
}
