/*
 * Seat button for a spectator: InitSeat stores the seat number, and pressing the button passes it
 * to AduQSystem.instance.SelectedSeat.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSpectator : MonoBehaviour {

	public Button btnSeat;
	int spectatorSeat;
	
	//=================================
	// APIS
	//=================================
	public void Init() {
		// The button stays hidden until SetActive(true) is called.
		btnSeat.gameObject.SetActive(false);
	}
	public void InitSeat(int seat) {
		spectatorSeat = seat;
	}
	public void SetActive(bool isActive) {
		btnSeat.gameObject.SetActive(isActive);
	}

	//=================================
	// ACTION
	//=================================
	public void BtnSeatHere() {
		AduQSystem.instance.SelectedSeat(spectatorSeat);
	}
}
