/*
 * Counts a match down from totalMins minutes and 59 seconds, ticking on the Photon network clock.
 * The master client publishes its start time as the StartTime room property and other clients read
 * it. Update ticks only after the game manager reports that the match has started.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using ExitGames.Client.Photon;

public class GameTime : MonoBehaviour {

	public int totalMins = 3;
	int seconds = 59;

	[SerializeField]
	double timer = 990;
	bool startTimer;
	double timerIncrementValue;
	double startTime;
	Hashtable CustomeValue;

	public AsteroidsGameManager gameMan;
	public Text txtTimer;

	void Start () {
		if (PhotonNetwork.LocalPlayer.IsMasterClient) {
			CustomeValue = new Hashtable();
			startTime = PhotonNetwork.Time;
			startTimer = true;
			CustomeValue.Add("StartTime", startTime);
			PhotonNetwork.CurrentRoom.SetCustomProperties(CustomeValue);
		} else {
			startTime = double.Parse(PhotonNetwork.CurrentRoom.CustomProperties["StartTime"].ToString());
			startTimer = true;
		}

	}
	
	
	void Update () {
		if (startTimer == true) {
			if (gameMan.gameStarted == true) {
				timerIncrementValue = PhotonNetwork.Time - startTime;
				// A second passes once more than one network-clock second has elapsed, and
				// startTime then moves to now, so each tick is measured from the one before it.
				if (timerIncrementValue > 1d) {
					startTime = PhotonNetwork.Time;
					seconds--;
				}
				txtTimer.text = totalMins + ":" + seconds;
				// When seconds reaches zero with minutes left, for example 1:0, the clock becomes
				// 0:59. At 0:0 the game ends and the component disables itself so Update stops.
				if (seconds <= 0) {
					if (totalMins > 0) {
						seconds = 59;
						totalMins--;
					} else {
						gameMan.EndGame();
						txtTimer.text = "0";
						enabled = false;
					}
				}
			}
		}
	}
}
