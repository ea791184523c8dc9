/*
 * Spawns the local player's networked character at a random spawn point on scene start; EndGame
 * locks controls, leaves the room and loads the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;

/// <summary>
/// The online match: spawns the local player as the character chosen in the menu.
/// </summary>
public class AsteroidsGameManager : MonoBehaviour {

	public static bool gameEnd = false;
	public Transform[] spawnLocations;
	public string[] playerPrefabs;
	public string menuSceneName;
	public bool gameStarted = false;

	void Start () {
		// The static flag survives scene loads, so each match clears it.
		gameEnd = false;
		object selected = PhotonNetwork.LocalPlayer.CustomProperties["SelectedPlayer"];
		Transform spot = spawnLocations[Random.Range(0, spawnLocations.Length)];
		// Without a SelectedPlayer property, prefab 0 is used; otherwise the value must be a boxed
		// int indexing playerPrefabs.
		PhotonNetwork.Instantiate(playerPrefabs[selected == null ? 0 : (int)selected], spot.position, spot.rotation, 0);
		gameStarted = true;
	}

	public void EndGame() {
		gameEnd = true;
		GameManager.lockControls = true;
		PhotonNetwork.LeaveRoom();
		SceneManager.LoadScene(menuSceneName);
	}
}
